/*
 * Holds one in-memory scheduling simulation. Facilities, production tasks, calendars and other
 * data pools are loaded from resolved services into this object, and the four controllers get a
 * back-reference to it. Loading has order rules: SchedulingValue must be set before the data pools
 * or the BOM pool are built, DicAllFacility must exist before task plans are loaded, and the date
 * window decides what every pool reads. Edits are tracked through task OperateType values,
 * manual-efficiency persistence statuses and the calendar pool's change state. SaveChanged sends
 * all of these as one solution and then resets the marks, and ClearMemoryData drops everything
 * again.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using CYVIVO.Services;
using CYVIVO.APS;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.CSM.Customers;

using CYVIVO.DataPortal;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.KpiParamSettings.Models;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Scheduling.PlanTasks.Configs;
using CYVIVO.APS.Scheduling.PlanTaskCauses;
using CYVIVO.APS.Scheduling.ManualEfficients;
using CYVIVO.APS.Scheduling.PlanEdition;

using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProductionOrders.ViewModels;
using CYVIVO.APS.SchedulingPermissions;
using CYVIVO.APS.ProcessTechRoutes;

using CYVIVO.APS.SubResources.ViewModel;

using CYVIVO.APS.Simulations.OptimizeTargetProjects;
using CYVIVO.APS.Simulations.PlanTasks;
using CYVIVO.APS.Simulations.KpiParamSettings;
using CYVIVO.APS.Simulations.Solver;

using CYVIVO.APS.Common.SpecialTimes;
using CYVIVO.APS.Common;
using CYVIVO.APS.Simulations.PlanValidates;

namespace CYVIVO.APS.Simulations
{
    public class Simulation
    {
        #region Action

        /// <summary>
        /// Raised at the end of SaveChanged, and only when its refresh flag is true, after the
        /// change marks have been reset.
        /// </summary>
        public delegate void SaveChangedCompleteHandler();
        public event SaveChangedCompleteHandler OnSaveChangedComplete;
        /// <summary>
        /// Raised only through SetComplateEvent; handlers receive the task and the facility it was
        /// placed on.
        /// </summary>
        public delegate void SetToFacilityComplateHandler(ProductionTask vp, Facility vf);
        public event SetToFacilityComplateHandler OnSetToFacilityComplate;

        /// <summary>
        /// Invokes the placement event when at least one handler is attached; with no handler it
        /// does nothing.
        /// </summary>
        public void SetComplateEvent(ProductionTask vp, Facility vf)
        {
            if (OnSetToFacilityComplate != null)
            {
                OnSetToFacilityComplate(vp, vf);
            }
        }

        #endregion

        /// <summary>
        /// The ±30-day window set here is provisional, since LoadSettings, SetTimeRange and
        /// LoadReduce replace it. ProdTaskController comes from the service locator, while the
        /// other three controllers are created fresh.
        /// </summary>
        public Simulation()
        {
            Settings = new GanttSetting();
            DateStart = DateTime.Now.AddDays(-30);
            DateEnd = DateTime.Now.AddDays(30);
            FacilityController = new FacilityController();
            ProdTaskController = Service.Resolve<ProdTaskController>();
            SubResBarController = new SubResBarController();
            PlanValidateController = new PlanValidateController();
            SetController();
        }

        /// <summary>
        /// The supplied controllers are re-pointed at this instance, so a controller passed to two
        /// simulations ends up linked to the one built last.
        /// </summary>
        public Simulation(FacilityController facilityController, ProdTaskController prodTaskController, SubResBarController subResBarController, PlanValidateController planValidateController)
        {
            Settings = new GanttSetting();
            DateStart = DateTime.Now.AddDays(-30);
            DateEnd = DateTime.Now.AddDays(30);
            FacilityController = facilityController;
            ProdTaskController = prodTaskController;
            SubResBarController = subResBarController;
            PlanValidateController = planValidateController;
            SetController();
        }

        /// <summary>
        /// Gives each of the four controllers a Sim reference back to this instance; both
        /// constructors call it last, after the controllers are assigned.
        /// </summary>
        private void SetController()
        {
            FacilityController.Sim = this;
            ProdTaskController.Sim = this;
            SubResBarController.Sim = this;
            PlanValidateController.Sim = this;
        }
        #region Properties

        public DateTime DateStart { get; private set; }
        /// <summary>
        /// Host date with the time part dropped, set by LoadSettings and SetTimeRange; the frozen
        /// and trimming dates and SaveEdition count their day offsets from it.
        /// </summary>
        public DateTime DateNow { get; set; }
        public DateTime DateEnd { get; private set; }
        /// <summary>
        /// DateNow plus Settings.LeftShiftDay. It stays at DateTime.MinValue unless LoadSettings or
        /// LoadReduce has run.
        /// </summary>
        public DateTime DateFrozenArea { get; private set; }
        /// <summary>
        /// DateNow plus Settings.RightShiftDay.
        /// </summary>
        public DateTime DateTrimmingArea { get; private set; }

        public CalendarPool CalPool { get; set; }
        public SamPool SamPool { get; set; }
        public EfficiencyPool EffPool { get; set; }
        public SetTimePool SetTimePool { get; set; }
        public SubResurecePool SubResPool { get; set; }
        public OrderBomSimilarPool OrderBomSimilarPool { get; set; }
        public TargetProjectPool TargetProjectPool { get; set; }
        public ContinuousProducePool ContinuousProducePool { get; set; }
        public SolutionManagement ManualSolutionManager { get; set; }


        public ProdTaskController ProdTaskController { get; private set; }
        public FacilityController FacilityController { get; private set; }
        public SubResBarController SubResBarController { get; private set; }
        public PlanValidateController PlanValidateController { get; private set; }

        public GanttSetting Settings { get; set; }

        /// <summary>
        /// key=FacilityID
        /// </summary>
        public Dictionary<double, Facility> DicAllFacility { get; private set; }

        /// <summary>
        /// Reads through to the task pool, so it is null until LoadingTaskPlan or LoadReduce has
        /// created ProdTaskPool.
        /// </summary>
        public Dictionary<string, ProductionTask> DicAllProdTask
        {
            get
            {
                return ProdTaskPool?.DicAllProdTask;
            }
        }
        public ProductionTaskPool ProdTaskPool { get; set; }
        public ProductionTaskBomDetailPool TaskBomPool { get; set; }

        /// <summary>
        /// key=Customer.Id
        /// </summary>
        public Dictionary<double, SimpleCustomerViewModel> DicCustomer { get; set; }

        public Dictionary<double, ScheduleItemInfo> DicScheduleItemInfo { get; set; }

        public Dictionary<double, SimpleProcessTechRouteViewModel> DicProcessTechRoute { get; set; }

        public List<KpiParamSettingInfo> KpiParamSettingInfos { get; set; }

        public Dictionary<double, ProcessTechType> DicProcessTechType { get; set; }

        public SchedulingConfigValue SchedulingValue { get; set; }

        public EntityList<PlanTaskCause> PlanTaskCauses { get; set; }

        /// <summary>
        /// 当前排程是否发生变更
        /// </summary>
        public bool HasChanged
        {
            get
            {
                // True when any visible task has an operate type other than None, when any manual
                // efficiency is not Unchanged, or when the calendar pool reports changes. Hidden
                // tasks with pending operations do not count. DicAllProdTask and CalPool are read
                // directly, so both must be loaded first.
                if (DicAllProdTask.Values.FirstOrDefault(x => x.IsVisible && x.OperateType != DBOperateType.None) != null ||
                    (EffPool != null && EffPool.DicManualEff.Any(p => p.Value.Any(q => q.PersistenceStatus != PersistenceStatus.Unchanged))) ||
                    CalPool.HasChanged)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 是否暂时以虚拟式运行（如:向后喊话是，不存数据库。退出后只显示临时的数据）
        /// </summary>
        public bool IsVirtualState { get; set; }

        /// <summary>
        /// 刷新工序任务
        /// </summary>
        public Action RefreshJobStep { get; set; }
        #endregion

        #region 基础数据

        /// <summary>
        /// Settings are reloaded first, so the day offsets used below are current. Omitted bounds
        /// come from the settings: with DaysBeforeNow = -30 and DaysAfterNow = 60, the window runs
        /// from 30 days before the host date to 60 days after it. Passed bounds are used unchanged,
        /// but the frozen and trimming dates always come from the settings.
        /// </summary>
        public void LoadSettings(DateTime? dateStart = null, DateTime? dateEnd = null)
        {
            Settings.Load();
            // Only the date part of the host clock is kept, so every day offset counts from
            // midnight of the host date.
            DateNow = Service.Resolve<HostController>().GetHostTime().Date;
            if (!dateStart.HasValue)
                DateStart = DateNow.AddDays(Settings.DaysBeforeNow);
            else
                DateStart = dateStart.Value;
            if (!dateEnd.HasValue)
                DateEnd = DateNow.AddDays(Settings.DaysAfterNow);
            else
                DateEnd = dateEnd.Value;
            DateFrozenArea = DateNow.AddDays(Settings.LeftShiftDay);
            DateTrimmingArea = DateNow.AddDays(Settings.RightShiftDay);
        }

        /// <summary>
        /// Unlike LoadSettings, this neither reloads settings nor touches DateFrozenArea or
        /// DateTrimmingArea.
        /// </summary>
        private void SetTimeRange(DateTime dateStart, DateTime dateEnd)
        {
            DateNow = Service.Resolve<HostController>().GetHostTime().Date;
            DateStart = dateStart;
            DateEnd = dateEnd;
        }

        /// <summary>
        /// Rebuilds the task pool for the current window. A null or empty workshop list sends no
        /// facility filter, so every task in the window is fetched. Otherwise only facilities
        /// already in DicAllFacility whose workshop is listed are used, so LoadingFacility must run
        /// first. After loading, tasks are flagged, linked, given sub-resource data and production
        /// times, and only then are the resource task lists rebuilt.
        /// </summary>
        public void LoadingTaskPlan(List<double> workShopIdList = null)
        {
            // The pool is replaced before anything is fetched, so an exception further down leaves
            // a pool with no tasks loaded rather than the previous one.
            ProdTaskPool = new CYVIVO.APS.Common.Schedulings.ProductionTaskPool();
            ProdTaskPool.DicAllFacility = this.DicAllFacility;

            List<double> facilityIdList = null;
            if (workShopIdList != null && workShopIdList.Count > 0)
            {
                facilityIdList = DicAllFacility.Values.Where(p => workShopIdList.Contains(p.WorkShopID)).Select(p => p.ID).Distinct().ToList();
            }


            List<ProductionTask> lstATaskPlan = Service.Resolve<SimulationController>().GetTaskPlan(DateStart, DateEnd, facilityIdList);

            // Rejects the whole load when a reference-for-schedule, same-mode task that ends after
            // DateStart has no active main-item detail; tasks ending at or before DateStart are
            // not checked.
            if (lstATaskPlan.Any(p => p.AlgorithmMarking == AlgorithmMarking.ReferenceForSchedule && p.IsSameMode && p.EndTime > DateStart && !p.ActiveDetails.Any(q => q.IsMainItem)))
            {
                throw new ValidationException("not found main item Detail!");
            }

            ProdTaskPool.LoadProductionTask(lstATaskPlan, true);

            // The lock cutoff is the later of DateFrozenArea and DateStart. With DateStart at day
            // -30 and DateFrozenArea at day +2, tasks with status up to SAM that start before day
            // +2 are locked. If DateFrozenArea was never set it is DateTime.MinValue, and the
            // cutoff falls back to DateStart.
            var datetimeFrozenShow = DateFrozenArea < DateStart ? DateStart : DateFrozenArea;

            foreach (var t in lstATaskPlan)
            {
                if (t.Status <= TaskPlanStatus.SAM && t.StartTime < datetimeFrozenShow)
                    t.IsLocked = true;
                Facility fa;
                // A task whose resource is not among the loaded facilities is treated as
                // unauthorized and hidden, which also keeps its pending changes out of HasChanged.
                if (DicAllFacility.TryGetValue(t.ResourceID, out fa))
                {
                    t.IsAuthorized = fa.IsActivity;
                    t.SetVisible(fa.Visible);
                }
                else
                {
                    t.IsAuthorized = false;
                    t.SetVisible(false);
                }

                //假如汇报数量不是0，则不允许编辑
                if (t.Details.Any(x => x.FinishedAmount > 0))
                {
                    t.IsAllowReleaseEdit = false;
                }
            }
            ProdTaskPool.UpdateTaskRelation();
            //生成甘特图所需的与前道/后道工序任务的关系对象
            ProdTaskPool.GenerateTaskGraphRelation();

            // Grouped by resource ID, because CalTasksProductionTime uses each key to look up a
            // task's predecessor on the same resource.
            var dicATaskPlans = lstATaskPlan.GroupBy(p => p.ResourceID).ToDictionary(p => p.Key, p => p.ToList());

            // Both sub-resource steps return at once when SubResPool is null, so without a loaded
            // sub-resource pool tasks keep their sub-resource state and text as loaded.
            UpdateSubResourceBarState();

            UpdateSubResourceInfo(null);

            CalTasksProductionTime(dicATaskPlans);

            //重建资源的生产任务列表
            ProdTaskPool.RefreshResProdTask();
            // Pending plan task causes are dropped on every reload of this kind.
            PlanTaskCauses = new EntityList<PlanTaskCause>();

            // Needs SchedulingValue, because the BOM pool copies its BomValueType.
            LoadingTaskBomDetail();
        }

        /// <summary>
        /// For each task, a production start outside [StartTime, EndTime] is reset to StartTime
        /// with the front set-up time zeroed, and an out-of-range production end is reset to
        /// EndTime with the behind set-up time zeroed. Example: task 08:00–12:00 with production
        /// 07:30–11:00 becomes production 08:00–11:00, FrontSetTimeValue 0, BehindSetTimeValue
        /// kept.
        /// </summary>
        private void CalTasksProductionTime(Dictionary<double, System.Collections.Generic.List<ProductionTask>> dicTasks)
        {
            foreach (var vkp in dicTasks)
            {
                var resTasks = vkp.Value.ToList();
                for (int i = 0; i < resTasks.Count; i++)
                {
                    var t = resTasks[i];
                    // Captured before SetResourceTime and written back after it, so these values
                    // override whatever SetResourceTime leaves in the set-up fields.
                    var frontSetTimeValue = t.FrontSetTimeValue;
                    var behindSetTimeValue = t.BehindSetTimeValue;

                    //重新计算改变后的生产开始和结束时间
                    DateTime productionStartTime = t.ProductionStartTime;
                    DateTime productionEndTime = t.ProductionEndTime;
                    if (productionStartTime < t.StartTime || productionStartTime > t.EndTime)
                    {
                        productionStartTime = t.StartTime;
                        frontSetTimeValue = 0;
                    }
                    if (productionEndTime < t.StartTime || productionEndTime > t.EndTime)
                    {
                        productionEndTime = t.EndTime;
                        behindSetTimeValue = 0;
                    }

                    t.SetResourceTime(t.ResourceID, productionStartTime, productionEndTime);
                    t.FrontSetTimeValue = frontSetTimeValue;
                    t.BehindSetTimeValue = behindSetTimeValue;

                    // Similarity is computed only when the BOM similarity pool is loaded. The
                    // predecessor search reads t.ProductionStartTime after SetResourceTime and
                    // excludes the task itself by its ID.
                    if (OrderBomSimilarPool != null)
                    {
                        var preTask = ProdTaskPool.GetResourcePreTask(t.ProductionStartTime, vkp.Key, new List<string> { t.ID });

                        t.Similarity = this.OrderBomSimilarPool.CalOrderBomSimilar(preTask, t);

                    }

                }
            }
        }

        /// <summary>
        /// Copies State from each task sub-resource's bar in SubResPool; entries whose bar is not
        /// found keep their current state.
        /// </summary>
        public void UpdateSubResourceBarState()
        {
            if (SubResPool == null) return;
            foreach (ProductionTask task in DicAllProdTask.Values)
            {
                foreach (ProductionTaskSubRes item in task.SubResList)
                {
                    SubResourceBarInfo subResourceBar = SubResPool.GetSubResourceBar(item.SubResBarId);
                    if (subResourceBar != null)
                        item.State = subResourceBar.State;
                }
            }
        }

        public void LoadingTaskBomDetail()
        {
            // Resolved from the service locator rather than created here; SchedulingValue must
            // already be loaded, or the next line fails.
            TaskBomPool = Service.Resolve<ProductionTaskBomDetailPool>();
            TaskBomPool.BomValueType = SchedulingValue.BomValueType;
        }

        /// <summary>
        /// Facilities are sorted by process tech type and then workshop name before indexing, and
        /// ToDictionary throws on duplicate IDs. needPermission and the workshop list go straight
        /// to the permission controller together with the current user ID.
        /// </summary>
        public void LoadingFacility(bool needPermission = true, List<double> workShopIdList = null)
        {
            List<Facility> allFacility = Service.Resolve<SchedulingPermissionController>().GetFacilitys(AppRuntime.Identity.UserId, needPermission, workShopIdList);
            allFacility = allFacility.OrderBy(x => x.ProcessTechTypeId).ThenBy(x => x.WorkShopName).ToList();

            DicAllFacility = allFacility.ToDictionary(x => x.ID);
            foreach (var fa in allFacility)
            {
                // A facility is added to its parent's Childs only when the parent was loaded too
                // and shares its process tech type. Every other facility, root ones included, gets
                // IsAllowParallelism from IsOutMade.
                if (fa.ParentId > 0 && DicAllFacility.ContainsKey(fa.ParentId) && DicAllFacility[fa.ParentId].ProcessTechTypeId == fa.ProcessTechTypeId)
                {
                    if (DicAllFacility[fa.ParentId].Childs == null)
                        DicAllFacility[fa.ParentId].Childs = new List<Facility> { fa };
                    else
                        DicAllFacility[fa.ParentId].Childs.Add(fa);

                }
                else
                {
                    fa.IsAllowParallelism = fa.IsOutMade;
                }

            }
        }

        /// <summary>
        /// DateStart/DateEnd and SchedulingValue must be set beforehand: every pool is sized to the
        /// window, and the BOM similarity pool reads the transfer type.
        /// </summary>
        public void LoadingDataPool()
        {

            CalPool = new CalendarPool(DateStart, DateEnd);
            CalPool.Load();
            EffPool = new EfficiencyPool(DateStart, DateEnd, this);
            EffPool.Load();

            // True only when the configured transfer type is ReferenceTransfer; the flag is passed
            // to the BOM similarity pool.
            var isReferenceTransferType = SchedulingValue.TransferType == TransferType.ReferenceTransfer;
            OrderBomSimilarPool = new OrderBomSimilarPool(DateStart, DateEnd, isReferenceTransferType);
            OrderBomSimilarPool.Load(null);
            SetTimePool = new SetTimePool(DateStart, DateEnd, this);
            SetTimePool.Load();
            SamPool = new SamPool(DateStart, DateEnd, this);
            SamPool.Load();
            SubResPool = new SubResurecePool(DateStart, DateEnd, this);
            SubResPool.Load();


            this.TargetProjectPool = new TargetProjectPool();
            TargetProjectPool.LoadTargetData();

            this.ContinuousProducePool = new ContinuousProducePool(this);
            this.ContinuousProducePool.Load();
        }

        /// <summary>
        /// Each lookup is keyed by its ID through ToDictionary, so a duplicate ID from any service
        /// aborts the load with an exception.
        /// </summary>
        public virtual void LoadBaseData()
        {
            SchedulingValue = Service.Resolve<PlanTaskController>().GetSchedulingConfig();

            var pocController = Service.Resolve<ProductOrderController>();
            var custList = pocController.GetAllCustomer();
            DicCustomer = custList.ToDictionary(p => p.Id);
            var itemInfoList = pocController.GetScheduleItemInfos();
            DicScheduleItemInfo = itemInfoList.ToDictionary(p => p.ItemId);
            var techRouteList = Service.Resolve<TechRouteController>().GetAllTechRoute();
            DicProcessTechRoute = techRouteList.ToDictionary(p => p.Id);
            var techTypeList = Service.Resolve<ProcessTechTypeController>().GetProcessTechType();
            DicProcessTechType = techTypeList.ToDictionary(p => p.Id);

            LoadKpiParamSettingInfo();
        }

        /// <summary>
        /// Uses the current user's optimization KPI settings. When that list is null or empty, it
        /// falls back to the list KpiQuotaAttribute.GetKpiQuotaList builds for IKpiCalculator.
        /// </summary>
        public virtual void LoadKpiParamSettingInfo()
        {
            KpiParamSettingInfos = Service.Resolve< KpiParamSettingController>().GetKpiParamSettingInfos(AppRuntime.IdentityId, KpiParamType.Optimization);
            if (KpiParamSettingInfos.IsNullOrEmpty())
            {
                KpiParamSettingInfos = KpiQuotaAttribute.GetKpiQuotaList(typeof(IKpiCalculator), KpiParamType.Optimization);
            }
        }

        /// <summary>
        /// Lighter load for a given window: facilities without the permission check, the scheduling
        /// config, and the calendar, set-up time and BOM similarity pools. SAM and efficiency pools
        /// are built only on request. LoadSettings is not called, so DateFrozenArea keeps its
        /// earlier value. SubResPool is not rebuilt here either.
        /// </summary>
        public void SimpleLoadSimulation(DateTime startTime, DateTime endTime, List<double> workShopIdList = null, bool isSamPool = false, bool isEffPool=false)
        {
            SetTimeRange(startTime, endTime);

            LoadingFacility(false, workShopIdList);

            SchedulingValue = Service.Resolve<PlanTaskController>().GetSchedulingConfig();
            CalPool = new CalendarPool(DateStart, DateEnd);
            CalPool.Load();
            SetTimePool = new SetTimePool(DateStart, DateEnd, this);
            SetTimePool.Load();
            var isReferenceTransferType = SchedulingValue.TransferType == TransferType.ReferenceTransfer;
            OrderBomSimilarPool = new OrderBomSimilarPool(DateStart, DateEnd, isReferenceTransferType);
            OrderBomSimilarPool.Load(null);

            if (isSamPool)
            {
                SamPool = new SamPool(DateStart, DateEnd, this);
                SamPool.Load();
            }

            if (isEffPool)
            {
                EffPool = new EfficiencyPool(DateStart, DateEnd, this);
                EffPool.Load();
            }
            LoadingTaskPlan(workShopIdList);
        }

        /// <summary>
        /// Loads only facilities, config and calendar before the tasks. Task similarity and
        /// sub-resource fields are computed only if the BOM similarity or sub-resource pools were
        /// set earlier; otherwise they stay as loaded.
        /// </summary>
        public void LoadSimulationForModifyPlanManage(DateTime startTime, DateTime endTime, List<double> workShopIdList)
        {
            SetTimeRange(startTime, endTime);

            LoadingFacility(false, workShopIdList);

            SchedulingValue = Service.Resolve<PlanTaskController>().GetSchedulingConfig();

            CalPool = new CalendarPool(DateStart, DateEnd);
            CalPool.Load();

            LoadingTaskPlan(workShopIdList);
        }

        /// <summary>
        /// Besides making the tasks read-only, gives every visible facility Authorized = 0; hidden
        /// facilities keep their value.
        /// </summary>
        public void SetAllDataReadOnly()
        {
            ProdTaskPool.SetAllTaskReadOnly();
            DicAllFacility.Values.Where(p => p.Visible).ForEach(p => p.Authorized = 0);
        }

        /// <summary>
        /// With a task, rebuilds its three sub-resource text fields from SubResList, one entry per
        /// item in list order, joined by ItemsToString; a bar missing from the pool contributes a
        /// null code. With null, repeats this for every task, iterating over a copy of the values.
        /// </summary>
        public void UpdateSubResourceInfo(ProductionTask task)
        {
            if (SubResPool == null) return;
            if (task != null)
            {
                task.SubResourceCode = string.Empty;
                task.SubResourceName = string.Empty;
                task.SubResourceBarCode = string.Empty;
                var subResCodes = new List<string>();
                var subResNames = new List<string>();
                var subResBarCodes = new List<string>();
                task.SubResList.ForEach(p =>
                {
                    var bar = SubResPool.GetSubResourceBar(p.SubResBarId);
                    subResBarCodes.Add(bar?.Code);
                    subResCodes.Add(SubResPool.GetSubResCode(p.SubResId));
                    subResNames.Add(SubResPool.GetSubResName(p.SubResId));
                });
                task.SubResourceBarCode = subResBarCodes.ItemsToString();
                task.SubResourceCode = subResCodes.ItemsToString();
                task.SubResourceName = subResNames.ItemsToString();
            }
            else
            {
                foreach (ProductionTask task1 in DicAllProdTask.Values.ToList())
                {
                    UpdateSubResourceInfo(task1);
                }
            }
        }

        #endregion

        #region 算法方法

        /// <summary>
        /// Collects every task with a pending operation, hidden ones included, along with calendar
        /// special-time changes and changed manual efficiencies, and sends them as one
        /// SchedulingSolution. Afterwards the change marks are cleared. Manual efficiencies must be
        /// gathered before ResetManualEficient runs. That reset runs after deleted tasks leave the
        /// dictionary, so their efficiency entries are dropped too.
        /// </summary>
        public virtual void SaveChanged(bool IsRefresh = true)
        {
            var lstAllPlanTask = DicAllProdTask.Values.Where(x => x.OperateType != DBOperateType.None).ToList();
            Dictionary<double, List<DateTime>> dicDelSpTime = new Dictionary<double, List<DateTime>>();
            // dicDelSpTime is passed by ref and then sent unchanged as DelSpecialTimeList.
            var lstSpTime = CalPool.GetChanged(ref dicDelSpTime);
            var lstAllManualEfficient = GetManualEfficientChanged();

            var solution = new SchedulingSolution();
            solution.ProductionTaskList = TransformTaskInfo(lstAllPlanTask);
            solution.ManualEfficientList.AddRange(lstAllManualEfficient);
            solution.NewSpecialTimeList.AddRange(lstSpTime);
            solution.DelSpecialTimeList = dicDelSpTime;
            solution.PlanTaskCauses = PlanTaskCauses;
            // Local marks are reset only after this call returns, so if saving throws, every
            // pending change stays marked.
            Service.Resolve<SimulationController>().SaveSchedulingSolution(solution);

            foreach (var item in lstAllPlanTask)
            {
                // Deleted tasks leave the dictionary; every collected task, deleted or not, is
                // then marked None.
                if (item.OperateType == DBOperateType.Delete)
                    DicAllProdTask.Remove(item.ID);
                item.SetOperateType(DBOperateType.None);
                var lstDetails = item.Details;
                // The index moves on only when a detail is kept, because removing one shifts the
                // next detail into slot i. Example: details [Keep, Delete, Delete, Keep] are
                // visited at i = 0, 1, 1, 1 and end as [Keep, Keep].
                for (int i = 0; i < lstDetails.Count; )
                {
                    var d = lstDetails[i];
                    if (d.OperateType == DBOperateType.Delete)
                        item.Details.Remove(d);
                    else
                    {
                        d.OperateType = DBOperateType.None;
                        i++;
                    }
                }
            }
            PlanTaskCauses = new EntityList<PlanTaskCause>();
            CalPool.ResetState();
            ResetManualEficient();

            // Snapshot data held by TaskSnapshot is cleared after every save.
            if (TaskSnapshot.DicTaskOriginalData != null)
                TaskSnapshot.DicTaskOriginalData.Clear();
            if (IsRefresh && OnSaveChangedComplete != null)
            {
                OnSaveChangedComplete();
            }
        }

        /// <summary>
        /// One ProductionTaskInfo per task, in input order; being virtual, a subclass can change
        /// what is sent in the solution.
        /// </summary>
        protected virtual List<ProductionTaskInfo> TransformTaskInfo(List<ProductionTask> taskList)
        {
            var lstPassTask = new List<ProductionTaskInfo>();
            foreach (var task in taskList)
            {
                var taskInfo = new ProductionTaskInfo(task);
                lstPassTask.Add(taskInfo);
            }
            return lstPassTask;
        }

        public virtual List<PlanResult> GetCurrentPlanEdition()
        {
            // Deleted tasks are skipped; any remaining task without a resource (ResourceID ≤ 0)
            // aborts with a validation error.
            var lstAllPlanTask = DicAllProdTask.Values.Where(x => x.OperateType != DBOperateType.Delete).ToList();
            if (lstAllPlanTask.Any(p => p.ResourceID <= 0)) throw new ValidationException("存在没有分配生产资源的计划");
            var planResults = GetPlanResult(lstAllPlanTask);
            return planResults;
        }

        /// <summary>
        /// Flattens tasks to one row per active detail. A task with three active details gives
        /// three rows that share its Duration, start, end, resource code and status, while order,
        /// route, amount, SAM and delivery data come from each detail. Every row gets a fresh ID.
        /// </summary>
        private List<PlanResult> GetPlanResult(List<ProductionTask> lstTask)
        {
            var lstPlanResult = new List<PlanResult>();
            for (int i = 0; i < lstTask.Count; i++)
            {
                var lstDetail = lstTask[i].ActiveDetails.ToList();
                for (int j = 0; j < lstDetail.Count; j++)
                {
                    PlanResult planResult = new PlanResult();
                    planResult.GenerateId();
                    planResult.ProductionOrderCode = lstDetail[j].ProductOrderCode;
                    planResult.ProcessTechOrderCode = lstDetail[j].ProcessTechOrderCode;
                    planResult.ProcessTechRoute = lstDetail[j].ProcessTechCode;
                    planResult.Priority = lstDetail[j].Priority;
                    planResult.PlanAmount = lstDetail[j].PlanAmount;
                    planResult.Duration = lstTask[i].Duration;
                    planResult.Eff = lstDetail[j].Eff;
                    planResult.SaleNo = lstDetail[j].SaleNo;
                    planResult.SAM = lstDetail[j].SAM;
                    planResult.StartTime = lstTask[i].StartTime;
                    planResult.EndTime = lstTask[i].EndTime;
                    planResult.RawMaterialDate = lstDetail[j].RawMaterialDate;
                    planResult.RequireDelivery = lstDetail[j].RequireDelivery;
                    planResult.ResourceCode = lstTask[i].ResourceCode;
                    planResult.Status = lstTask[i].Status;
                    planResult.TransferBatch = lstDetail[j].TransferBatch;
                    planResult.TransportTime = lstDetail[j].TransportTime;
                    planResult.PlanTaskId = lstDetail[j].TaskPlanID;
                    planResult.PlanTaskDetailId = lstDetail[j].ID;
                    lstPlanResult.Add(planResult);
                }

            }
            return lstPlanResult;
        }

        public virtual void SaveEdition(string Code, string Description)
        {
            var planResults = GetCurrentPlanEdition();
            int leftShiftDay = Settings.LeftShiftDay;
            int rightShiftDay = Settings.RightShiftDay;

            // Both strings are two short dates joined by '-', formatted by the current culture.
            // The frozen span runs from DateNow + LeftShiftDay to DateNow + RightShiftDay, and the
            // trimming span from DateNow + DaysBeforeNow to DateNow + DaysAfterNow.
            string frozenTimeString = DateNow.AddDays(leftShiftDay).ToShortDateString() + "-" + DateNow.AddDays(rightShiftDay).ToShortDateString();
            string trimmingTimeString = DateNow.AddDays(Settings.DaysBeforeNow).ToShortDateString() + "-" + DateNow.AddDays(Settings.DaysAfterNow).ToShortDateString();

            Service.Resolve<PlanEditionController>().SavePlanResult(Code, frozenTimeString, trimmingTimeString, Description, planResults);
        }

        /// <summary>
        /// 获取变化的手工效率
        /// </summary>
        public List<ManualEfficient> GetManualEfficientChanged()
        {
            List<ManualEfficient> lstAllEff = new List<ManualEfficient>();
            // Without an efficiency pool there is nothing to report, so an empty list is returned.
            if (EffPool == null) return lstAllEff;
            foreach (var effObj in EffPool.DicManualEff)
            {
                // Pool keys hold a task ID and a resource ID separated by DataPool.KeyDivision;
                // the second part is parsed as a double.
                var infos = effObj.Key.Split(new[] { DataPool.KeyDivision }, StringSplitOptions.None);
                var taskId = infos[0];
                var resourceId = Convert.ToDouble(infos[1]);
                // If the pair still matches a loaded task, only its changed entries are returned.
                // Otherwise entries added since loading are removed from the pool list, and the
                // rest are marked Removed and returned. The pool itself is changed, so a second
                // call sees entries that are already marked.
                if (DicAllProdTask.Any(p => p.Key == taskId && p.Value.ResourceID == resourceId))
                {
                    lstAllEff.AddRange(effObj.Value.Where(p => p.PersistenceStatus != PersistenceStatus.Unchanged).ToList());
                }
                else
                {
                    var delEff = effObj.Value.Where(p => p.PersistenceStatus == PersistenceStatus.Added).ToList();

                    effObj.Value.RemoveAll(x => delEff.Contains(x));
                    effObj.Value.ForEach(p => p.PersistenceStatus = PersistenceStatus.Removed);
                    lstAllEff.AddRange(effObj.Value.ToList());
                }
            }
            return lstAllEff;
        }

        /// <summary>
        /// Drops every pool entry whose task/resource pair no longer matches a loaded task and
        /// marks all remaining entries Unchanged. Keys are collected first, because a Dictionary
        /// cannot be changed while it is being enumerated.
        /// </summary>
        public void ResetManualEficient()
        {
            if (EffPool == null) return;
            var delEff = new List<string>();
            foreach (var item in EffPool.DicManualEff)
            {
                var infos = item.Key.Split(new[] { DataPool.KeyDivision }, StringSplitOptions.None);
                var taskId = infos[0];
                var resourceId = Convert.ToDouble(infos[1]);

                if (!DicAllProdTask.Any(p => p.Key == taskId && p.Value.ResourceID == resourceId))
                {
                    delEff.Add(item.Key);
                }
                else
                    item.Value.ForEach(p => p.PersistenceStatus = PersistenceStatus.Unchanged);
            }
            delEff.ForEach(p => EffPool.DicManualEff.Remove(p));
        }

        //获取到所有有资源可接单
        public List<ValueAndPriority> GetAvailableFaPriority(double processTechOrderId, double itemId, string itemExtPropName, string techParamCategory, double processTechId, double factoryId,
            List<ValueAndPriority> lstOld, DateTime? toStart = null, bool isThinkAuthority = true)
        {
            // Candidate facilities for one detail, with SamValue taken at toStart. When lstOld is
            // given, only facilities also in it with the same SubResStrategy are kept, so chained
            // calls intersect: {A, B} and then {B, C} leaves {B}. An empty candidate list returns
            // an empty list at once, and a non-null empty lstOld removes everything.
            var lstFa = GetAvailableFaPriority(processTechOrderId, itemId, itemExtPropName, techParamCategory, processTechId, factoryId, toStart, isThinkAuthority).ToList();
            if (lstFa.Count == 0) return new List<ValueAndPriority>();
            lstFa.ForEach(x => x.SamValue = x.GetSamValue(toStart));
            if (lstOld == null) return lstFa;
            lstFa.RemoveAll(x => lstOld.FirstOrDefault(p => p.FacilityID == x.FacilityID && x.SubResStrategy == p.SubResStrategy) == null);
            return lstFa;
        }

        private List<ValueAndPriority> GetAvailableFaPriority(double processTechOrderId, double itemId, string itemExtPropName, string techParamCategory, double processTechId, double factoryId, DateTime? toStart = null, bool isThinkAuthority = true)
        {
            // Only SAM entries above zero are candidates.
            var lstFa = SamPool.GetSAM(processTechOrderId, itemId, itemExtPropName, techParamCategory, processTechId, factoryId, isThinkAuthority).Where(p => p.SamValue > 0).ToList();

            var  canProcessingFaIds= lstFa.Select(p => p.FacilityID).Distinct().ToList();
            var lstSubRes = SubResPool.GetSubResStrategyValue(itemId, processTechId, canProcessingFaIds);
            // When no facility has a sub-resource strategy for this item and process, the SAM
            // entries are returned as they are. Otherwise each is copied with the strategy of the
            // first matching facility, or null, and with TechOrderId set to processTechId.
            if (lstSubRes.Count == 0) return lstFa;
            var lstNewFas = new List<ValueAndPriority>();
            foreach (var samObj in lstFa)
            {
                var subRes = lstSubRes.FirstOrDefault(x => x.FacilityID == samObj.FacilityID);
                lstNewFas.Add(new ValueAndPriority
                {
                    FacilityID = samObj.FacilityID,
                    Priority = samObj.Priority,
                    SamValue = samObj.GetSamValue(toStart),
                    TechOrderId = processTechId,
                    SubResStrategy = subRes == null ? null : subRes.SubResStrategy
                });
            }
            return lstNewFas;
        }

        //获取到所有有资源可接当前任务
        public virtual List<ValueAndPriority> GetCanSetFaPriority(ProductionTask vp, bool isThinkAuthority = true)
        {
            // Reference-for-schedule tasks use the task-level SAM list. Other tasks intersect the
            // candidates of every calculation detail, with the first detail seeding the list; a
            // task with no calculation details returns null.
            List<ValueAndPriority> lstFa = null;
            if (vp.AlgorithmMarking == AlgorithmMarking.ReferenceForSchedule)
                lstFa = SamPool.GetSAM(vp, isThinkAuthority).ToList();
            else
            {
                foreach (var detail in vp.CaculateDetails)
                {
                    lstFa = GetAvailableFaPriority(
                        detail.ProcessTechOrderID, detail.CaculateItemID, detail.ItemExtPropName, detail.TechParamCategory, detail.ProcessTechID, detail.FactoryID,
                        lstFa, vp.StartTime, isThinkAuthority);
                }
            }
            return lstFa;
        }

        /// <summary>
        /// Largest OutAssistDay among the process techs of the task's details that SamPool knows. A
        /// null value counts as 0, and the result is 0 when no detail matches.
        /// </summary>
        public decimal GetOutAssignDay(ProductionTask task)
        {
            decimal result = default(decimal);
            foreach (var taskDetail in task.Details)
            {
                if (SamPool.DicProcessTech.ContainsKey(taskDetail.ProcessTechID))
                {
                    var outAssignDay = SamPool.DicProcessTech[taskDetail.ProcessTechID].OutAssistDay.GetValueOrDefault();
                    if (result < outAssignDay)
                        result = outAssignDay;
                }
            }
            return result;
        }

        public string GetProcessTechType(ProductionTask task)
        {
            return GetProcessTechType(task.ProcessTechTypeId);
        }

        public string GetProcessTechType(double processTechTypeId)
        {
            // Indexer lookup, so an ID missing from DicProcessTechType throws
            // KeyNotFoundException.
            return DicProcessTechType[processTechTypeId].Name;
        }

        /// <summary>
        /// Combination tasks use the SAM found for their first calculation detail on their own
        /// resource, evaluated at StartTime, or 0 when none is found. Other tasks use the largest
        /// detail SAM, and an empty detail list makes Max throw.
        /// </summary>
        public double GetProductionTaskSam(ProductionTask task)
        {
            if (task.IsCombination)
            {
                var sam = SamPool.GetSAM(task, task.CaculateDetails.First(), task.ResourceID, true);
                if (sam != null)
                    return sam.GetSamValue(task.StartTime);
                else
                    return 0;
            }
            else
                return task.CaculateDetails.Max(p => p.SAM);
        }

        #region 效率优化需要data

        /// <summary>
        /// 根据选择的设备、开始时间等条件，加载计划任务
        /// </summary>
        /// <param name="resIds">所选择的设置ids</param>
        /// <param name="toStart">开始时间</param>
        /// <param name="excludeTaskIds">不需要的taskids</param>
        /// <returns></returns>
        public List<ProductionTask> GetGrantOptimizationTasks(List<double> resIds, DateTime toStart,HashSet<string> excludeTaskIds)
        {
            var aTaskPlans = new List<ProductionTask>();

            HashSet<double> opResIds = new HashSet<double>(resIds);
            // Only unlocked tasks with status Finish and zero progress on the chosen resources
            // seed the search; if there are none, the result is empty.
            var excutePlanList = ProdTaskPool.DicAllProdTask.Values.Where(p => !p.IsLocked && p.Status == TaskPlanStatus.Finish && p.FinishedPercent == 0 && opResIds.Contains(p.ResourceID)).ToList();

            if (excutePlanList.IsNotEmpty())
            {
                //取到所选择的执行的所有任务
                var optPlanList = ProdTaskPool.GetAboutAllTaskPlan(excutePlanList);

              
                // Of the related tasks, only those that start before toStart and run on a chosen
                // resource are kept.
                aTaskPlans.AddRange(optPlanList.Where(p => p.StartTime < toStart && opResIds.Contains(p.ResourceID)));
            }

            aTaskPlans = aTaskPlans.Distinct().ToList();


            List<string> forbidTaskIdList = new List<string>();

            // Tasks with status Finish and some progress, or locked tasks, are removed together
            // with their upstream tasks that start before toStart. HashSets keep the later
            // membership checks fast.
            var optimizeableModeTasks = aTaskPlans.Where(p => (p.Status == TaskPlanStatus.Finish && p.FinishedPercent > 0) || p.IsLocked).ToList();
            if (optimizeableModeTasks.Any())
            {
                foreach (var task in optimizeableModeTasks)
                {
                    //获取当前任务 上游所有的任务
                    var needAllPrevTask = ProdTaskPool.GetAllPrepositionTasks(task);

                    //筛选 即将优化的任务的 所有上游工序任务<开始时间
                    forbidTaskIdList.AddRange(needAllPrevTask.Where(p => p.StartTime < toStart).Select(p => p.ID));

                    //将当前任务 加入禁止列表 当作上游任务进行处理
                    forbidTaskIdList.Add(task.ID);
                }
            }
            HashSet<string> clearFrobidTaskIds = new HashSet<string>(forbidTaskIdList.Distinct());

            //需要优化的所有的任务
            aTaskPlans.RemoveAll(p => clearFrobidTaskIds.Contains(p.ID));

            //去除所选择的不需要的任务
            aTaskPlans.RemoveAll(p => excludeTaskIds.Contains(p.ID));

            return aTaskPlans;
        }



        #endregion  效率效率优化需要
        #endregion

        /// <summary>
        /// Runs ClearMemoryData when the object is finalized.
        /// </summary>
        ~Simulation()
        {
            ClearMemoryData();
        }
        /// <summary>
        /// Clears and nulls every lookup, pool, controller, config and callback, and detaches both
        /// event handlers; each pool gets its own ClearMemoryData first. Any exception ends the
        /// sequence silently in the empty catch, leaving later fields as they were. After this
        /// call, the loaders must run again before anything else is used.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            try
            {
                if (DicAllFacility != null) DicAllFacility.Clear();
                if (DicCustomer != null) DicCustomer.Clear();
                if (DicScheduleItemInfo != null) DicScheduleItemInfo.Clear();
                if (DicProcessTechRoute != null) DicProcessTechRoute.Clear();
                if (KpiParamSettingInfos != null) KpiParamSettingInfos.Clear();
                if (DicProcessTechType != null) DicProcessTechType.Clear();
                if (PlanTaskCauses != null) PlanTaskCauses.Clear();

                DicAllFacility = null;
                DicCustomer = null;
                DicScheduleItemInfo = null;
                DicProcessTechRoute = null;
                KpiParamSettingInfos = null;
                DicProcessTechType = null;
                PlanTaskCauses = null;

                if (Settings != null) Settings.ClearMemoryData();
                Settings = null;
                if (CalPool != null) CalPool.ClearMemoryData();
                CalPool = null;
                if (SamPool != null) SamPool.ClearMemoryData();
                SamPool = null;
                if (EffPool != null) EffPool.ClearMemoryData();
                EffPool = null;
                if (SetTimePool != null) SetTimePool.ClearMemoryData();
                SetTimePool = null;
                if (SubResPool != null) SubResPool.ClearMemoryData();
                SubResPool = null;
                if (OrderBomSimilarPool != null) OrderBomSimilarPool.ClearMemoryData();
                OrderBomSimilarPool = null;
                if (TargetProjectPool != null) TargetProjectPool.ClearMemoryData();
                TargetProjectPool = null;
                if (ContinuousProducePool != null) ContinuousProducePool.ClearMemoryData();
                ContinuousProducePool = null;
                if (TaskBomPool != null) TaskBomPool.ClearMemoryData();
                TaskBomPool = null;
                if (ProdTaskPool != null) ProdTaskPool.ClearMemoryData();
                ProdTaskPool = null;
                if (ManualSolutionManager != null) ManualSolutionManager.ClearMemoryData();
                ManualSolutionManager = null;
                ProdTaskController = null;
                FacilityController = null;
                SubResBarController = null;
                PlanValidateController = null;
                SchedulingValue = null;
                RefreshJobStep = null;

                OnSaveChangedComplete = null;
                OnSetToFacilityComplate = null;
            }
            catch { }
        }

        

        /// <summary>
        /// Loads all facilities without permission or workshop filtering, then the calendar, BOM
        /// similarity, set-up time, SAM and efficiency pools, process tech types and customers. The
        /// tasks come last, taken from the orders of the given task IDs.
        /// </summary>
        public void SimpleLoadSimulation(DateTime startTime, DateTime endTime, List<double> workShopIdList, List<string> taskids)
        {
            SetTimeRange(startTime, endTime);

            LoadingFacility(false);

            SchedulingValue = Service.Resolve<PlanTaskController>().GetSchedulingConfig();
            CalPool = new CalendarPool(DateStart, DateEnd);
            CalPool.Load();
            var isReferenceTransferType = SchedulingValue.TransferType == TransferType.ReferenceTransfer;
            OrderBomSimilarPool = new OrderBomSimilarPool(DateStart, DateEnd, isReferenceTransferType);
            OrderBomSimilarPool.Load(null);
            SetTimePool = new SetTimePool(DateStart, DateEnd, this);
            SetTimePool.Load();
            SamPool = new SamPool(DateStart, DateEnd, this);
            SamPool.Load();
            EffPool = new EfficiencyPool(DateStart, DateEnd, this);
            EffPool.Load();
            var techTypeList = Service.Resolve<ProcessTechTypeController>().GetProcessTechType();
            DicProcessTechType = techTypeList.ToDictionary(p => p.Id);
            var custList = Service.Resolve<ProductOrderController>().GetAllCustomer();
            DicCustomer = custList.ToDictionary(p => p.Id);

            LoadingTaskPlan(taskids);         
        }


        public void LoadingTaskPlan(List<string> taskids)
        {
            // Expands the given task IDs to their top-level orders and then to every plan task of
            // those orders, so tasks outside the ID list but in the same orders are loaded too.
            var lstOrdper = Service.Resolve<PlanTaskController>().GetTopOrderIdsByPlanTaskIds(taskids);
            var orderids = lstOrdper.Select(x => x.TopOrderId).ToList();
            //获取订单任务
            var orderTaskPlan = Service.Resolve<PlanTaskController>().GetPlanTasksByTopOrderIds(orderids);
            var orderTaskId = orderTaskPlan.Select(x => x.Id).ToList();
            List<ProductionTask> lstATaskPlan = Service.Resolve<SimulationController>().GetTaskPlan(orderTaskId);

            if (lstATaskPlan.Any(p => p.AlgorithmMarking == AlgorithmMarking.ReferenceForSchedule && p.IsSameMode && p.EndTime > DateStart && !p.ActiveDetails.Any(q => q.IsMainItem)))
            {
                throw new ValidationException("not found main item Detail!");
            }

            ProdTaskPool = new ProductionTaskPool();
            ProdTaskPool.DicAllFacility = DicAllFacility;
            // Unlike the workshop overload, this path does not set task visibility, refresh
            // sub-resource data or reset PlanTaskCauses.
            ProdTaskPool.LoadProductionTask(lstATaskPlan, true);
            var datetimeFrozenShow = DateFrozenArea < DateStart ? DateStart : DateFrozenArea;
            foreach (var t in lstATaskPlan)
            {
                if (t.Status <= TaskPlanStatus.SAM && t.StartTime < datetimeFrozenShow)
                    t.IsLocked = true;

                // A task counts as authorized only when its resource is loaded and active.
                t.IsAuthorized = DicAllFacility.ContainsKey(t.ResourceID) && DicAllFacility[t.ResourceID].IsActivity;
            }
            ProdTaskPool.UpdateTaskRelation();
            //生成甘特图所需的与前道/后道工序任务的关系对象
            ProdTaskPool.GenerateTaskGraphRelation();

            foreach (var fa in DicAllFacility.Values.Where(p => p.IsActivity).ToList())
            {
                lstATaskPlan.Where(p => p.ResourceID == fa.ID).ForEach(p => p.IsAuthorized = true);
            }

            var dicATaskPlans = lstATaskPlan.GroupBy(p => p.ResourceID).ToDictionary(p => p.Key, p => p.ToList());
            CalTasksProductionTime(dicATaskPlans);

            //重建资源的生产任务列表
            ProdTaskPool.RefreshResProdTask();


            LoadingTaskBomDetail();
        }

        //reduce引入局部数据
        public void LoadReduce(DateTime startTime, DateTime endTime, List<double> faIds)
        {
            // SetTimeRange and then LoadSettings with the same bounds: the window is exactly
            // startTime to endTime, while the frozen and trimming dates still come from the
            // settings.
            SetTimeRange(startTime, endTime);
            LoadSettings(startTime, endTime);

            // Facilities are fetched by ID, with no permission check and no parent/child linking;
            // the calendar and BOM similarity pools are limited to the same IDs.
            var allFacility = Service.Resolve<WipResourceExController>().GetFacilityByIds(faIds);
            allFacility = allFacility.OrderBy(x => x.ProcessTechTypeId).ThenBy(x => x.WorkShopName).ToList();
            DicAllFacility = allFacility.ToDictionary(x => x.ID);

            SchedulingValue = Service.Resolve<PlanTaskController>().GetSchedulingConfig();

            CalPool = new CalendarPool(DateStart, DateEnd);
            CalPool.SimpleLoad(faIds);
            EffPool = new EfficiencyPool(DateStart, DateEnd, this);
            EffPool.Load();
            SamPool = new SamPool(DateStart, DateEnd, this);
            SamPool.Load();
            var isReferenceTransferType = SchedulingValue.TransferType == TransferType.ReferenceTransfer;
            OrderBomSimilarPool = new OrderBomSimilarPool(DateStart, DateEnd, isReferenceTransferType);
            OrderBomSimilarPool.Load(faIds);

            SubResPool = new SubResurecePool(DateStart, DateEnd, this);
            SubResPool.Load();

            ProdTaskPool = new ProductionTaskPool();
            ProdTaskPool.DicAllFacility = DicAllFacility;
            // Tasks go straight into the pool. Only lock, authorization and edit flags are set
            // afterwards: no main-item check, relation building, production-time recalculation or
            // task-list rebuild is done here.
            var lstATaskPlan = Service.Resolve<SimulationController>().GetTaskPlan(DateStart, DateEnd, faIds);
            ProdTaskPool.LoadProductionTask(lstATaskPlan, true);
            var datetimeFrozenShow = DateFrozenArea < DateStart ? DateStart : DateFrozenArea;
            foreach (var t in lstATaskPlan)
            {
                if (t.Status <= TaskPlanStatus.SAM && t.StartTime < datetimeFrozenShow)
                    t.IsLocked = true;

                t.IsAuthorized = DicAllFacility.ContainsKey(t.ResourceID) && DicAllFacility[t.ResourceID].IsActivity;

                //假如下达数量不是0，则不允许编辑
                if (t.Details.Any(x => x.FinishedAmount > 0))
                {
                    t.IsAllowReleaseEdit = false;
                }
            }

            foreach (var fa in DicAllFacility.Values.Where(p => p.IsActivity).ToList())
            {
                lstATaskPlan.Where(p => p.ResourceID == fa.ID).ForEach(p => p.IsAuthorized = true);
            }
        }

        public void SimpleLoadSimulation(List<double> workShopIdList)
        {
            // LoadSettings takes the window and the frozen area from the settings. SetTimeRange
            // then only re-reads the host date with the same bounds before facilities for the
            // given workshops, config, calendar, BOM similarity and tasks are loaded.
            LoadSettings();
            SetTimeRange(DateStart, DateEnd);
            LoadingFacility(false, workShopIdList);
            SchedulingValue = Service.Resolve<PlanTaskController>().GetSchedulingConfig();
            CalPool = new CalendarPool(DateStart, DateEnd);
            CalPool.Load();
            var isReferenceTransferType = SchedulingValue.TransferType == TransferType.ReferenceTransfer;
            OrderBomSimilarPool= new OrderBomSimilarPool(DateStart, DateEnd, isReferenceTransferType);
            OrderBomSimilarPool.Load(null);
            LoadingTaskPlan(workShopIdList);
        }
    }
}
