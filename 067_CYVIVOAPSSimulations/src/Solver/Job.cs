/*
 * Holds one production task as a schedulable job for the simulation solver and derives the data
 * the solver reads when placing it on a machine. SetProperty copies the task, its active details
 * and its sub-resources, then turns the task's timestamps into cumulative hour offsets.
 * InitResData must run before InitSubResStrategy, because it fills SchedulingLines along with
 * per-machine earliest-start, deadline and priority hours, and InitSubResStrategy then prunes
 * SchedulingLines and builds the sub-resource bar lists. Changeover, transport, duration and
 * stop-production times are looked up through the Simulation's pools, and stop segments are cached
 * per machine. Copy clones a job for another scenario, and ClearMemoryData releases the
 * per-machine data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.SubResStrategys;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.APS.SubResources.ViewModel;

namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// 模拟计划作业类型
    /// </summary>
    public class Job : BaseTask<JobDetail, ProductionTaskSubRes, Job>
    {
        /// <summary>
        /// 是否需要换模
        /// </summary>
        public bool IsSetUp
        {
            get;
            set;
        }

        #region 工时
        /// <summary>
        /// 当前位置到开工时间的工时（以小时为单位）
        /// </summary>
        public double From
        {
            // Hours from the simulation's current time to the task's StartTime, measured on the
            // task's resource calendar; set by InitTime.
            get;
            set;
        }

        /// <summary>
        /// 开工时间到生产开工时间的工时（以小时为单位）
        /// </summary>
        public double ProductStart
        {
            // Cumulative offset: From plus the hours between StartTime and ProductionStartTime.
            get;
            set;
        }

        /// <summary>
        /// 生产开工时间到生产结束的工时（以小时为单位）
        /// </summary>
        public double ProductEnd
        {
            // Cumulative offset: ProductStart plus the production hours, so ProductEnd -
            // ProductStart is the production span.
            get;
            set;
        }

        /// <summary>
        /// 完工时间到结束时间的工时（以小时为单位）
        /// </summary>
        public double To
        {
            // Cumulative offset: ProductEnd plus the hours from ProductionEndTime to EndTime, so
            // it is the total span from now to the task's end.
            get;
            set;
        }

        #endregion 工时

        /// <summary>
        /// 是否逆向
        /// </summary>
        public bool IsReverse
        {
            get;
            set;
        }

        /// <summary>
        /// 承诺交货时间
        /// </summary>
        public double Deadline
        {
            get
            {
                if (DicDeadline == null || DicDeadline.Count == 0) return double.MaxValue;
                return DicDeadline.Values.Min();
            }
        }

        /// <summary>
        /// 生产的最早时间
        /// </summary>
        public Dictionary<double, double> DicEarlistStart
        {
            // Keyed by facility ID, valued in hours from sim.DateNow; filled only for accepted
            // lines and only when EarliestStartDate is set, so a missing key means no lower bound.
            get;
            set;
        }

        /// <summary>
        /// 截至时间
        /// </summary>
        public Dictionary<double, double> DicDeadline
        {
            // Keyed by facility ID, holding the hours from sim.DateNow to PromiseDelivery on that
            // facility's calendar; empty when PromiseDelivery is null.
            get;
            set;
        }

        /// <summary>
        /// 生产线优先级列表
        /// </summary>
        public Dictionary<double, int> DicPrioritys
        {
            // Holds every facility of the matching process type, including ones not accepted into
            // SchedulingLines; the value is 100 when no SAM names the facility.
            get;
            set;
        }

        /// <summary>
        /// 可排生产线
        /// </summary>
        public List<double> SchedulingLines
        {
            get;
            set;
        }

        /// <summary>
        /// 子资源条码信息
        /// </summary>
        protected Dictionary<double, Dictionary<double, List<JobSubResourceBar>>> DicSubResBar
        {
            // Machine ID, then sub-resource type ID, then the available bars in strategy priority
            // order; built by InitSubResBar.
            get;
            set;
        }

        /// <summary>
        /// 可能的子资源策略，按优先级排
        /// </summary>
        protected Dictionary<double, SubResStrategy> DicSubResStrategy
        {
            get;
            set;
        }

        /// <summary>
        /// 禁止生产的时段
        /// </summary>
        protected Dictionary<double, List<TimeSegment>> DicStopProduct
        {
            // Per-machine cache filled by GetStopProductTimeSegment; the first call for a machine
            // fixes the result for all later calls.
            get;
            set;
        }

        /// <summary>
        /// 后置任务个数
        /// </summary>
        public int NextCount
        {
            get
            {
                // A null relation list counts as zero successors, which is what IsEnd tests.
                if (PostpositionRelationTasks != null)
                    return PostpositionRelationTasks.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// 每天可工作天数
        /// </summary>
        public decimal WorkingDays
        {
            get;
            set;
        } = decimal.One;

        /// <summary>
        /// Only Details, SubResList and the three protected dictionaries are created here;
        /// SchedulingLines, DicPrioritys, DicEarlistStart and DicDeadline stay null until
        /// InitResData or Copy assigns them.
        /// </summary>
        public Job()
            : base()
        {
            Details = new List<JobDetail>();
            SubResList = new List<ProductionTaskSubRes>();
            DicSubResBar = new Dictionary<double, Dictionary<double, List<JobSubResourceBar>>>();
            DicSubResStrategy = new Dictionary<double, SubResStrategy>();
            DicStopProduct = new Dictionary<double, List<TimeSegment>>();
        }

        /// <summary>
        /// 前置时间，换模的快换时间,不包含
        /// </summary>
        /// <param name="sim">当前模拟器</param>
        /// <param name="resId">机台ID</param>
        /// <param name="currCompareTask">当前的炉转或换线参数信息</param>
        /// <param name="preCompareTask">上一任务炉转或换线参数信息</param>
        public double GetFrontTime(Simulation sim, double resId, CompareTask currCompareTask, CompareTask preCompareTask)
        {
            // 快换
            return (double)sim.SetTimePool.GetFrontTime(resId, currCompareTask, preCompareTask);
        }

        /// <summary>
        /// 检查是否有前置时间
        /// </summary>
        public bool HasFrontTime(Simulation sim, double resId, CompareTask currCompareTask, CompareTask preCompareTask)
        {
            // The pool returns a pair of counts, and a changeover is reported only when they
            // differ; equal entries mean the two tasks match and no front time applies.
            int[] res = sim.SetTimePool.GetFrontTimeSimilarity(resId, currCompareTask, preCompareTask);
            return res[0] != res[1];
        }

        /// <summary>
        /// 后置时间，换模的慢换时间,不包含
        /// </summary>
        /// <param name="sim">当前模拟器</param>
        /// <param name="resId">机台ID</param>
        /// <param name="currCompareTask">当前的炉转或换线参数信息</param>
        /// <param name="nextCompareTask">下一任务炉转或换线参数信息</param>
        public double GetPostTime(Simulation sim, double resId, CompareTask currCompareTask, CompareTask nextCompareTask)
        {
            // 慢换
            return (double)sim.SetTimePool.GetBehindTime(resId, currCompareTask, nextCompareTask);
        }

        /// <summary>
        /// 检查是否有后置时间
        /// </summary>
        public bool HasPostTime(Simulation sim, double resId, CompareTask currCompareTask, CompareTask nextCompareTask)
        {
            // Same test as HasFrontTime, applied to the similarity between this task and the next
            // one.
            int[] res = sim.SetTimePool.GetBehindTimeSimilarity(resId, currCompareTask, nextCompareTask);
            return res[0] != res[1];
        }

        /// <summary>
        /// 转运时间
        /// </summary>
        public double GetTransportTime(double ptOrderId)
        {
            // Only the first active detail whose next process order matches is used. TransportTime
            // is divided by 3600, so 7200 yields 2.0, in line with the hour-based figures
            // elsewhere; with no match the result is 0.
            var detail = ActiveDetails.FirstOrDefault(p => p.NextProceTechOrderID.HasValue && p.NextProceTechOrderID.Value == ptOrderId);
            if (detail != null) return detail.TransportTime / 3600;
            return 0;
        }

        /// <summary>
        /// 计算当前资源总消耗时间
        /// </summary>
        public double GetResourceConsumption(Simulation sim, double resId, DateTime stdTime)
        {
            // The false flag is passed through unchanged to the controller's duration calculation
            // for this job on the given facility.
            double needHour = sim.ProdTaskController.GetDurationOnFacility(this, resId, stdTime, false);
            return needHour;
        }

        /// <summary>
        /// 给定时间段计算当前资源消耗时间
        /// </summary>
        public double GetResourceLimitConsumption(Simulation sim, double resId, DateTime toStart, DateTime toEnd, bool isMin = true, double? planAmount = default(double?))
        {
            var needhour = sim.ProdTaskController.GetLimitDurationOnFacility(this, resId, toStart, toEnd, isMin);
            if (planAmount == null) return needhour;
            // Scales the window's hours to a partial quantity, e.g. 10 hours for a PlanAmount of
            // 500 becomes 4 hours for a planAmount of 200.
            return needhour * planAmount.Value / PlanAmount;
        }

        /// <summary>
        /// 根据物料，计算出禁止生产的时间段
        /// </summary>
        public List<TimeSegment> GetStopProductTimeSegment(Simulation sim, double resId, DateTime canStart)
        {
            #region 通过物料计算,禁止生产的起止时间
            // On a cache miss timeSegments starts as null, which the IsNullOrEmpty check below
            // relies on to take the first detail's list directly.
            if (!DicStopProduct.TryGetValue(resId, out var timeSegments))
            {
                foreach (var cd in ActiveDetails)
                {
                    var list = new List<TimeSegment>();
                    var sam = sim.SamPool.GetSAM(this, cd, resId, false);
                    for (int sd = 0; sd < sam.Details.Count; sd++)
                    {
                        var samDetail = sam.Details[sd];
                        // A stop segment is made only from SAM entries that take effect before
                        // canStart and carry a non-positive SAM value.
                        if (samDetail.EffectiveDate < canStart && samDetail.Sam <= 0)
                        {
                            // A segment runs until the next SAM entry's EffectiveDate, and for the
                            // last entry it runs to the end of the simulation horizon.
                            var toDate = sim.DateEnd;
                            if (sd < sam.Details.Count - 1)
                            {
                                toDate = sam.Details[sd + 1].EffectiveDate;
                            }
                            var timeSegment = new TimeSegment();
                            timeSegment.ResourceID = resId;
                            timeSegment.FromTime = samDetail.EffectiveDate;
                            timeSegment.ToTime = toDate;
                            list.Add(timeSegment);
                        }
                    }
                    if (timeSegments.IsNullOrEmpty())
                    {
                        timeSegments = list;
                    }
                    else
                    {
                        timeSegments.AddRange(list);
                    }
                }

                #region 当模拟器只从物料计算禁止生产的时间段时，相邻的时间段需要合并成一个禁止时间段
                // Segments from all active details are sorted by start, then overlapping or
                // touching neighbours are folded into one. Example: [8-10], [9-12], [12-14],
                // [15-16] becomes [8-14], [15-16].
                if (timeSegments.Count > 1)
                {
                    timeSegments = timeSegments.OrderBy(p => p.FromTime).ToList();
                    // The index advances only when no merge happens. After a merge it stays put,
                    // so the widened previous segment is compared against the next candidate.
                    for (var i = 1; i < timeSegments.Count;)
                    {
                        var preTime = timeSegments[i - 1];
                        var nextTime = timeSegments[i];
                        if (preTime.ToTime >= nextTime.FromTime)
                        {
                            // Extends the earlier segment's end only when the later one reaches
                            // further, so a segment contained in it is simply removed. This
                            // changes the TimeSegment object in place.
                            if (nextTime.ToTime > preTime.ToTime)
                                preTime.ToTime = nextTime.ToTime;
                            timeSegments.Remove(nextTime);
                        }
                        else
                        {
                            i++;
                            continue;
                        }
                    }
                }
                #endregion 当模拟器只从物料计算禁止生产的时间段时，相邻的时间段需要合并成一个禁止时间段

                // InitByTime runs with the simulation and machine on every merged segment, and the
                // list is re-sorted by FromTime before it is cached.
                timeSegments.ForEach(p => p.InitByTime(sim, resId));
                timeSegments = timeSegments.OrderBy(x => x.FromTime).ToList();
                DicStopProduct.Add(resId, timeSegments);
            }
            return timeSegments;
            #endregion 通过物料计算,禁止生产的起止时间
        }

        /// <summary>
        /// 分配的子资源条码
        /// </summary>
        public List<double> GetSubResBarIdList()
        {
            // Gives one entry per assigned sub-resource record in list order, keeping duplicates.
            return SubResList.Select(p => p.SubResBarId).ToList();
        }

        #region 作业属性 初始化

        /// <summary>
        /// 子类的作业属性
        /// </summary>
        public void SetProperty(Simulation sim, ProductionTask task)
        {
            // Base fields come from the task first. Details and sub-resources are then rebuilt as
            // new objects, and only the task's active details are copied.
            Copy(task);
            var detailList = task.ActiveDetails.ToList();
            for (int i = 0; i < detailList.Count; i++)
            {
                JobDetail d = new JobDetail();
                d.Copy(detailList[i]);
                Details.Add(d);
            }
            for (int i = 0; i < task.SubResList.Count; i++)
            {
                ProductionTaskSubRes r = new ProductionTaskSubRes();
                r.Copy(task.SubResList[i]);
                SubResList.Add(r);
            }
            // A locked task, or one whose status is anything other than Unpublished, is flagged as
            // already set up.
            IsSetUp = task.IsLocked || task.Status != TaskPlanStatus.Unpublished;
            WorkingDays = sim.GetOutAssignDay(task);
            // InitTime reads the task's timestamps rather than this job's, measured from
            // sim.DateNow.
            InitTime(sim, task, sim.DateNow);
        }

        /// <summary>
        /// 设置当前作业对应的机台或线体列表
        /// </summary>
        public virtual void InitResData(Simulation sim, List<Facility> fas, ProductionTask task)
        {
            // Without calculated details the lines, priorities and time maps are left untouched,
            // and stay null on a freshly constructed job.
            if (CaculateDetails.Count > 0)
            {
                SchedulingLines = new List<double>();
                DicPrioritys = new Dictionary<double, int>();
                DicEarlistStart = new Dictionary<double, double>();
                DicDeadline = new Dictionary<double, double>();
                // True only when an EarliestStartDate later than DateTime.MinValue exists; this
                // gates filling DicEarlistStart below.
                var now = EarliestStartDate != null && EarliestStartDate.Value > DateTime.MinValue;
                var sams = sim.SamPool.GetSAM(this, true);
                // The task must be non-null. It then stays on its current ResourceID when that
                // facility is inactive or the task is locked; only this branch leaves
                // DicPrioritys, DicEarlistStart and DicDeadline empty.
                if (task != null && (ResourceID > 0.0 && !sim.DicAllFacility[ResourceID].IsActivity || task.IsLocked))
                {
                    //锁定的任务,重新计算时,需要排到预定的生产线上,提前判断是否可以生产
                    var callTime = sim.CalPool.CalculateWorkHours(task.ResourceID, task.ProductionStartTime, task.ProductionEndTime, false);
                    // The current line is kept only when its calendar gives positive hours across
                    // the task's planned production window; otherwise SchedulingLines stays empty.
                    if (callTime > 0)
                    {
                        SchedulingLines.Add(ResourceID);
                    }
                }
                else
                {
                    foreach (var fa in fas)
                    {
                        // Facilities are matched against the first active detail's process type,
                        // so a job with no active details would fail here.
                        if (fa.ProcessTechTypeId != ActiveDetails.First().ProcessTechTypeId) continue;
                        // A line is accepted only when the job needs positive hours on it within
                        // the window from DateNow to DateEnd, with isMin true.
                        var needHour = GetResourceLimitConsumption(sim, fa.ID, sim.DateNow, sim.DateEnd, true);
                        if (needHour > 0)
                        {
                            SchedulingLines.Add(fa.ID);
                            if (now)
                            {
                                // An earliest start already in the past yields negative hours,
                                // which are clamped to 0 so the job can start immediately.
                                DicEarlistStart[fa.ID] = sim.CalPool.CalculateWorkHours(fa.ID, sim.DateNow, EarliestStartDate.Value, false);
                                if (DicEarlistStart[fa.ID] < 0)
                                    DicEarlistStart[fa.ID] = 0;
                            }
                            if (PromiseDelivery.HasValue)
                                DicDeadline[fa.ID] = sim.CalPool.CalculateWorkHours(fa.ID, sim.DateNow, PromiseDelivery.Value, false);
                        }
                        DicPrioritys[fa.ID] = sams.FirstOrDefault(p => p.FacilityID == fa.ID)?.Priority ?? 100;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化子资源排产策略
        /// </summary>
        public virtual void InitSubResStrategy(Simulation sim, ProductionTask task)
        {
            // Runs after InitResData, since strategies are looked up for the current
            // SchedulingLines.
            var dicStrategies = sim.SubResPool.GetSubResStrategyByResId(this, SchedulingLines);
            // With no entries at all the method returns early, leaving SchedulingLines and the
            // strategy and bar maps unchanged.
            if (dicStrategies.Count == 0)
                return;
            //若无人能设置策略，报错
            var noneStrategies = dicStrategies.Where(p => p.Value == null).Select(p => p.Key).ToList();
            // The exception is raised only when every line lacks a strategy; if at least one has
            // one, the rest are just dropped.
            if (dicStrategies.Count == noneStrategies.Count)
            {
                throw new NoneResToSetException(new List<ProductionTask>() { task }, $"该任务计划没有可用的生产资源,可能原因有：\r\n 1.没有设置的工艺定额 \r\n 2.您没有相应的生产资源管理权限！");
            }
            // Lines without a strategy are removed from SchedulingLines so the solver never offers
            // them, and DicSubResStrategy is rebuilt from the remaining ones before bars are
            // expanded.
            noneStrategies.ForEach(p => SchedulingLines.Remove(p));
            DicSubResStrategy = dicStrategies.Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value);
            InitSubResBar(sim);
        }

        /// <summary>
        /// 获取当前机台上选择的子资源策略
        /// </summary>
        public virtual double GetSubResStrategyId(double resId)
        {
            // A return value of 0 means no strategy is recorded for that machine.
            if (DicSubResStrategy.TryGetValue(resId, out SubResStrategy strategy))
            {
                return strategy.Id;
            }
            return 0;
        }

        /// <summary>
        /// 获得子资源条码信息
        /// </summary>
        public virtual Dictionary<double, List<JobSubResourceBar>> GetSubResourceBar(double resId)
        {
            // For an unknown machine a new empty dictionary is returned and not stored, so
            // additions to it are lost.
            if (DicSubResBar.TryGetValue(resId, out Dictionary<double, List<JobSubResourceBar>> dic))
            {
                return dic;
            }
            return new Dictionary<double, List<JobSubResourceBar>>();
        }

        /// <summary>
        /// 获得子资源条码ID
        /// </summary>
        public Dictionary<double, double> GetRelSubResourceBar()
        {
            if (DicSubResBar.Count > 0)
            {
                // Flattens every machine and type into bar-to-sub-resource pairs. Distinct
                // collapses a bar that appears under several machines into one entry.
                return DicSubResBar.Values.SelectMany(p => p.Select(q => q.Value).SelectMany(q => q.Select(r => new { r.SubResourceId, r.SubResourceBarId }))).Distinct().ToDictionary(p => p.SubResourceBarId, p => p.SubResourceId);
            }
            return new Dictionary<double, double>();
        }

        /// <summary>
        /// 初始化子资源条码信息
        /// </summary>
        private void InitSubResBar(Simulation sim)
        {
            foreach (var kv in DicSubResStrategy)
            {
                // One map is built per machine: sub-resource type mapped to candidate bars.
                Dictionary<double, List<JobSubResourceBar>> bars = new Dictionary<double, List<JobSubResourceBar>>();
                //根据子资源类型分组
                foreach (var srd in kv.Value.SubResStrategyDtlList.GroupBy(p => p.SubResourceTypeId))
                {
                    List<JobSubResourceBar> barList = new List<JobSubResourceBar>();
                    //通过优先级排序
                    foreach (var srs in srd.OrderBy(p => p.Priority))
                    {
                        var bartemp = sim.SubResPool.GetSubResBarBySubResID(new List<double>() { srs.SubResourceId });
                        //只取可用的子资源条码
                        foreach (var b in bartemp)
                        {
                            // Bars in any other state are skipped, so a type whose sub-resources
                            // have no available bars still gets an entry with an empty list.
                            if (b.State == State.可用)
                                barList.Add(new JobSubResourceBar()
                                {
                                    SubResourceTypeId = srs.SubResourceTypeId,
                                    SubResourceId = srs.SubResourceId,
                                    SubResourceBarId = b.Id,
                                    Priority = srs.Priority
                                });
                        }
                    }
                    // The order of barList follows the strategy detail Priority, with each
                    // sub-resource's bars kept together.
                    bars.Add(srd.Key, barList);
                }
                //因为前面过滤了设置策略的机台，这里不会存在没有子资源的机台
                if (bars.Count > 0)
                {
                    DicSubResBar.Add(kv.Key, bars);
                }
            }
        }

        /// <summary>
        /// 初始化时间
        /// </summary>
        private void InitTime(Simulation sim, ProductionTask task, DateTime now)
        {
            // Each offset adds the next interval to the previous total. For intervals of 2, 1, 5
            // and 0.5 hours the results are From 2, ProductStart 3, ProductEnd 8 and To 8.5, all
            // on the task's resource calendar.
            From = sim.CalPool.CalculateWorkHours(task.ResourceID, now, task.StartTime, false);
            ProductStart = From + sim.CalPool.CalculateWorkHours(task.ResourceID, task.StartTime, task.ProductionStartTime, false);
            ProductEnd = ProductStart + sim.CalPool.CalculateWorkHours(task.ResourceID, task.ProductionStartTime, task.ProductionEndTime, false);
            To = ProductEnd + sim.CalPool.CalculateWorkHours(task.ResourceID, task.ProductionEndTime, task.EndTime, false);
        }

        #endregion 作业属性 初始化

        /// <summary>
        /// 是否完成
        /// </summary>
        /// <returns></returns>
        public bool IsEnd()
        {
            // Finished here means the job has no successor tasks, as counted by NextCount.
            return NextCount == 0;
        }

        public void Copy(Job sourceJob)
        {
            // Base fields are copied first, then this class's scalar values and per-machine maps.
            base.Copy(sourceJob);

            IsSetUp = sourceJob.IsSetUp;

            WorkingDays = sourceJob.WorkingDays;

            From = sourceJob.From;

            ProductStart = sourceJob.ProductStart;

            ProductEnd = sourceJob.ProductEnd;

            To = sourceJob.To;

            IsReverse = sourceJob.IsReverse;

            // Each map is copied only when the source has one, so a null source map leaves this
            // job's existing map, such as a constructor-created one, in place.
            if (sourceJob.DicEarlistStart != null)
            {
                DicEarlistStart = new Dictionary<double, double>();
                sourceJob.DicEarlistStart.ForEach(p => DicEarlistStart.Add(p.Key, p.Value));
            }

            if (sourceJob.DicDeadline != null)
            {
                DicDeadline = new Dictionary<double, double>();
                sourceJob.DicDeadline.ForEach(p => DicDeadline.Add(p.Key, p.Value));
            }

            if (sourceJob.DicPrioritys != null)
            {
                DicPrioritys = new Dictionary<double, int>();
                sourceJob.DicPrioritys.ForEach(p => DicPrioritys.Add(p.Key, p.Value));
            }

            if (sourceJob.SchedulingLines != null)
            {
                SchedulingLines = new List<double>();
                sourceJob.SchedulingLines.ForEach(p => SchedulingLines.Add(p));
            }

            // Only the outer dictionary is new; the per-machine inner bar dictionaries, the
            // stop-segment lists and the strategy objects are shared with sourceJob.
            if (sourceJob.DicSubResBar != null)
            {
                DicSubResBar = new Dictionary<double, Dictionary<double, List<JobSubResourceBar>>>();
                sourceJob.DicSubResBar.ForEach(p => DicSubResBar.Add(p.Key, p.Value));
            }

            if (sourceJob.DicSubResStrategy != null)
            {
                DicSubResStrategy = new Dictionary<double, SubResStrategy>();
                sourceJob.DicSubResStrategy.ForEach(p => DicSubResStrategy.Add(p.Key, p.Value));
            }

            if (sourceJob.DicStopProduct != null)
            {
                DicStopProduct = new Dictionary<double, List<TimeSegment>>();
                sourceJob.DicStopProduct.ForEach(p => DicStopProduct.Add(p.Key, p.Value));
            }
        }

        /// <summary>
        /// 转换为任务值比较方法参数
        /// </summary>
        /// <returns></returns>
        public virtual CompareTask ToCompareTask(Simulation sim, double mouldBarId, List<double> subResBarIdList)
        {
            var task = new CompareTask();
            task.ItemCode = ItemCode;
            task.TechParamCategory = TechParamCategory;
            task.ItemExtPropName = ItemExtPropName;
            // Bar codes are looked up in list order and joined with ItemsToString, and an unknown
            // bar ID adds a null code.
            if (subResBarIdList.IsNotEmpty())
            {
                List<string> subResCodes = new List<string>();
                subResBarIdList.ForEach(x =>
                {
                    var subResBar = sim.SubResPool.GetSubResourceBar(x);
                    subResCodes.Add(subResBar?.Code);
                });
                task.SubResourceBarCode = subResCodes.ItemsToString();
            }
            // The mould bar code is set only for a positive ID, so 0 leaves MouldBarCode unset.
            if (mouldBarId > 0)
            {
                var subResBarMould = sim.SubResPool.GetSubResourceBar(mouldBarId);
                task.MouldBarCode = subResBarMould?.Code;
            }
            return task;
        }

        /// <summary>
        /// Each map is emptied and set to null. GetSubResStrategyId, GetSubResourceBar,
        /// GetRelSubResourceBar and GetStopProductTimeSegment read their maps without null checks,
        /// so they should not be called on the job afterwards.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            if (DicEarlistStart != null)
            {
                DicEarlistStart.Clear();
                DicEarlistStart = null;
            }
            if (DicDeadline != null)
            {
                DicDeadline.Clear();
                DicDeadline = null;
            }
            if (DicPrioritys != null)
            {
                DicPrioritys.Clear();
                DicPrioritys = null;
            }
            if (SchedulingLines != null)
            {
                SchedulingLines.Clear();
                SchedulingLines = null;
            }
            if (DicSubResBar != null)
            {
                DicSubResBar.Clear();
                DicSubResBar = null;
            }            
            if (DicSubResStrategy != null)
            {
                DicSubResStrategy.Clear();
                DicSubResStrategy = null;
            }
            if (DicStopProduct != null)
            {
                DicStopProduct.Clear();
                DicStopProduct = null;
            }
        }
    }
}
