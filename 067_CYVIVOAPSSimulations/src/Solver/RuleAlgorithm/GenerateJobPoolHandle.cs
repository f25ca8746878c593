/*
 * Builds the job pool that the solver works on, along with the facility IDs that the optimized
 * jobs touch. CreateJobPool stores the grant-plan flag and runs InitOptimizationJob, which fills
 * the pool in stages: grant-plan jobs first when enabled, then one job per task in LstTasks, then
 * related tasks from each task graph, then other live tasks on the touched facilities. The pool
 * and OptimizationFaList are state shared by all stages. Each stage skips task IDs already pooled,
 * so an earlier stage decides how a task enters. Related and resource-stage jobs are marked
 * IsSetUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.SchemeProjects;
using CYVIVO.Items;

namespace CYVIVO.APS.Simulations.Solver.RuleAlgorithm
{
    public class GenerateJobPoolHandle
    {
        /// <summary>
        /// Cut-off time: InitOptimizationResJob ignores tasks whose EndTime is earlier than this.
        /// </summary>
        protected DateTime CanStart;

        protected List<ProductionTask> LstTasks { get; set; }

        protected List<Facility> LstFas { get; set; }

        protected Simulation Sim { get; set; }

        protected JobPool OptimizationJobPool { get; set; }
        /// <summary>
        /// Facility IDs of the scheduling lines used by pooled jobs. It can hold duplicates until
        /// InitOptimizationJob removes them after adding parent and child facilities.
        /// </summary>
        protected List<double> OptimizationFaList { get; set; }

        protected bool IsOpGrantPlan { get; set; }


        /// <summary>
        /// Raised with a stage code and a "current/total" text: 1 for the main loop, 2 for related
        /// tasks, 3 once facilities are expanded.
        /// </summary>
        public event SolutionManagement.SolveProgressHandle OnSolveProgress;


        public GenerateJobPoolHandle(Simulation sim, List<Facility> lstFas, List<ProductionTask> lstTasks, DateTime canStart)
        {
            this.Sim = sim;
            this.LstTasks = lstTasks;
            this.LstFas = lstFas;
            this.CanStart = canStart;
            this.OptimizationJobPool = new JobPool();
            this.OptimizationFaList = new List<double>();
        }


        /// <summary>
        /// opFas receives a copy of the facility list, but the returned pool is the same instance
        /// this handle keeps filling.
        /// </summary>
        public JobPool CreateJobPool(bool isOpGrantPlan, out List<double> opFas)
        {
            this.IsOpGrantPlan = isOpGrantPlan;

            this.InitOptimizationJob();

            opFas = this.OptimizationFaList.ToList();

            return this.OptimizationJobPool;
        }


        protected virtual void InitOptimizationJob()
        {
            OnSolveProgress?.Invoke(1, "");

            int curIndex = 1;
            int count = this.LstTasks.Count;

            // Snapshot of every task whose OperateType is not the delete value, taken before any
            // job is built. Both later stages receive it.
            List<ProductionTask> allTasks = this.Sim.DicAllProdTask.Values.Where(x => !x.OperateType.Equals(DBOperateType.删除)).ToList();

            List<ProductionTask> noneRes = new List<ProductionTask>();

            int tip = this.GetTipStep();

            // Grant-plan jobs are added first, so the main loop below skips those task IDs.
            if (this.IsOpGrantPlan)
            {
                this.InitGrantPlan();
            }

            foreach (ProductionTask task in this.LstTasks)
            {
                if (OptimizationJobPool.Contains(task.ID))
                {
                    continue;
                }

                Job job = new Job();
                job.SetProperty(this.Sim, task);
                job.InitResData(this.Sim, this.LstFas, task);
                job.InitSubResStrategy(this.Sim, task);

                // Only jobs not already set up contribute their lines at this point.
                if (!job.IsSetUp) job.SchedulingLines.ForEach(x => OptimizationFaList.Add(x));

                // Tasks with no line are collected so that one exception can report all of them
                // after the loop.
                if (job.SchedulingLines.Count == 0) noneRes.Add(task);

                OptimizationJobPool.AddJob(job);

                // The lock check comes after the lines are recorded, so a locked task's facilities
                // still enter OptimizationFaList even though its job is marked set up.
                if (Sim.ProdTaskPool.IsOptimizationLocked(task))
                    job.IsSetUp = true;

                // Example: with 6,000 tasks, tip is 300, so progress fires at 300, 600, … and then
                // for every index above 5,900.
                if ((tip == 1 || curIndex % tip == 0) || (LstTasks.Count - curIndex < 100))
                    OnSolveProgress?.Invoke(1, curIndex + "/" + count);

                curIndex++;
            }

            if (noneRes.Any())
            {
                throw new NoneResToSetException(noneRes, "该任务计划没有可用的生产资源,可能原因有：\r\n 1.没有设置的工艺定额 \r\n 2.您没有相应的生产资源管理权限！");
            }

            this.InitOptimizationRelJob(allTasks);//初始化关联任务

            // Sub-facilities are those with ParentId > 0. The first map goes from parent to child
            // IDs, the second from child to parent.
            List<Facility> subFas = this.Sim.DicAllFacility.Values.Where(p => p.ParentId > 0).ToList();
            Dictionary<double, List<double>> dicOrbitResId = subFas.GroupBy(p => p.ParentId).ToDictionary(p => p.Key, p => p.Select(q => q.ID).ToList());
            Dictionary<double, double> dicParentResId = subFas.ToDictionary(p => p.ID, p => p.ParentId);

            //轨道会影响父资源 子资源影响父资源
            List<double> addFas = this.OptimizationFaList.Where(p => dicOrbitResId.ContainsKey(p)).SelectMany(p => dicOrbitResId[p]).ToList();
            // Expansion goes one level each way. [P] becomes [P, C1, C2, P, P], which is then
            // de-duplicated. [C1] gains only P, not its sibling C2, because children are added
            // before parents.
            this.OptimizationFaList.AddRange(addFas);

            addFas = this.OptimizationFaList.Where(p => dicParentResId.ContainsKey(p)).Select(p => dicParentResId[p]).ToList();
            this.OptimizationFaList.AddRange(addFas);

            OptimizationFaList = OptimizationFaList.Distinct().ToList();

            // Called once every main and related job is pooled. Resource-stage jobs are added
            // later, so they are not present here.
            this.OptimizationJobPool.UpdateJobRelation();

            OnSolveProgress?.Invoke(3, "");

            // Uses the expanded, de-duplicated facility list.
            this.InitOptimizationResJob(allTasks);//初始化关联的资源任务
        }


        /// <summary>
        /// Adds jobs for unlocked LstTasks entries that are in Doing status and 0% finished. Each
        /// job is limited to the task's current facility.
        /// </summary>
        protected virtual void InitGrantPlan()
        {
            List<ProductionTask> noneRes = new List<ProductionTask>();
            var grantTasks = LstTasks.Where(p => !p.IsLocked && p.Status == TaskPlanStatus.Doing && p.FinishedPercent == 0).ToList();
            foreach (var task in grantTasks)
            {
                if (OptimizationJobPool.Contains(task.ID))
                {
                    continue;
                }
                Job job = new Job();
                job.SetProperty(this.Sim, task);
                job.IsSetUp = false;

                job.InitResData(Sim, new List<Facility>() { Sim.DicAllFacility[task.ResourceID] }, task);
                job.InitSubResStrategy(Sim, task);

                if (!job.IsSetUp) job.SchedulingLines.ForEach(x => OptimizationFaList.Add(x));
                if (job.SchedulingLines.Count == 0) noneRes.Add(task);
                OptimizationJobPool.AddJob(job);
            }
            if (noneRes.Count > 0)
            {
                throw new NoneResToSetException(noneRes, "该任务计划没有可用的生产资源,可能原因有：\r\n 1.没有设置的工艺定额 \r\n 2.您没有相应的生产资源管理权限！");
            }
        }


        /// <summary>
        /// Visits each task graph once, keyed by graph ID. It adds a set-up job for every related
        /// task not yet pooled. Each related task's facility is appended to LstFas, the list the
        /// constructor received, so the caller's list grows too.
        /// </summary>
        protected virtual void InitOptimizationRelJob(List<ProductionTask> allTasks)
        {
            int curIndex = 1;
            int count = this.LstTasks.Count;
            int tip = this.GetTipStep();
            HashSet<string> calLstTask = new HashSet<string>();

            List<ProductionTask> noneRes = new List<ProductionTask>();

            foreach (ProductionTask task in this.LstTasks)
            {
                string graphId = this.Sim.ProdTaskPool.TaskGraphRelation.GetGraphIdByTaskId(task.ID);

                if (calLstTask.Contains(graphId))
                {
                    continue;
                }

                calLstTask.Add(graphId);

                List<ProductionTask> aboutTaskPlans = this.Sim.ProdTaskPool.GetAboutAllTaskPlan(task);
                aboutTaskPlans.Remove(task);

                foreach (ProductionTask aboutTask in aboutTaskPlans)
                {
                    if (OptimizationJobPool.Contains(aboutTask.ID))
                    {
                        continue;
                    }

                    Job calJob = new Job();
                    calJob.SetProperty(this.Sim, aboutTask);

                    if (this.Sim.DicAllFacility.ContainsKey(aboutTask.ResourceID) && !LstFas.Contains(this.Sim.DicAllFacility[aboutTask.ResourceID]))
                        LstFas.Add(this.Sim.DicAllFacility[aboutTask.ResourceID]);

                    calJob.InitResData(this.Sim, this.LstFas, aboutTask);

                    OptimizationJobPool.AddJob(calJob);
                    calJob.IsSetUp = true;

                    // Unlike the main loop, these lines are always added, even though the job is
                    // set up.
                    calJob.SchedulingLines.ForEach(x => OptimizationFaList.Add(x));
                    if (calJob.SchedulingLines.Count == 0) noneRes.Add(aboutTask);
                }

                // curIndex advances only for tasks whose graph is new, so the final text can stay
                // below count.
                if ((tip == 1 || curIndex % tip == 0) || (LstTasks.Count - curIndex < 100))
                    OnSolveProgress?.Invoke(2, curIndex + "/" + count);
                curIndex++;
            }

            if (noneRes.Any())
            {
                throw new NoneResToSetException(noneRes, "该任务计划没有可用的生产资源,可能原因有：\r\n 1.没有设置的工艺定额 \r\n 2.您没有相应的生产资源管理权限！");
            }
        }


        /// <summary>
        /// Adds a set-up job, without resource data, for each non-deleted task that is not yet
        /// pooled, ends at or after CanStart and sits on a facility in OptimizationFaList.
        /// </summary>
        protected virtual void InitOptimizationResJob(List<ProductionTask> allTasks)
        {
            foreach (ProductionTask task in allTasks)
            {
                if (OptimizationJobPool.Contains(task.ID) || task.EndTime < this.CanStart)
                {
                    continue;
                }

                if (OptimizationFaList.Contains(task.ResourceID))
                {
                    Job job = new Job();
                    job.SetProperty(this.Sim, task);

                    this.OptimizationJobPool.AddJob(job);

                    job.IsSetUp = true;
                }
            }
        }

        /// <summary>
        /// Progress interval by task count: every task up to 1,000; 100 up to 3,000; 200 up to
        /// 5,000; 300 up to 10,000; beyond that count/200, so 20,000 tasks gives 100.
        /// </summary>
        private int GetTipStep()
        {
            int tip = 1;
            if (LstTasks.Count > 10000)
                tip = LstTasks.Count / 200;
            else if (LstTasks.Count > 5000)
                tip = 300;
            else if (LstTasks.Count > 3000)
                tip = 200;
            else if (LstTasks.Count > 1000)
                tip = 100;

            return tip;
        }
    }
}
