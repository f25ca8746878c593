/*
 * Tracks the time occupancy of dual-track facilities and limits candidate segments by it; in a
 * dual-track facility, child facilities that do not run in parallel are grouped under a parent id.
 * InitData builds the child-to-parent and parent-to-children maps and loads existing production
 * tasks on those ids into one OrbitResourceHandle per resource. AddUsed and RemoveUsed then keep
 * the handles current as jobs are placed and removed. A segment on a parent is narrowed through
 * each child's handle in turn, and a segment on a child through the parent's handle. Segments on
 * other resources pass through unchanged.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Simulations;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Impls;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using CYVIVO.APS.Simulations.Solver.RuleAlgorithm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 双轨资源约束
    /// </summary>
    [ConstraintPointAttribute("双轨资源约束", "", 60, 1, 3)]
    public class OrbitResourcePool : IResourceLoading, IUsableSpace
    {
        /// <summary>
        /// 双执行方案设备资源
        /// </summary>
        protected Dictionary<double, OrbitResourceHandle> DicOrbitResourceHandle { get; set; }

        /// <summary>
        /// key父设备 value子设备
        /// 双轨设备ID对应子设备
        /// </summary>
        protected Dictionary<double, List<double>> DicOrbitResId { get; set; }

        /// <summary>
        /// key 子设备 value 父设备 
        /// </summary>
        protected Dictionary<double, double> DicParentResId { get; set; } 

        /// <summary>
        /// Only the handle map is created here; DicOrbitResId and DicParentResId stay null until
        /// InitData or DeepCopyResource fills them.
        /// </summary>
        public OrbitResourcePool()
        {
            DicOrbitResourceHandle = new Dictionary<double, OrbitResourceHandle>();
        }

        public void InitData(SolutionManagement sm)
        {
            var _Sim = sm.Sim;
            var _optJobPool = sm.OptimizationJobPool;            
            // Ids of the non-setup jobs in the optimisation pool; tasks with these ids are left
            // out of the preloaded occupancy.
            var opPlanIds = new HashSet<string>(_optJobPool.DicJob.Values.Where(p => !p.IsSetUp).Select(p => p.ID));  //工作令工序ID集合(排除虚拟任务)
            var listProdTask = _Sim.DicAllProdTask.Values.Where(x => x.OperateType != Common.Schedulings.DBOperateType.DELETE).ToList();  //产线任务
            // Controlled facilities are those that have a parent and do not run in parallel; each
            // one becomes a child of its ParentId.
            var listFac = _Sim.DicAllFacility.Values.Where(p => p.ParentId > 0 && !p.IsAllowParallelism).ToList();  //控制设备
            //双轨资源ID, 双轨子设备ID
            DicParentResId = listFac.ToDictionary(p => p.ID, p => p.ParentId);
            DicOrbitResId = listFac.GroupBy(p => p.ParentId).ToDictionary(p => p.Key, p => p.Select(a => a.ID).ToList());
            var allOrbitRessIds = DicParentResId.Keys.ToList();
            // Holds every child id plus, once per child, its parent id, so tasks on either side of
            // a pair are loaded.
            allOrbitRessIds.AddRange(DicParentResId.Values);

            // Preloaded tasks are those not deleted, not in WaitingExc status, not one of the
            // optimised jobs, and on a dual-track id, grouped per resource.
            var groupProdTasks = listProdTask.Where(x => x.Status != Common.Schedulings.TaskPlanStatus.WaitingExc && !opPlanIds.Contains(x.ID) && allOrbitRessIds.Contains(x.ResourceID)).GroupBy(p => p.ResourceID).ToList();
            var start = sm.GetStartDate();
            foreach (var gPTasks in groupProdTasks)
            {
                OrbitResourceHandle handle = new OrbitResourceHandle(gPTasks.Key);
                DicOrbitResourceHandle[gPTasks.Key] = handle;
                // Sorted by start time, then end time, so each handle's LstUsed is filled in time
                // order; a handle built here replaces any earlier one for that id.
                var pTsks = gPTasks.OrderBy(p => p.StartTime).ThenBy(p => p.EndTime).ToList();
                foreach (var pt in pTsks)
                {
                    //变电前产线资源计划
                    if (pt.EndTime < start) continue;
                    //产线计划太多了，占用太大，除了计划时段与资源id，其他数据不要
                    TimeSegment ts = new TimeSegment() { ResourceID = pt.ResourceID, FromTime = pt.StartTime, ToTime = pt.EndTime, JobId = pt.ID };
                    // Only resource, times and job id are kept. InitByTime is called with the
                    // resource before the segment is appended straight to LstUsed, bypassing
                    // AddUsed.
                    ts.InitByTime(_Sim, ts.ResourceID);
                    handle.LstUsed.Add(ts);
                }                
            }            
        }

        /// <summary>
        /// Handles are copied through their own DeepCopyResource. The two maps are new
        /// dictionaries, but the child-id lists inside DicOrbitResId are the same list objects as
        /// in the source.
        /// </summary>
        public IResourceLoading DeepCopyResource()
        {
            OrbitResourcePool copyResource = new OrbitResourcePool();
            foreach (var d in DicOrbitResourceHandle)
            {
                OrbitResourceHandle copyResHandle = d.Value.DeepCopyResource();
                copyResource.DicOrbitResourceHandle.Add(d.Key,copyResHandle);
            }
            copyResource.DicOrbitResId = DicOrbitResId == null ? null : new Dictionary<double, List<double>>(DicOrbitResId);
            copyResource.DicParentResId = DicParentResId == null ? null : new Dictionary<double, double>(DicParentResId);
            return copyResource;
        }

        public void AddUsed(Job job, JobSolution jobSolution, int addType = 0)
        {
            // Nothing is recorded without dual-track mappings, and only add types 0 and 2 are
            // tracked; any other type is ignored.
            if (DicOrbitResId.IsNullOrEmpty()) return;
            //记录类型：Job，批次
            if (addType != 0 && addType != 2)
            {
                return;
            }
            double resId = job.ResourceID;
            double start = job.From;
            double end = job.To;
            DateTime startTime = job.StartTime;
            DateTime endTime = job.EndTime;
            // A given solution overrides the job's own resource, positions and times with the
            // solution's target values.
            if (jobSolution != null)
            {
                resId = jobSolution.ToResID;
                start = jobSolution.ToStart;
                end = jobSolution.ToEnd;
                startTime = jobSolution.ToStartTime;
                endTime = jobSolution.ToEndTime;
            }
            // Only parent or child ids are tracked; a missing handle is created on first use.
            if ( DicOrbitResId.ContainsKey(resId) || DicParentResId.ContainsKey(resId))
            {
                TimeSegment ts = new TimeSegment(start, end, startTime, endTime) { ResourceID = resId, JobId = job.ID };
                OrbitResourceHandle handle = null;
                if (!DicOrbitResourceHandle.TryGetValue(resId, out handle))
                {
                    handle = new OrbitResourceHandle(resId);
                    DicOrbitResourceHandle[resId] = handle;
                }
                handle.AddUsed(ts);
            }
        }

        public void RemoveUsed(Job job, JobSolution jobSolution, int removeType = 0)
        {
            if (DicOrbitResId.IsNullOrEmpty()) return;
            //记录类型：Job，批次
            if (removeType != 0 && removeType != 2)
            {
                return;
            }
            double resId = job.ResourceID;
            double start = job.From;
            double end = job.To;
            DateTime startTime = job.StartTime;
            DateTime endTime = job.EndTime;
            if (jobSolution != null)
            {
                resId = jobSolution.ToResID;
                start = jobSolution.ToStart;
                end = jobSolution.ToEnd;
                startTime = jobSolution.ToStartTime;
                endTime = jobSolution.ToEndTime;
            }
            // Removal happens only when the resource already has a handle; the segment built for
            // it carries no JobId.
            if ( DicOrbitResId.ContainsKey(resId) || DicParentResId.ContainsKey(resId))
            {
                OrbitResourceHandle handle = null;
                if (DicOrbitResourceHandle.TryGetValue(resId, out handle))
                {
                    TimeSegment ts = new TimeSegment(start, end, startTime, endTime) { ResourceID = resId };
                    handle.RemoveUsed(ts);
                }
            }
        }

        public List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces)
        {
            return CalculateUsableSpace(solution, job, lstSpaces);            
        }

        /// <summary>
        /// When limitDuration is given, it replaces the per-piece consumption passed to each
        /// handle; GetUsableSpace passes 0, and CalculateJobUsableSpace passes none.
        /// </summary>
        private List<TimeSegment> CalculateUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces,double? limitDuration = null)
        {
            if(DicOrbitResId.IsNullOrEmpty()) return lstSpaces;
            Simulation sim = solution.Sim;
            var lstResult = new List<TimeSegment>();

            foreach (TimeSegment ts in lstSpaces)
            {
                double resId = ts.ResourceID;
                if (DicOrbitResId.ContainsKey(resId))
                {
                    // Parent segment: each child's handle narrows the pieces left by the previous
                    // child. For example, with children C1 and C2, only pieces returned first by
                    // C1's handle and then by C2's handle survive.
                    List<double> useableResIds = DicOrbitResId[resId];
                    List<TimeSegment> lstNew = new List<TimeSegment>() { ts };
                    foreach (var lrid in useableResIds)
                    {
                        var resHandle = GetOrbitResourceHandle(lrid);
                        var lstNew2 = new List<TimeSegment>();
                        foreach (var lnew in lstNew)
                        {
                            // Consumption is measured on the parent id over each piece, not on the
                            // child whose handle is consulted.
                            double l = limitDuration != null ? limitDuration.Value : job.GetResourceLimitConsumption(sim, resId, lnew.FromTime, lnew.ToTime, true);
                            lstNew2.AddRange(resHandle.GetAvailableSpace(lnew,l,sim));
                        }
                        lstNew = lstNew2;
                    }
                    lstResult.AddRange(lstNew);
                }
                else if (DicParentResId.ContainsKey(resId))
                {
                    // Child segment: checked once against the parent's handle.
                    double parentResId = DicParentResId[resId];
                    var resHandle = GetOrbitResourceHandle(parentResId);
                    double l = limitDuration != null ? limitDuration.Value : job.GetResourceLimitConsumption(sim, resId, ts.FromTime, ts.ToTime, true);
                    lstResult.AddRange(resHandle.GetAvailableSpace(ts, l, sim));
                }
                else
                {
                    // Any other resource passes through unchanged; with no mappings at all, the
                    // input list itself is returned.
                    lstResult.Add(ts);
                }
            }
            return lstResult;
        }

        /// <summary>
        /// A missing handle is created empty and stored, so a later AddUsed on the same id reaches
        /// the same object.
        /// </summary>
        protected OrbitResourceHandle GetOrbitResourceHandle(double resId)
        {
            OrbitResourceHandle handle = null;
            if (!DicOrbitResourceHandle.TryGetValue(resId, out handle))
            {
                handle = new OrbitResourceHandle(resId);
                DicOrbitResourceHandle.Add(resId, handle);
            }
            return handle;
        }

        public List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            return CalculateUsableSpace(solution, job, new List<TimeSegment>() { ts}, 0);
        }

        public bool IsUsableSpace(Solution solution, Job job, TimeSegment ts)
        {
            if (DicOrbitResId.IsNullOrEmpty())
            {
                return true;
            }
            double resId = ts.ResourceID;
            bool usable = true;
            // Parent: usable only if every child's handle accepts the segment, stopping at the
            // first refusal. Child: decided by the parent's handle. Any other id counts as usable.
            if (DicOrbitResId.ContainsKey(resId))
            {
                List<double> useableResIds = DicOrbitResId[resId];
                foreach (var lrid in useableResIds)
                {
                    var resHandle = GetOrbitResourceHandle(lrid);
                    usable = resHandle.AvailableSpace(ts);
                    if (!usable)
                    {
                        break;
                    }
                }

            }
            else if(DicParentResId.ContainsKey(resId))
            {
                double parentResId = DicParentResId[resId];
                var resHandle = GetOrbitResourceHandle(parentResId);
                usable = resHandle.AvailableSpace(ts);
            }
            return usable;
        }
        public virtual bool ValidateSortList()
        {
            bool success = true;
            if (DicOrbitResourceHandle != null)
            {
                // Every handle is validated, because the call comes before && and is never
                // short-circuited; the result is true only if all handles pass.
                DicOrbitResourceHandle.ForEach(p => { success = p.Value.ValidateSortList() && success;  });
            }
            return success;
        }

        /// <summary>
        /// for solver memory data clear
        /// </summary>
        public void ClearMemoryData()
        {
            // Afterwards the handle map and both id maps are null, so DeepCopyResource and
            // GetOrbitResourceHandle cannot be used on this pool again.
            if (DicOrbitResourceHandle != null) {
                DicOrbitResourceHandle.Values.ForEach(p => p.ClearMemoryData());
                DicOrbitResourceHandle.Clear();
                DicOrbitResourceHandle = null;
            }

            if (DicOrbitResId != null)
            {
                DicOrbitResId.Clear();
                DicOrbitResId = null;
            }

            if (DicParentResId != null) {
                DicParentResId.Clear();
                DicParentResId = null;
            }
        }
    }
}
