/*
 * Tracks how each mould bar is occupied over time and uses that to trim the time slots offered to
 * mould-marked jobs. InitData preloads each bar's handle with existing production tasks. AddUsed
 * and RemoveUsed then change a handle's occupancy as the solver places or withdraws a job.
 * CalculateJobUsableSpace, GetUsableSpace and IsUsableSpace ask those same handles for free time.
 * All members share the bar-keyed handle dictionary, and DeepCopyResource clones it so each copy
 * can be changed on its own.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using CYVIVO.APS.Simulations.Solver.RuleAlgorithm;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.Resources.ProcessTechTypes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// Acts as both a loading resource and a usable-space filter, and both roles read and write the
    /// same per-bar handles.
    /// </summary>
    [ConstraintPoint("模具资源约束","",70 ,1,3)] 
    public class MouldResourcePool : IResourceLoading, IUsableSpace
    {
        /// <summary>
        /// Keyed by mould bar id, with one SubResourceHandle per bar that holds the time segments
        /// already used on that bar.
        /// </summary>
        protected Dictionary<double, SubResourceHandle> DicBarResourceHandle { get; set; }

        /// <summary>
        /// Built lazily by the first CalculateJobUsableSpace call over the current handles. It is
        /// null again after ClearMemoryData and in any deep copy.
        /// </summary>
        protected MouldDataHandle _MouldDataHandle { get; set; }
        /// <summary>
        /// Starts with an empty dictionary, so AddUsed works even if InitData returned early.
        /// </summary>
        public MouldResourcePool()
        {
          
            DicBarResourceHandle = new Dictionary<double, SubResourceHandle>();
        }
        /// <summary>
        /// 道具与资源池的初始化值
        /// </summary>      
        public void InitData(SolutionManagement sm)
        { 
            var simulation = sm.Sim;
            var jobPool = sm.OptimizationJobPool;
            // IDs of jobs with IsSetUp false; their existing tasks are left out of the preloaded
            // occupancy.
            var noUseJobIds = new HashSet<string>(jobPool.DicJob.Values.Where(p => !p.IsSetUp).Select(p => p.ID));
            var flag = sm.RuleParameterList.Any(p => p.ContainAutoChangeMould);//是否判断自动换模算法
            //当前字典中的生产任务
            var lstProdTask =
                    simulation.DicAllProdTask.Values
                    .Where(x=>x.OperateType!= DBOperateType.保留)
                    .ToList();            
            // Stays null only if neither branch runs, which cannot happen, so the grouping below
            // always has a list.
            List<ProductionTask> lstMouldChangeTask = null;
          
            Dictionary<double, double> dicMouldBarTypeMould = null;//1、条码-模具类型 
            if (flag)
            {
                // Here subs holds mould ids, and the bar map comes from the sub-resource pool.
                // ToDictionary throws if a bar id repeats.
                var subs = jobPool.DicJob.Values.Where(p => !p.IsSetUp).Select(x => x.MouldId).Distinct().ToList();
                dicMouldBarTypeMould = simulation.SubResPool.GetSubResBarBySubResID(subs)
                .Select(p=>new {p.Id,p.SubResourceId})
                .ToDictionary(p => p.Id, p => p.SubResourceId);
                //把需要的生产任务过滤出来,过滤出这些任务的目的是为了找到关联条码上的最大结束时间，找到这些任务的subid是为了过滤出条码的个数以减少后续的比较

                lstMouldChangeTask = lstProdTask.Where(x => 
                x.MouldBarId>0&& x.Status != TaskPlanStatus.已结束 && !noUseJobIds.Contains(x.ID) && subs.Contains(x.MouldId))
                    .ToList();
            }
            else
            {
                // Here subs holds bar ids. Distinct works on the mould/bar pair, so one bar linked
                // to two moulds would give a duplicate key and ToDictionary would throw.
                var subs = jobPool.DicJob.Values.Where(p => !p.IsSetUp).Select(x => x.MouldBarId).Distinct().ToList();              
                dicMouldBarTypeMould = jobPool.DicJob.Values.Where(x => x.MouldBarId > 0).Select(x =>new { x.MouldId,x.MouldBarId}).Distinct().ToDictionary(p=>p.MouldBarId,p=>p.MouldId);
                //把需要的生产任务过滤出来,过滤出这些任务的目的是为了找到关联条码上的最大结束时间，找到这些任务的subid是为了过滤出条码的个数以减少后续的比较
                lstMouldChangeTask = lstProdTask.Where(x => 
                    x.MouldBarId > 0 && x.Status != TaskPlanStatus.已结束 && !noUseJobIds.Contains(x.ID) && subs.Contains(x.MouldBarId))
                    .ToList();
            }
          
            // With no bars to track, the pool stays empty and every later lookup falls through to
            // its no-handle path.
            if (dicMouldBarTypeMould.Count <= 0) { return; } //无模具条码   
            var excuteStartTime = sm.GetStartDate();
            //同一个模具条码的生产任务按时间排序
            var dicMouldBarJobs = lstMouldChangeTask
                .GroupBy(p => p.MouldBarId)
                .ToDictionary(p => p.Key, p => p.OrderBy(a => a.StartTime).ThenBy(a => a.EndTime).ToList());

            // Every bar in the map gets a handle, even one with no tasks, so later lookups find it
            // and consult its empty occupancy.
            foreach (var item in dicMouldBarTypeMould)
            {
                //为每一个条码生成资源句柄
                var handle = new SubResourceHandle(item.Key,item.Value, AlgorithmMarking.模具);
                DicBarResourceHandle[item.Key] = handle;

                List<ProductionTask> lstJobs = null;               
                if (dicMouldBarJobs.TryGetValue(item.Key, out lstJobs))
                {
                    foreach (var child in lstJobs)
                    {
                        // Tasks that end before the schedule start are ignored. Tasks that overlap
                        // it are kept whole; with a 08:00 start, a 07:00–09:00 task is added as
                        // is.
                        if(child.EndTime <excuteStartTime)
                        {
                            continue;
                        }
                        var ts = new TimeSegment()
                        {
                            ResourceID = child.ResourceID,
                            SubResourceBarID = child.MouldBarId,
                            JobId = child.ID,
                            FromTime = child.StartTime,
                            ToTime = child.EndTime,
                        };
                        ts.InitByTime(simulation, ts.ResourceID);
                        // Added straight to LstUsed rather than through AddUsed, in the StartTime
                        // then EndTime order set above.
                        handle.LstUsed.Add(ts);
                    }                    
                }
            }
        }

        /// <summary>
        /// 深拷贝资源池
        /// </summary>
        public IResourceLoading DeepCopyResource()
        {
            // The copy gets fresh handles but no MouldDataHandle, so its own first
            // CalculateJobUsableSpace builds one over the copied handles.
            var moulds = new MouldResourcePool();
            foreach (var item in this.DicBarResourceHandle)
            {
                var newMould = item.Value.DeepCopyResource();
                moulds.DicBarResourceHandle.Add(item.Key, newMould);
            }
            return moulds;
           
        }

        /// <summary>
        /// 道具占用量的累加(inspectionassitant)
        /// </summary>
        
        public void AddUsed(Job job, JobSolution jobSolution, int addType = 0)
        {
            // Only mould-marked jobs with a positive mould id are counted, and only for addType 0
            // or 2. For example, addType 1 leaves the pool unchanged.
            if (job.AlgorithmMarking != AlgorithmMarking.模具 || job.MouldId <= 0 ||
                !(addType == 0 || addType == 2)) { return; }

            var mouldId = job.MouldId;
            var mouldBarId = job.MouldBarId;           
            var resourceId = job.ResourceID;            
            var from = job.From;
            var to = job.To;
            var fromTime = job.StartTime;
            var toTime = job.EndTime;
            // When a solution is given, its target bar, resource and times replace the job's
            // current ones, so the move is recorded at the new place.
            if (jobSolution != null)
            {
                mouldBarId = jobSolution.MouldBarID;
                resourceId = jobSolution.ToResID;                
                from = jobSolution.ToStart;
                to = jobSolution.ToEnd;
                fromTime = jobSolution.ToStartTime;
                toTime = jobSolution.ToEndTime;
            }
            var ts = new TimeSegment(from, to, fromTime, toTime)
            {
                ResourceID = resourceId,
                SubResourceBarID = mouldBarId,
                JobId = job.ID,
            };            
            SubResourceHandle handle = null;
            // A bar first seen here gets a new handle linked to the job's mould id. Such a handle
            // has none of the tasks that InitData would have preloaded.
            if (!DicBarResourceHandle.TryGetValue(mouldBarId, out handle))
            {
                handle = new SubResourceHandle(mouldBarId, mouldId, AlgorithmMarking.模具);
                DicBarResourceHandle.Add(mouldBarId, handle);
            }
            handle.AddUsed(ts);           
        }


        /// <summary>
        /// 道具占用量的减少(inspectionassitant  )
        /// </summary>
        public void RemoveUsed(Job job, JobSolution jobSolution, int removeType = 0)
        {
            // Uses the same filter as AddUsed, so only add/remove pairs of type 0 or 2 cancel each
            // other out.
            if (job.AlgorithmMarking != AlgorithmMarking.模具 || job.MouldId <= 0 || !(removeType==0|| removeType == 2)) { return; }
            var  mouldBarId = job.MouldBarId;            
            var resourceId = job.ResourceID;
            //两个资源  然后加工时间+ 模具和道具的换型时间
            var from = job.From;
            var to = job.To;
            var fromTime = job.StartTime;
            var toTime = job.EndTime;
            //insp调整值的话都是穿入旧值
            if (jobSolution != null)
            {
                mouldBarId = jobSolution.MouldBarID;
                resourceId = jobSolution.ToResID;                
                from = jobSolution.ToStart;
                to = jobSolution.ToEnd;
                fromTime = jobSolution.ToStartTime;
                toTime = jobSolution.ToEndTime;
            }
            // The segment carries only times and resource, and the handle's RemoveUsed is what
            // matches it to the stored entry.
            var ts = new TimeSegment(from, to, fromTime, toTime)
            {
                ResourceID = resourceId,
            };            
            SubResourceHandle handle = null;
            // If the bar has no handle, there is nothing to remove and the call does nothing.
            if (DicBarResourceHandle.TryGetValue(mouldBarId, out handle))
            {              
                handle.RemoveUsed(ts);
            }
        }


        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            // Non-mould jobs get the same list instance back, unfiltered.
            if (job.AlgorithmMarking != AlgorithmMarking.模具 || job.MouldId <= 0) { return lstSpaces; }
            var simulation = solution.Sim;
            var lstTimes = new List<TimeSegment>();
            // The mould data handle is built once per pool, over every mould id in the job pool,
            // and then reused for later jobs.
            if(this._MouldDataHandle == null)
            {
                var ids = solution.OpJobPool.DicJob.Values.Where(p => p.MouldId > 0).Select(p => p.MouldId).Distinct().ToList();
                _MouldDataHandle = new MouldDataHandle(this.DicBarResourceHandle, solution);
                _MouldDataHandle.Init(ids);
            }
            // In auto-change mode, a slot is kept only when SetOptimalMouldBar accepts it for the
            // quantity the job would use there. That call may also set the bar on the slot.
            if (solution.SchProjectDetailModel != null && solution.SchProjectDetailModel.IsAutoChangeMould)
            {
                foreach (var child in lstSpaces)
                {
                    var resourceId = child.ResourceID;                   
                    var usedQty = job.GetResourceLimitConsumption(simulation, resourceId, child.FromTime, child.ToTime);
                    if (_MouldDataHandle.SetOptimalMouldBar(resourceId, job, usedQty, child)  )
                    {
                        lstTimes.Add(child);
                    }
                }              
            }                
            else if (job.MouldBarId > 0)
            {              
                // A fixed bar with a handle splits each slot by that bar's free time after front
                // and post reserves; one input slot may give zero or several outputs.
                if (DicBarResourceHandle.ContainsKey(job.MouldBarId))
                {
                    //1、获取条码资源分配占用情况         
                    var handle = DicBarResourceHandle[job.MouldBarId];
                    foreach (var child in lstSpaces)
                    {        
                        //2、根据从里安之做收集分配的情形                    
                        var frontReserveTime = handle.GetFrontReserve(job, child, job.MouldBarId, child.SubResBarIdList, solution);
                        //3、后置预留时间                   
                        var postReserveTime = handle.GetPostReserve(job, child, job.MouldBarId, child.SubResBarIdList, solution);
                        //4、根据工序产出时间,收集,搬运时间，设备占用情况，分配的情形获得道具可用空间段                   
                        var resourceId = child.ResourceID;                       
                        var usedQty = job.GetResourceLimitConsumption(simulation, resourceId, child.FromTime, child.ToTime);                      
                        var spaces = handle.GetAvailableSpace(child, usedQty, frontReserveTime, postReserveTime, solution);
                        lstTimes.AddRange(spaces);
                    } 
                }
                else
                {
                    // A bar without a handle does not limit anything, so the input slots pass
                    // through as the same objects.
                    lstTimes.AddRange(lstSpaces);
                }
                // Tags every result with the fixed bar. In the pass-through case this also changes
                // the caller's segments.
                lstTimes.ForEach(p =>
                {
                    p.SubResourceBarID = job.MouldBarId;
                    p.MouldBarID = job.MouldBarId;
                });

            }          
            // A mould job with no bar id and auto change off falls through both branches and gets
            // an empty list.
            return lstTimes;
        }
     
      
        /// <summary>
        /// 根据资源和时间段计算该段时间下的可用空间
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts)
        {  
            var lstSpaces = new List<TimeSegment>();
            // A slot with no bar is allowed only for non-mould jobs. For a mould job it raises a
            // ValidationException.
            if (ts.MouldBarID <= 0)
            {
                if (job.AlgorithmMarking == AlgorithmMarking.模具)
                {
                    throw new ValidationException("时间片段失去模具条码,请检查相关逻辑");
                }            
                lstSpaces.Add(ts);               
                return lstSpaces;
            }

            if (DicBarResourceHandle.ContainsKey(ts.MouldBarID))
            {
                var handle = DicBarResourceHandle[ts.MouldBarID];
                //3、根据从里安之做收集分配的情形                
                var frontReserveTime = handle.GetFrontReserve(job, ts, ts.MouldBarID, ts.SubResBarIdList, solution);
                //4、后置预留时间
                var postReserveTime = handle.GetPostReserve(job, ts, ts.MouldBarID, ts.SubResBarIdList, solution);               
                // Passes zero as the used quantity, unlike CalculateJobUsableSpace, which computes
                // it from the job's resource consumption.
                var spaces = handle.GetAvailableSpace(ts, 0, frontReserveTime, postReserveTime, solution);
                lstSpaces.AddRange(spaces);
            }
            else
            {
                lstSpaces.Add(ts);
            }
            return lstSpaces;
        }

        public bool IsUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            SubResourceHandle handle = null;                      
            // The check uses the bar on the segment, not the job's bar. A bar with no handle
            // counts as free.
            if (DicBarResourceHandle.TryGetValue(ts.MouldBarID, out handle))
            {
                return handle.AvailableSpace(ts);
            }
            return true;
        }
        /// <summary>
        /// 验证每个任务的开产时间的修改和入口时间的修改,不影响任务的开产到出手的排序;
        /// </summary>        
        public virtual bool ValidateSortList()
        {
            bool success = true;
            if (DicBarResourceHandle != null)
            {
                // Every handle is checked, even after one fails, and the result is false if any
                // handle reports a broken order. A null dictionary gives true.
                DicBarResourceHandle.ForEach(p =>
                {
                    if (!p.Value.ValidateSortList())
                    {
                        success = false;
                    }
                });
            }
            return success;
        }

        /// <summary>
        /// 处理求解引发的内存问题
        /// </summary>
        public void ClearMemoryData()
        {
            if (DicBarResourceHandle != null)
            {
                DicBarResourceHandle.Values.ForEach(p => p.ClearMemoryData());
                // After clearing, the dictionary is set to null, so the instance should not be
                // used for loading again. The mould data handle is dropped as well.
                DicBarResourceHandle.Clear();
                DicBarResourceHandle = null;
            }
            _MouldDataHandle = null;
        }
    }
}
