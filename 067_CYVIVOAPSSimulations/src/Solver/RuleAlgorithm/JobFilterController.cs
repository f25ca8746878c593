/*
 * Turns filtered product-order data into ordered job lists. GetSpecifiedRange hands the filtering
 * to ProductOrderFilterController and collects every task ID in range. GetSortData orders one
 * filtered group, maps its task IDs to pooled jobs that are not set up, and then regroups them
 * along predecessor and successor links. The constructor indexes the active details of every task
 * by product order and top order. ClearMemoryData drops all references, after which the other
 * methods can no longer run.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SchemeProjects;

namespace CYVIVO.APS.Simulations.Solver.RuleAlgorithm
{
    public class JobFilterController
    {
        protected ProductOrderFilterController ProductOrderFilterCtrl;

        /// <summary>
        /// 进行计算的工作池
        /// </summary>
        protected JobPool OpJobPool { get; set; }

        protected Simulation Sim { get; set; }

        //工序单id包含的所有任务
        protected Dictionary<double, List<string>> DicOrderTask { get; set; }
        //工序单对应父工序单
        protected Dictionary<double, double> DicOrderId { get; set; }
        //顶层工序单对应的工序单
        protected Dictionary<double, List<double>> DicTopOrderId { get; set; }


        /// <summary>
        /// All three indexes cover every task in the simulation, not just pooled jobs.
        /// </summary>
        public JobFilterController(Simulation sim, JobPool opJobPool, ProductOrderFilterController poFilterCtrl)
        {
            this.Sim = sim;
            this.OpJobPool = opJobPool;
            this.ProductOrderFilterCtrl = poFilterCtrl;

            DicOrderTask = Sim.DicAllProdTask.Values.SelectMany(p => p.ActiveDetails).GroupBy(p => p.ProductOrderID).ToDictionary(p => p.Key, p => p.Select(q => q.TaskPlanID).Distinct().ToList());
            // Keeps the TopOrderId of the first detail in each product-order group. For example,
            // order 7 seen under top order 3 and then top order 5 maps to 3.
            DicOrderId = Sim.DicAllProdTask.Values.SelectMany(p => p.ActiveDetails).GroupBy(p => p.ProductOrderID).ToDictionary(p => p.Key, p => p.First().TopOrderId);
            DicTopOrderId = Sim.DicAllProdTask.Values.SelectMany(p => p.ActiveDetails).GroupBy(p => p.TopOrderId).ToDictionary(p => p.Key, p => p.Select(q => q.ProductOrderID).Distinct().ToList());
        }

        #region 过滤器

        /// <summary>
        /// 获取指定范围的任务
        /// </summary>
        /// <param name="detailModels"></param>
        /// <param name="opResIds"></param>
        /// <returns>返回范围任务id列表和所有任务Id</returns>
        public List<List<ProductOrderFilter>> GetSpecifiedRange(List<SchemeProjectDetailModel> detailModels, bool isOpGrantPlansk, List<double> opResIds, out HashSet<string> allTaskIds)
        {
            //获取范围内的任务
            List<List<ProductOrderFilter>> lstRangeOrder = this.ProductOrderFilterCtrl.FilteringData(detailModels, isOpGrantPlansk, opResIds);

            //获取范围内的任务排序 生成返回数据
            allTaskIds = new HashSet<string>(lstRangeOrder.SelectMany(p => p.Select(q => q.PlanTaskid)).Distinct());

            // allTaskIds is the union of PlanTaskid over all groups, so a task shared by several
            // groups appears once. The groups are returned as filtered.
            return lstRangeOrder;
        }


        /// <summary>
        /// 对范围内的任务进行排序
        /// </summary>
        /// <param name="filterData"></param>
        /// <param name="detailModel"></param>
        /// <returns></returns>
        public List<Job> GetSortData(List<ProductOrderFilter> filterData, SchemeProjectDetailModel detailModel)
        {
            // Ordering follows the detail model's criteria and is applied by the filter
            // controller.
            List<ProductOrderFilter> lstSortOrder = this.ProductOrderFilterCtrl.OrderByData(filterData, detailModel);

            // Distinct keeps the first occurrence, so a task that appears under several orders
            // keeps its earliest sorted position.
            List<string> lstTaskId = lstSortOrder.Select(p => p.PlanTaskid).Distinct().ToList();

            // Drops IDs missing from the pool and jobs marked IsSetUp, such as related or
            // resource-context jobs from pool building, so only jobs still to be assigned are
            // ordered.
            List<Job> orderTaskIDs = lstTaskId.Where(p => OpJobPool.DicJob.ContainsKey(p)).Select(p => OpJobPool.DicJob[p]).Where(p => !p.IsSetUp).ToList();

            List<Job> sortResult = this.GetOrderByJobRelation(orderTaskIDs, detailModel.AssignDirection);

            return sortResult;
        }


        /// <summary>
        /// Keeps the input order for the outer loop and pulls related in-range jobs in around each
        /// job, depth first. A dictionary value of true means "in range, not yet emitted". Each job
        /// is emitted once, and related jobs outside jobList are never added.
        /// </summary>
        public List<Job> GetOrderByJobRelation(List<Job> jobList, AssignDirection assignDirection)
        {
            List<Job> resultJobs = new List<Job>();

            Dictionary<string, bool> dicRangeJob = jobList.ToDictionary(p => p.ID, p => true);

            foreach (var job in jobList)
            {
                if (assignDirection == AssignDirection.Forward)//从左往右排 左边数据先安排
                {
                    if (dicRangeJob.ContainsKey(job.ID)) AdjustForwardJobs(job, dicRangeJob, resultJobs);
                }
                else//从右往左排 右边数据先安排
                {
                    if (dicRangeJob.ContainsKey(job.ID)) AdjustBackwardJobs(job, dicRangeJob, resultJobs);
                }
            }

            return resultJobs;
        }


        /// <summary>
        /// Emits in-range predecessors recursively, then the job, then its successors. For the
        /// chain A→B→C passed as [C, A, B], visiting C recurses down to A and emits A, B, C; the
        /// later visits to A and B find nothing left to do.
        /// </summary>
        protected void AdjustForwardJobs(Job job, Dictionary<string, bool> dicRangeJob, List<Job> resultJobs)
        {
            foreach (var item in job.PrepositionRelationTasks)
            {
                foreach (var jobItem in item.Value)
                {
                    if (dicRangeJob.ContainsKey(jobItem.ID) && dicRangeJob[jobItem.ID])
                    {
                        AdjustForwardJobs(jobItem, dicRangeJob, resultJobs);
                    }
                }
            }
            // Rechecked because a recursive call reached through a predecessor's successors may
            // already have emitted this job.
            if (dicRangeJob[job.ID])
            {
                resultJobs.Add(job);
                dicRangeJob[job.ID] = false;
            }
            foreach (var aboveRelation in job.PostpositionRelationTasks)
            {
                foreach (var jobItem in aboveRelation.Value)
                {
                    if (dicRangeJob.ContainsKey(jobItem.ID) && dicRangeJob[jobItem.ID])
                    {
                        AdjustForwardJobs(jobItem, dicRangeJob, resultJobs);
                    }
                }
            }
        }


        /// <summary>
        /// Mirrors the forward walk with successors first, so the same chain passed as [C, A, B]
        /// emits C, B, A.
        /// </summary>
        protected void AdjustBackwardJobs(Job job, Dictionary<string, bool> dicRangeJob, List<Job> resultJobs)
        {
            //先排工序后置 保证工序后置紧靠前面安排
            foreach (var aboveRelation in job.PostpositionRelationTasks)
            {
                foreach (var jobItem in aboveRelation.Value)
                {
                    if (dicRangeJob.ContainsKey(jobItem.ID) && dicRangeJob[jobItem.ID])
                    {
                        AdjustBackwardJobs(jobItem, dicRangeJob, resultJobs);
                    }
                }
            }
            // Same recheck as in the forward walk: a deeper call may already have emitted this
            // job.
            if (dicRangeJob[job.ID])
            {
                resultJobs.Add(job);
                dicRangeJob[job.ID] = false;
            }
            foreach (var item in job.PrepositionRelationTasks)
            {
                foreach (var jobItem in item.Value)
                {
                    if (dicRangeJob.ContainsKey(jobItem.ID) && dicRangeJob[jobItem.ID])
                    {
                        AdjustBackwardJobs(jobItem, dicRangeJob, resultJobs);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The simulation, job pool and filter controller are only dereferenced, not cleared. The
        /// three indexes are also emptied, which affects anything else holding the same
        /// dictionaries.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            OpJobPool = null;
            ProductOrderFilterCtrl = null;
            Sim = null;

            if (DicOrderTask != null)
            {
                DicOrderTask.Clear();
                DicOrderTask = null;
            }
            if (DicOrderId != null)
            {
                DicOrderId.Clear();
                DicOrderId = null;
            }
            if (DicTopOrderId != null)
            {
                DicTopOrderId.Clear();
                DicTopOrderId = null;
            }
        }
    }
}
