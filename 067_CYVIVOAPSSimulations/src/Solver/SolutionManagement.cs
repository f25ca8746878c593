/*
 * Coordinates a scheduling run in which each rule parameter yields one Solution, and all of them
 * share one job pool. The constructor keeps only active facilities. InitData must run before
 * ToRun: it clamps the start time, reads the host time, builds the shared job pool and initializes
 * the rule interface handlers with this instance. ToRun then creates, solves, checks and stores
 * one Solution per qualifying rule. ContinueExecute, GetStepBreakHandle and GetJobStepManager read
 * only stored solutions, so they return nothing useful before ToRun, and ClearMemoryData, also
 * reached from the finalizer, drops every held reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Simulations.Solver.RuleAlgorithm;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using CYVIVO.Core;
using System.Diagnostics;


namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// 解决方案(和综合解决方案的关系是，每个规则对应一个解决方案,并选择最优的规则的产生方案)
    /// </summary>
    public class SolutionManagement
    {
        /// <summary>
        /// 生产任务
        /// </summary>
        public List<ProductionTask> LstTasks { get; protected set; }

        /// <summary>
        /// 所有产生资源
        /// </summary>
        public List<Facility> LstFas { get; protected set; }
        /// <summary>
        /// 限制产生资源，将此集合产生集合所替代
        /// </summary>
        private List<Facility> LimitFas { get; set; }
        /// <summary>
        /// 已经计算过的工序产生排班
        /// 用于缓存。避免并行排各规则，重复计算相同工序)
        /// </summary>
        public JobPool OptimizationJobPool { get; protected set; }

        /// <summary>
        /// Set in InitData from the host controller's clock, then passed to each Solution and used
        /// by GetStartDate.
        /// </summary>
        public DateTime ServerNow { get; set; }
        /// <summary>
        /// 可开工时间
        /// </summary>
        public DateTime CanStart { get; protected set; }
        /// <summary>
        /// 生产模拟
        /// </summary>
        public Simulation Sim { get; protected set; }
        /// <summary>
        /// 是否拣货扣料规则
        /// </summary>
        public bool IsOpGrantPlan
        {
            get
            {
                // Before InitData RuleParameterList is null, so this is false; afterwards it is
                // true when at least one rule has IsOptimizationGrantPlan set.
                if (RuleParameterList != null)
                    return RuleParameterList.Any(p => p.IsOptimizationGrantPlan);
                else
                    return false;
            }
        }

        /// <summary>
        /// 规则接口处理管理
        /// </summary>
        public InterfaceScheduleManager InterfaceManager { get; protected set; }
        /// <summary>
        /// 规则集合
        /// </summary>
        public List<RuleParameter> RuleParameterList { get; protected set; }
        /// <summary>
        /// 拣货扣料所有可用的产生资源ID
        /// </summary>
        public List<double> OptimizationFaList { get; protected set; }
        /// <summary>
        /// 解决方案缓存
        /// </summary>
        public List<Solution> LstSolution { get; set; }
        /// <summary>
        /// 进度信息回传
        /// </summary>
        public event SolveProgressHandle OnSolveProgress;
        /// <summary>
        /// fas must not be null, because Where is called on it; lstTask is kept as the caller's own
        /// list.
        /// </summary>
        public SolutionManagement(Simulation sim, List<Facility> fas, List<ProductionTask> lstTask)
        {
            this.Sim = sim;
            //去掉客观不存在的主机厂机
            LstFas = fas.Where(x => x.IsActivity).ToList();
            // ToList gives LimitFas its own list of the same facility objects, so clearing one
            // list leaves the other intact.
            LimitFas = LstFas.ToList();
            LstTasks = lstTask;
            InterfaceManager = new InterfaceScheduleManager();
        }
        /// <summary>
        /// 初始化关盘数据
        /// </summary>
        /// <param name="canStart"></param>
        /// <param name="rps"></param>
        public virtual void InitData(DateTime canStart, List<RuleParameter> rps)
        {
            //生成待优化队列信息
            if (canStart < Sim.DateFrozenArea)
                canStart = Sim.DateFrozenArea;
            // The requested start is raised to the frozen-area date, so a request for day 1 with a
            // frozen area up to day 3 becomes day 3.
            this.CanStart = canStart;
            // AppRuntime.Service is cast to IServiceResolver, and that cast throws if the service
            // does not implement it.
            ServerNow = ((Services.IServiceResolver)AppRuntime.Service).Resolve<DataPortal.HostController>().GetHostTime();
            // This must precede CreateJobPool below, because IsOpGrantPlan reads
            // RuleParameterList.
            this.RuleParameterList = rps;
            GenerateJobPoolHandle gjph = new GenerateJobPoolHandle(Sim, LstFas, LstTasks, CanStart);
            // This copies the handlers subscribed at this moment; handlers added to
            // OnSolveProgress later do not receive job-pool progress.
            gjph.OnSolveProgress += OnSolveProgress;
            // The out list holds the facility IDs that the grant-plan mode may use.
            this.OptimizationJobPool = gjph.CreateJobPool(IsOpGrantPlan, out var faList);
            this.OptimizationFaList = faList;

            InterfaceManager.RegisterRuleParameters(rps);
            foreach (var ri in InterfaceManager.ResourceLoadingHandleList)
            {
                // Each handler receives this instance after the pool, times and rules are set, so
                // it can read them during its own initialization.
                ri.InitData(this);
            }

        }
        /// <summary>
        /// 执行计算
        /// </summary>
        /// <param name="stepBreakHandle"></param>
        public virtual void ToRun(ProductOrderFilterController poFilterCtrl, StepBreakHandle stepBreakHandle = null)
        {
            // Each call replaces the previous list without calling ClearMemoryData on the old
            // solutions.
            this.LstSolution = new List<Solution>();
            OnSolveProgress?.Invoke(4, "");
            var ruleNo = 1;
            // With a single rule no parallel mode is requested, and the flag goes to every
            // Solution's InitData.
            var IsParallelism = RuleParameterList.Count > 1;
            //每个规则对应一个解决方案
            foreach (var rp in RuleParameterList)
            {
                // The message reports rule position, e.g. "2/3" for the second of three rules.
                OnSolveProgress?.Invoke(4, ruleNo.ToString() + "/" + RuleParameterList.Count.ToString());
                Solution solution = null;
                // A rule whose SolutionType is not exactly Solution leaves solution null, and is
                // then skipped by the debug check and not added to the list.
                if (rp.SolutionType == typeof(Solution))
                {
                    // Every Solution gets the same OptimizationJobPool, so jobs computed for one
                    // rule are reused by the next.
                    solution = new Solution(Sim, OptimizationJobPool, stepBreakHandle);
                    solution.PoFilterCtrl = poFilterCtrl;
                    solution.CanStrat = CanStart;
                    solution.ServerNow = ServerNow;
                    solution.InitData(InterfaceManager, rp, IsParallelism);
                    // The limited facility list is assigned after InitData and just before Solve.
                    solution.LstFas = LimitFas;
                    solution.Solve();
                }
                if (solution != null)
                {
                    // This check only writes Debug output and does not change the solution.
                    Debug_ProductionTask(solution);

                    LstSolution.Add(solution);
                }
                ruleNo = ruleNo + 1;
            }
            OnSolveProgress?.Invoke(5, "");
        }

        /// <summary>
        /// 继续EP循环
        /// </summary>
        public virtual void ContinueExecute()
        {
            if (LstSolution.IsNullOrEmpty())
            {
                return;
            }
            // The first entry of runtime type Solution is continued; any others are left
            // untouched.
            var sln = LstSolution.OfType<Solution>().FirstOrDefault();
            if (sln == null)
            {
                return;
            }
            sln.ContinueSolve();
        }
        /// <summary>
        /// 获取步骤中断对象
        /// </summary>
        /// <returns></returns>
        public StepBreakHandle GetStepBreakHandle()
        {
            if (LstSolution.IsNullOrEmpty()) return null;
            // Only the first stored solution is consulted; the null-conditional covers a solution
            // without a JobStepManager.
            return LstSolution.First().JobStepManager?.StepBreakHandle;
        }
        /// <summary>
        /// 获取工序步骤管理对象
        /// </summary>
        /// <returns></returns>
        public JobStepManager GetJobStepManager()
        {
            if (LstSolution.IsNullOrEmpty()) return null;
            return LstSolution.First().JobStepManager;
        }
        /// <summary>
        /// 获取开式时间：扣料＆SCP计划下达,考虑冻结区之前不产生计划
        /// </summary>
        /// <returns></returns>
        public DateTime GetStartDate()
        {
            var start = CanStart;
            // Example: CanStart on day 3, ServerNow on day 1 at 10:00 and a grant-plan rule give
            // day 1 at 00:00, so planning starts before the frozen area.
            if (IsOpGrantPlan && ServerNow.Date < CanStart) //扣料情况下，冻结区之前不产生计划打开
            {
                start = ServerNow.Date;
            }
            return start;
        }


        #region 调试查看代码
        /// <summary>
        /// 排查有问题的解决方案
        /// </summary>
        /// <param name="solution"></param>
        private void Debug_ProductionTask(Solution solution)
        {
            List<string> lstFaNames = new List<string>();
            int conflictCount = 0;
            int checkedCount = 0;
            // Only visible facilities that run one job at a time are checked, since parallel
            // facilities may legitimately overlap.
            foreach (var fa in Sim.DicAllFacility.Values.Where(p => p.Visible && !p.IsAllowParallelism)) //单排产能
            {
                var lstJob = solution.JobResultPool.LstJobSolution.Where(p => p.ToResID == fa.ID).OrderBy(p => p.ToStartTime).ToList();
                //检查是否有重复数据
                var duplicate = lstJob.GroupBy(p=>p.ID).Count(p => p.Count() > 1);
                if (duplicate > 0)
                    Debug.WriteLine("出现重复解决方案,重复个数:" + duplicate);
                //检查任务是否冲突
                foreach (var js in lstJob)
                {
                    // Both ends move inward by 2 seconds, so overlaps of up to 2 seconds are
                    // ignored: for a job from 08:00 to 10:00, a job starting at 09:59:59 passes
                    // and one starting at 09:59:57 is flagged.
                    DateTime st = js.ToStartTime.AddSeconds(2), et = js.ToEndTime.AddSeconds(-2);
                    checkedCount++;
                    // The overlap test is symmetric, so every conflicting pair is logged twice,
                    // once from each side, and conflictCount counts both.
                    if (lstJob.Any(p => p.ID != js.ID && p.ToStartTime < et && p.ToEndTime > st))
                    {
                        // Because lstJob is sorted by start time, the earliest overlapping job is
                        // the one reported.
                        var overlappingJs = lstJob.First(p => p.ID != js.ID && p.ToStartTime < et && p.ToEndTime > st);
                        // A name is added once per conflict, and the summary below removes the
                        // repeats.
                        lstFaNames.Add(fa.FacilityName);
                        conflictCount++;
                        string strLog = "JobSolution ID:" + js.ID + "RES:" + js.ToResID.ToString() + fa.FacilityName + ",startime:" +
                            DateTimeFormat.ToLongFormat2(js.ToStartTime) + ",endtime:" +
                            DateTimeFormat.ToLongFormat2(js.ToEndTime) + "出现重叠计划" +
                             ",重叠计划：" + overlappingJs.ID + ",startime:" + DateTimeFormat.ToLongFormat2(overlappingJs.ToStartTime)
                             + ",endtime:" + DateTimeFormat.ToLongFormat2(overlappingJs.ToEndTime);
                        Debug.WriteLine(strLog);
                    }
                }
            }
            Debug.WriteLine("检查个数共：" + solution.JobResultPool.LstJobSolution.Count + ",错误个数：" + conflictCount + ",错误生产资源：" + string.Join("|", lstFaNames.Distinct()) + ",已检查个数：" + checkedCount);
        }

        /// <summary>
        /// 获取出错的任务
        /// </summary>
        /// <returns></returns>
        public virtual List<Job> GetErrorJobs()
        {
            // A job counts as an error when it is not set up and has no scheduling lines; this
            // throws if the pool was never built or was already cleared.
            return OptimizationJobPool.DicJob.Values.Where(x => x.IsSetUp == false && x.SchedulingLines.Count == 0).ToList();
        }

        ~SolutionManagement()
        {
            // The finalizer runs the same cleanup, so ClearMemoryData may run a second time on
            // already-null fields.
            ClearMemoryData();
        }
        public virtual void ClearMemoryData()
        {
            // Any exception is swallowed, which also skips every cleanup step after the failing
            // one.
            try
            {
                if (LstFas != null)
                {
                    LstFas.Clear();
                    LstFas = null;
                }
                if (LimitFas != null)
                {
                    LimitFas.Clear();
                    LimitFas = null;
                }
                if (OptimizationFaList != null)
                {
                    OptimizationFaList.Clear();
                    OptimizationFaList = null;
                }

                if (LstSolution != null)
                {
                    // Each solution clears its own data before the list is emptied.
                    LstSolution.ForEach(p => p.ClearMemoryData());

                    LstSolution.Clear();
                    LstSolution = null;
                }

                if (OptimizationJobPool != null)
                {
                    // The shared pool is cleared only after every solution that used it.
                    OptimizationJobPool.ClearMemoryData();
                    OptimizationJobPool = null;
                }


                if (InterfaceManager != null)
                {
                    InterfaceManager.ClearMemoryData();
                    InterfaceManager = null;
                }

                OnSolveProgress = null;

                Sim = null;
                // The task list is only dereferenced, not cleared, because it belongs to the
                // caller.
                LstTasks = null;
                RuleParameterList = null;
            }
            catch { }
        }       

        #endregion

       
        /// <summary>
        /// ToRun reports value 4 at the start and for each rule, and 5 when all rules are done.
        /// </summary>
        public delegate void SolveProgressHandle(int progressValue,string msg);
    }

   
}
