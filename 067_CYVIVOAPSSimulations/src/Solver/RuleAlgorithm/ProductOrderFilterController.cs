/*
 * Turns the production tasks of a simulation into flat order rows, one per active task detail, and
 * groups those rows for rule-based scheduling over a time window. The constructor converts any
 * imported tasks once. SetStartTime rebuilds the window's row list from eligible tasks on active
 * resources and fills in per-row counts, so it must run before FilteringData, which also reads the
 * window start. FilteringData applies each scheme detail's where-rules in turn, widening matches
 * by top order or by preceding or following tasks, and later groups skip task IDs already claimed
 * by earlier ones. OrderByData sorts one group, and the range methods count order IDs across the
 * groups.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SchemeProjects;
using CYVIVO.CSM.Customers;
using CYVIVO.Resources.ProcessTechTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Simulations.Solver;
using System.Linq.Expressions;
using System.Reflection;

namespace CYVIVO.APS.Simulations.Solver.RuleAlgorithm
{
    /// <summary>
    /// 单工序计划订单管理对象
    /// </summary>
    public class ProductOrderFilterController
    {
        /// <summary>
        /// True only when a non-empty import list was given; FilteringData then works on the
        /// imported rows alone and ignores the window rows.
        /// </summary>
        public bool IsAppend { get; set; }
        public Simulation Sim { get; set; }
        private Dictionary<double, ProcessTechType> DicProcessTechType { get; set; }
        public Dictionary<double, SimpleCustomerViewModel> DicCustomer { get; set; }
        private DateTime StartTime { get; set; }
        /// <summary>
        /// Rows for the current window start, rebuilt in place by SetStartTime; starts empty.
        /// </summary>
        private List<ProductOrderFilter> FilterOrderList { get; set; }
        private List<ProductionTask> ImportTasks { get; set; }
        /// <summary>
        /// Converted once in the constructor; an empty list when importTasks is null or empty.
        /// </summary>
        private List<ProductOrderFilter> ImportFilterOrderList { get; set; }

        /// <summary>
        /// DicCustomer, DicProcessTechType and Sim must be set before ToProductOrderFilter runs,
        /// because the conversion reads all three.
        /// </summary>
        public ProductOrderFilterController(Simulation sim, List<ProductionTask> importTasks = null)
        {
            Sim = sim;
            DicProcessTechType = sim.DicProcessTechType;
            DicCustomer = sim.DicCustomer;
            IsAppend = importTasks != null && importTasks.Count > 0;
            ImportTasks = importTasks;
            ImportFilterOrderList = ToProductOrderFilter(importTasks);
            FilterOrderList = new List<ProductOrderFilter>();
        }

        /// <summary>
        /// Calling it again with the same startTime does nothing, even if filterResIds differ;
        /// filterResIds must not be null.
        /// </summary>
        public void SetStartTime(DateTime startTime, List<double> filterResIds)
        {
            // Rebuilding only runs when the window start changes. Each rebuild clears
            // FilterOrderList first, so lines from earlier windows do not stay in the list.
            if (StartTime != startTime)
            {
                StartTime = startTime;
                FilterOrderList.Clear();
                if (ImportTasks != null)
                {
                    FilterOrderList.AddRange(ImportFilterOrderList);
                }

                // IDs missing from DicAllFacility are dropped as well, and duplicates are removed.
                filterResIds = filterResIds.Where(p => Sim.DicAllFacility.ContainsKey(p) && Sim.DicAllFacility[p].IsActivity).Distinct().ToList(); // 过滤掉非活跃工作资源 缓存的设备可能不是最新的
                var resIds = new HashSet<double>(filterResIds);

                // A task is kept when it is on a selected resource, unlocked, not pending delete
                // or insert, and either new with a start at or after the window start or started
                // with 0% finished. For example, a task that is producing at 30% is excluded.
                var tasks = Sim.DicAllProdTask.Values
                    .Where(p => resIds.Contains(p.ResourceID)
                        && !p.IsLocked // 不考虑锁定任务
                        && p.OperateType != DBOperateType.Delete && p.OperateType != DBOperateType.New
                        && ((p.Status == TaskPlanStatus.New && p.StartTime >= StartTime)
                        || (p.Status == TaskPlanStatus.StartProducing && p.FinishedPercent == 0))).ToList();
                var planTasks = ToProductOrderFilter(tasks);
                FilterOrderList.AddRange(planTasks);

                //同份任务包含任务明细数、同一订单包含工艺制程数计算
                var dicFilterPoCount = FilterOrderList.Where(p => !string.IsNullOrEmpty(p.PlanTaskid)).GroupBy(p => p.PlanTaskid).ToDictionary(p => p.Key, p => p.Count());
                // For each order ID, this counts the rows left after merging rows with the same
                // ProcessTechOrderId. Rows for order 10 with process tech orders A, A and B give
                // 2.
                var dicPoCount = FilterOrderList.GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.Distinct((m, n) => m.ProcessTechOrderId == n.ProcessTechOrderId).Count());
                // Rows with an empty task ID keep the merge count from conversion and the default
                // RouteNodeCount.
                foreach (var item in FilterOrderList.Where(p => !string.IsNullOrEmpty(p.PlanTaskid)))
                {
                    item.PlanMergeCount = dicFilterPoCount[item.PlanTaskid];
                    item.RouteNodeCount = dicPoCount[item.Id];
                }
            }
        }

        #region 统计样本，总区间数

        /// <summary>
        /// Counts distinct order IDs in the current window rows, not tasks or details.
        /// </summary>
        public int GetSampleRangeCount()
        {
            if (FilterOrderList != null)
                return FilterOrderList.Select(p => p.Id).Distinct().Count();
            else
                return 0;
        }

        #endregion

        #region 获取当前时间窗口下的过滤数据

        /// <summary>
        /// 获取当前时间窗口下的过排数据
        /// </summary>
        /// <param name="detailModels"></param>
        /// <param name="isOpGrantPlan"></param>
        /// <param name="opResIds"></param>
        /// <returns></returns>
        public int GetFilterRangeCount(List<SchemeProjectDetailModel> detailModels, bool isOpGrantPlan, List<double> opResIds)
        {
            // Counts distinct order IDs over all groups, so an order split across groups is
            // counted once.
            var datas = FilteringData(detailModels, isOpGrantPlan, opResIds);
            return datas.SelectMany(p => p.Select(q => q.Id)).Distinct().Count();
        }

        public List<double> GetFilterRange(List<SchemeProjectDetailModel> detailModels, bool isOpGrantPlan, List<double> opResIds)
        {
            var datas = FilteringData(detailModels, isOpGrantPlan, opResIds);
            return datas.SelectMany(p => p.Select(q => q.Id)).Distinct().ToList();
        }

        /// <summary>
        /// 获取当前时间窗口下的过滤数据
        /// </summary>
        /// <param name="detailModels"></param>
        /// <param name="isOpGrantPlan"></param>
        /// <param name="opResIds"></param>
        /// <returns></returns>
        public List<List<ProductOrderFilter>> FilteringData(List<SchemeProjectDetailModel> detailModels, bool isOpGrantPlan, List<double> opResIds)
        {
            // Task IDs already placed in an earlier group; later details skip them.
            var preTaskIds = new HashSet<string>();
            var listList = new List<List<ProductOrderFilter>>();

            var tempPos = FilterOrderList;
            if (IsAppend && ImportTasks != null) tempPos = ImportFilterOrderList;
            if (!isOpGrantPlan)
            {
                //默认取所有状态为新增的计划
                var strStatus = TaskPlanStatus.New.ToLabel();
                // Matches on the status label text, so only rows whose task was New when converted
                // pass.
                tempPos = tempPos.Where(p => p.PlanStatus == strStatus).ToList();
            }
            else
            {
                // A copy is taken so that AddRange below does not grow FilterOrderList or
                // ImportFilterOrderList.
                tempPos = tempPos.ToList();
                var tempTaskIds = new HashSet<string>(tempPos.Select(p => p.PlanTaskid));
                // Adds rows for tasks returned for the given resources and window start; the task
                // IDs already present are passed in with the request.
                var allNoGrantTasks = Sim.GetGrantOptimizationTasks(opResIds, StartTime, tempTaskIds);
                var allNoGrantPos = ToProductOrderFilter(allNoGrantTasks);
                tempPos.AddRange(allNoGrantPos);
            }

            // Each detail yields one entry in listList, in the same order as detailModels.
            foreach (var item in detailModels)
            {
                List<ProductOrderFilter> identicalData = null;
                //条件筛选
                var exp = CreateWhereExp(item.ViewProjectWhereList.OrderBy(p => p.Seq).ToList());
                if (exp != null)
                {
                    // LinkStyle 1 widens the matches to whole top orders. If a matched row has
                    // order 5 under top order 1, the group becomes every unclaimed row whose
                    // TopOrderId is 1.
                    if (item.LinkStyle == 1)
                    {
                        //按同份任务路由
                        identicalData = tempPos.Where(p => !preTaskIds.Contains(p.PlanTaskid)).Where(exp.Compile()).ToList();
                        if (identicalData.Count > 0)
                        {
                            var poIds = identicalData.Select(p => p.Id).Distinct().ToList();
                            var topOrderIds = tempPos.Where(p => poIds.Contains(p.Id)).Select(p => p.TopOrderId).Distinct().ToList();
                            identicalData = tempPos.Where(p => !preTaskIds.Contains(p.PlanTaskid) && topOrderIds.Contains(p.TopOrderId)).ToList();
                        }
                    }
                    else if (item.LinkStyle == 2)
                    {
                        // LinkStyle 2 matches against all rows, claimed or not, then adds every
                        // preceding task of the matches; claimed tasks are removed only in the
                        // final step.
                        identicalData = tempPos.Where(exp.Compile()).ToList();
                        if (identicalData.Count > 0)
                        {
                            //获取所有有关联的任务
                            var validTaskIds = GetRelTasks(identicalData, true);
                            identicalData = tempPos.Where(p => !preTaskIds.Contains(p.PlanTaskid) && validTaskIds.Contains(p.PlanTaskid)).ToList();
                        }
                    }
                    else if (item.LinkStyle == 3)
                    {
                        //获取筛选条件里选择到的任务
                        identicalData = tempPos.Where(exp.Compile()).ToList();
                        if (identicalData.Count > 0)
                        {
                            //获取所有有关联的任务
                            var validTaskIds = GetRelTasks(identicalData, false);
                            identicalData = tempPos.Where(p => !preTaskIds.Contains(p.PlanTaskid) && validTaskIds.Contains(p.PlanTaskid)).ToList();
                        }
                    }
                    else if (item.LinkStyle == 4)
                    {
                        //不关联
                        identicalData = tempPos.Where(p => !preTaskIds.Contains(p.PlanTaskid)).Where(exp.Compile()).ToList();
                    }
                }
                else
                {
                    // With no usable rule, the detail takes every unclaimed row, which leaves
                    // later details with empty groups.
                    identicalData = tempPos.Where(p => !preTaskIds.Contains(p.PlanTaskid)).ToList();
                }
                if (identicalData != null)
                {
                    // Marks this group's tasks as claimed so that the groups after it exclude
                    // them.
                    identicalData.Select(p => p.PlanTaskid).ForEach(p =>
                    {
                        if (!preTaskIds.Contains(p))
                        {
                            preTaskIds.Add(p);
                        }
                    });
                }
                listList.Add(identicalData);
            }

            return listList;
        }

        /// <summary>
        /// Returns the matched task IDs plus each one's full chain of preceding tasks (isPre) or
        /// following tasks from the task pool, without duplicates. IDs not found in DicAllProdTask
        /// contribute only themselves.
        /// </summary>
        List<string> GetRelTasks(List<ProductOrderFilter> tempPos, bool isPre)
        {
            // The cast gives the conditional operator a delegate type, since two bare method
            // groups have none.
            var func = isPre ? Sim.ProdTaskPool.GetAllPrepositionTasks : (Func<ProductionTask, List<ProductionTask>>)Sim.ProdTaskPool.GetAllPostpositionTasks;

            var validTaskIds = new List<string>();
            foreach (var po in tempPos)
            {
                validTaskIds.Add(po.PlanTaskid);
                ProductionTask task = null;
                if (Sim.DicAllProdTask.TryGetValue(po.PlanTaskid, out task))
                {
                    var rels = func?.Invoke(task);
                    validTaskIds.AddRange(rels.Select(p => p.ID));
                }
            }
            var res = validTaskIds.Distinct().ToList();
            return res;
        }

        #endregion 获取当前时间窗口下的过滤数据

        #region 排序

        /// <summary>
        /// With no sort rules, the same list instance is returned unchanged; otherwise the rules
        /// are applied in Seq order.
        /// </summary>
        public List<ProductOrderFilter> OrderByData(List<ProductOrderFilter> filterData, SchemeProjectDetailModel detailModel)
        {
            var tempPos = filterData;
            var orderRules = CreateOrderExp(detailModel.ViewProjectSortList.OrderBy(p => p.Seq).ToList());
            if (orderRules.Count > 0)
            {
                tempPos = tempPos.AsQueryable().OrderConditions(orderRules).ToList();
            }
            return tempPos;
        }

        #endregion 排序

        #region 规则条件转换

        /// <summary>
        /// A rule is dropped when both Property and TargetValue are null, when ProductOrderFilter
        /// has no property of that name, or when the target value converts to null. The caller
        /// treats a null result as having no condition.
        /// </summary>
        private Expression<Func<ProductOrderFilter, bool>> CreateWhereExp(List<ProjectWhereRuleModel> whereRuleList)
        {
            var criteriaList = new List<SelectCondition>();
            foreach (var item in whereRuleList)
            {
                if (item.Property == null && item.TargetValue == null) continue;
                var criteria = new SelectCondition()
                {
                    Action = item.OperatorType,
                    Property = item.Property,
                };
                PropertyInfo property = typeof(ProductOrderFilter).GetProperty(criteria.Property);
                if (property != null)
                {
                    // LogicalType.None becomes an empty logic string.
                    criteria.Logic = item.LogicalType != LogicalType.None ? item.LogicalType.ToString() : "";
                    criteria.PropertyType = property.PropertyType;
                    var v = ExpressionExtension.GetValue(property, item.TargetValue);
                    if (v != null)
                    {
                        criteria.Value = v;
                        criteriaList.Add(criteria);
                    }
                }
            }
            var filterExp = criteriaList.GetFilterExpression<ProductOrderFilter>();
            return filterExp;
        }

        /// <summary>
        /// Property names are passed through unchecked here, unlike the where rules.
        /// </summary>
        private List<SeqCondition> CreateOrderExp(List<ProjectSortRuleModel> sortRuleList)
        {
            List<SeqCondition> orders = new List<SeqCondition>();
            foreach (var item in sortRuleList)
            {
                SeqCondition order = new SeqCondition()
                {
                    Order = item.IsAsc ? OrderType.ASC : OrderType.DESC,
                    Property = item.Property,
                };
                orders.Add(order);
            }
            return orders;
        }

        #endregion 规则条件转换

        #region 实体转换

        /// <summary>
        /// Task-level values (status label, merge count, machining duration) are repeated on every
        /// row made from a task's active details. Null or empty input gives an empty list.
        /// </summary>
        private List<ProductOrderFilter> ToProductOrderFilter(List<ProductionTask> tasks)
        {
            var resEnitiy = new List<ProductOrderFilter>();
            if (tasks == null || tasks.Count == 0) return resEnitiy;
            foreach (var p in tasks)
            {
                foreach (var item in p.ActiveDetails)
                {
                    var model = new ProductOrderFilter();
                    model.Id = item.ProductOrderID;
                    model.TopOrderId = item.TopOrderId;
                    model.Code = item.ProductOrderCode;
                    model.Qty = item.OrderQty;
                    model.RequireDelivery = item.RequireDelivery;
                    model.PromiseDelivery = item.PromiseDelivery;
                    model.Priority = item.Priority;
                    SimpleCustomerViewModel customer = null;
                    // Unknown customer or process tech type IDs leave the code and name fields at
                    // their defaults.
                    if (DicCustomer.TryGetValue(item.CustomerId, out customer))
                    {
                        model.CustomerCode = customer.Code;
                        model.CustomerName = customer.Name;
                    }
                    model.ItemCode = item.ItemCode;
                    model.ItemName = item.ItemName;
                    model.SpecificationModel = item.SpecificationModel;
                    model.ProcessTechOrderId = item.ProcessTechOrderID;
                    model.ProcessTechCode = item.ProcessTechCode;
                    model.ProcessTechName = item.ProcessTechName;

                    ProcessTechType techType = null;
                    if (DicProcessTechType.TryGetValue(item.ProcessTechTypeId, out techType))
                    {
                        model.ProcessTechTypeCode = techType.Code;
                        model.ProcessTechTypeName = techType.Name;
                    }
                    model.PlanTaskid = item.TaskPlanID;
                    model.PlanTaskDetailid = item.ID;
                    model.PlanStatus = p.Status.ToLabel();
                    model.PlanMergeCount = p.ActiveDetails.Count();
                    // The duration is the average SAM value times PlanAmount; SAMs of 2 and 4 with
                    // a PlanAmount of 100 give 300. Tasks with no SAM get double.MaxValue, so they
                    // sort last when ordered ascending by duration.
                    var sams = Sim.SamPool.GetSAM(p, true);
                    if (sams == null || sams.Count == 0)
                        model.MachiningDuration = double.MaxValue;
                    else
                        model.MachiningDuration = sams.Average(x => x.SamValue) * p.PlanAmount;
                    resEnitiy.Add(model);
                }
            }
            return resEnitiy;
        }

        #endregion 实体转换
    }
}
