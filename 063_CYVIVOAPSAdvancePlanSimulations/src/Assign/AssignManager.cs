/*
 * Automatically assigns production orders to factories according to an assignment project. Callers
 * set an AssignHelper, load the searched orders and old plan entries, then call Initialize.
 * Initialize builds the queue of orders to place, backs up and removes their existing loading
 * data, links process-tech items by product order, and builds one list worker and one scoring
 * worker per project item. RunAssignProject feeds each item's filtered, grouped and sorted orders
 * to its worker. It saves successes into the loading pool and the assigned list, and restores
 * backups for failures. AutoAssignOrder runs this whole sequence for a set of loading-data IDs.
 */
using CYVIVO.APS.AdvancePlan.AssignProjects;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers;
using CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers.enums;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.CSM;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Reflection;
using System.Linq.Expressions;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    /// <summary>
    /// 自动分配主框架，主要依赖于 AssignProjectItemList
    /// </summary>
    public class AssignManager
    {
        /// <summary>
        /// OldOrderList and AssignOrderList are created only here, so OldOrderList keeps what
        /// BackupOldOrderList gathered when LoadAssignList gets no old list, and AssignOrderList
        /// accumulates across runs until RevokeAssignOrderList clears it.
        /// </summary>
        public AssignManager()
        {
            ProjectItemList = new Dictionary<AssignListWorker, AssignWorker>();
            AssignOrderList = new Dictionary<double, APLoadingData>();
            OldOrderList = new Dictionary<double, APLoadingData>();
        }

        /// <summary>
        /// Supplies the pool, settings, property and collection used by every other member; it must
        /// be set through SetAssignHelper before Initialize or any run, otherwise those calls fail
        /// with a null reference.
        /// </summary>
        protected AssignHelper AssignHelper { get;  set; }

        public void SetAssignHelper(AssignHelper assignHelper)
        {
            this.AssignHelper = assignHelper;
        }
        /// <summary>
        /// Orders queued for this run: the searched orders plus, outside append mode, reopened old
        /// entries; recreated empty by each LoadAssignList.
        /// </summary>
        protected List<AssignData> UnAssignOrderList { get; set; }
        /// <summary>
        /// Pairs each project item's filter and sort worker with the scoring worker that assigns
        /// its orders.
        /// </summary>
        protected Dictionary<AssignListWorker, AssignWorker> ProjectItemList { get; set; }
        /// <summary>
        /// Loading data saved by successful assignments, keyed by loading-data ID; duplicates keep
        /// the first entry.
        /// </summary>
        protected Dictionary<double, APLoadingData> AssignOrderList { get; set; }
        /// <summary>
        /// Clones of loading data removed from the pool before reassignment, keyed by ID, so failed
        /// orders can be put back.
        /// </summary>
        protected Dictionary<double, APLoadingData> DeletedOrderList { get; set; }
        /// <summary>
        /// Old plan entries keyed by ID that non-append mode may reopen for reassignment.
        /// </summary>
        protected Dictionary<double, APLoadingData> OldOrderList { get; set; }

        #region 加载数据
        /// <summary>
        /// Quantities per plan order code, passed to the grouping step in RunAssignProject.
        /// </summary>
        public Dictionary<string, int> PlanOrderCodeQtyList { get; protected set; }
        public List<AssignData> SearchUnAssignList { get; protected set; }
        /// <summary>
        /// Must run before Initialize because it creates the queue and backup dictionaries that
        /// InitPlanData fills; a null old list leaves OldOrderList unchanged, and duplicate IDs in
        /// it make ToDictionary throw.
        /// </summary>
        public void LoadAssignList(List<AssignData> searchUnAssignList, List<APLoadingData> oldAPlist)
        {
            this.SearchUnAssignList = searchUnAssignList;
            UnAssignOrderList = new List<AssignData>();
            DeletedOrderList = new Dictionary<double, APLoadingData>();
            if (oldAPlist != null)
                OldOrderList = oldAPlist.ToDictionary(x => x.ID, y => y);
        }

        public void LoadPlanOrderCodeList(Dictionary<string, int> planOrderCodeQty)
        {
            this.PlanOrderCodeQtyList = planOrderCodeQty;
        }
        #endregion

        #region  初始化
        /// <summary>
        /// Throws a ValidationException when the helper has not loaded its pool or its settings, so
        /// no queue or worker is built from incomplete data.
        /// </summary>
        public void Initialize()
        {
            if (!AssignHelper.GetIsLoadPool())
                throw new ValidationException("没加载关键数据池".L10N());

            if (!AssignHelper.GetIsLoadSetting())
                throw new ValidationException("没加载关键设置".L10N());

            InitPlanData();
            InitProjectItem();
        }

        private void InitPlanData()
        {
            // Searched orders are copied into the queue first, so reopened old entries come after
            // them.
            SearchUnAssignList.ForEach(x => UnAssignOrderList.Add(x));

            if (!AssignHelper.Property.IsAppend)//不是在之前的基础下编排
            {
                // In non-append mode, every old entry that is neither reviewed (已审核) nor locked, and
                // is not already among the searched orders, is queued for reassignment together with
                // the searched orders. Reviewed or locked entries keep their place in the plan.
                var searchedIds = new HashSet<double>(SearchUnAssignList.SelectMany(x => x.AssignItemDatas).Where(x => x.APID.HasValue).Select(x => x.APID.Value));
                List<APLoadingData> tmpUnAssignAplist = OldOrderList.Where(x => x.Value.ReviewStatus != ReviewStatus.已审核 && !x.Value.IsLocked && !searchedIds.Contains(x.Key)).Select(x => x.Value).ToList();
                // Reopened entries are converted to AssignData in the same way as selected ones,
                // using the pool's process-tech dictionary.
                List<AssignData> tmpUnAssignlist = APLoadingDataMaps.ToAssignData(tmpUnAssignAplist, AssignHelper.Pool.LoadingPool.DicProcessTech);
                tmpUnAssignlist.ForEach(x => UnAssignOrderList.Add(x));
            }

            //清除需要重新分配的订单之前分配的信息
            UnAssignOrderList.ForEach(order =>
            {
                // Orders already marked as assigned have loading data in the pool, which is backed
                // up and removed so the order can be placed again; unmarked orders only need their
                // stale factory and message data cleared.
                if (order.AssignMarking)
                {
                    MoveAndBackupLoadingData(order);
                }
                else
                {
                    order.ClearAssignFactory();
                    order.ClearAssignItemMessage();
                    order.ClearAssignMessage();
                    order.ClearAssignItemComputeMessage();
                }
            });
            // Relations are built once the queue is final, so they only link items taking part in
            // this run.
            UnAssignOrderGenerateRel();

        }
        /// <summary>
        /// 处理成工艺单关系
        /// </summary>
        private void UnAssignOrderGenerateRel()
        {
            //把订单转换成工艺单
            var allop = UnAssignOrderList.SelectMany(x => x.AssignItemDatas).ToList();
            // Groups all items by process-tech order ID so each item finds the items of its next
            // process-tech order in one lookup.
            var dicPoTechOrder = allop.GroupBy(p => p.ProcessTechOrderId).ToDictionary(p => p.Key, p => p.ToList());
            allop.ForEach(x =>
            {
                // Links are cleared first because the builder below only adds, and repeated
                // initialisation would otherwise keep links to items outside the current queue.
                x.PrevRelationOrder.Clear();
                x.PostRelationOrder.Clear();
            });
            //生成关联关系
            foreach (var op in allop)
            {
                // Each item adds its forward link and writes the backward link on the target at
                // the same time, so one pass fills both directions.
                AddPoTechOrderPlanRelation(op, dicPoTechOrder);
            }
        }

        /// <summary>
        /// 生成工艺单时，建立工艺单之间的关系
        /// </summary>
        /// <param name="currOP"></param>
        /// <param name="dicPoTechOrder"></param>
        private void AddPoTechOrderPlanRelation(AssignItemData currOP, Dictionary<double, List<AssignItemData>> dicPoTechOrder)
        {
            //生成下工艺
            if (currOP.NextProcessTechOrderId.HasValue)
            {
                // Example: an item of tech order 10 with next tech order 11, product order 42 and
                // relation key R gets every queued item of tech order 11 with product order 42 in
                // PostRelationOrder[R], and each of those gets this item in PrevRelationOrder[R];
                // if 11 is not queued nothing is linked.
                if (dicPoTechOrder.TryGetValue(currOP.NextProcessTechOrderId.Value, out List<AssignItemData> nextPlanOrderList))
                {
                    // ProductRelation must have a value whenever the next tech order is queued,
                    // since .Value throws otherwise; the list for a relation key is created on
                    // first use.
                    if (!currOP.PostRelationOrder.TryGetValue(currOP.ProductRelation.Value, out List<AssignItemData> relOpList))
                    {
                        relOpList = new List<AssignItemData>();
                        currOP.PostRelationOrder.Add(currOP.ProductRelation.Value, relOpList);
                    }
                    var xq = nextPlanOrderList.Where(p => p.ProductOrderId == currOP.ProductOrderId);
                    foreach (var next in xq)
                    {
                        // Contains checks keep each link unique if the same pair is visited twice.
                        if (!relOpList.Contains(next))
                            relOpList.Add(next);

                        if (!next.PrevRelationOrder.TryGetValue(currOP.ProductRelation.Value, out List<AssignItemData> relList))
                        {
                            relList = new List<AssignItemData>();
                            next.PrevRelationOrder.Add(currOP.ProductRelation.Value, relList);
                        }
                        if (!relList.Contains(currOP))
                            relList.Add(currOP);
                    }
                }
            }
        }

        #endregion

        #region 生成分配工作实例
        private void InitProjectItem()
        {
            // Recreated on each Initialize, with one pair for each item of the current project's
            // AssignProjectItemList.
            ProjectItemList = new Dictionary<AssignListWorker, AssignWorker>();
            foreach (var item in AssignHelper.Property.CurrentProject.AssignProjectItemList)
            {
                var p = new AssignListWorker()
                {
                    SeqConditions = CreateSeqExp(item.SequenceRuleList),
                    SelectExp = CreateSelectExp(item.SelectRuleList),
                    AssignDirection = item.AssignDirection,
                    ExecuteOrder = item.ExecuteOrder,
                    AssignHelper = AssignHelper
                };
                AssignWorker w = CreateAssignWorker(item.AssignRuleList, item.ExecutionOptionModel);
                ProjectItemList.Add(p, w);
            }
        }

        private List<SeqCondition> CreateSeqExp(BindingList<SequenceRuleModel> sequenceRuleList)
        {
            List<SeqCondition> list = new List<SeqCondition>();
            foreach (var item in sequenceRuleList)
            {
                // The sort property is named by the SequenceProperty member's name, and the stored
                // integer is cast straight to OrderType.
                list.Add(new SeqCondition() { Order = (OrderType)item.OrderType, Property = ((SequenceProperty)item.Property).ToString() });
            }
            return list;
        }
        private Expression<Func<AssignData, bool>> CreateSelectExp(
            BindingList<SelectRuleModel> selectRuleList)
        {
            List<SelectCondition> list = new List<SelectCondition>();
            foreach (SelectRuleModel item in selectRuleList)
            {
                var p = new SelectCondition() { Action = item.OperatorType, Property = ((SelectProperty)item.Property).ToString() };
                // A rule is kept only when AssignData has a public property with the
                // SelectProperty member's name and ExpressionExtension.GetValue returns a non-null
                // value for it; other rules are dropped without error.
                PropertyInfo pinfo = typeof(AssignData).GetProperty(p.Property);
                if (pinfo != null)
                {
                    // LogicalType.无 becomes an empty logic string; other values use their enum
                    // name.
                    p.Logic = item.LogicalType != LogicalType.无 ? item.LogicalType.ToString() : "";
                    p.PropertyType = pinfo.PropertyType;
                    object valueObj = ExpressionExtension.GetValue(pinfo, item.TargetValue);
                    if (valueObj != null)
                    {
                        p.Value = valueObj;
                        list.Add(p);
                    }
                }
            }
            // The kept conditions are combined into one predicate over AssignData.
            return SelectExpression.GetFilterExpression<AssignData>(list);
        }
        private AssignWorker CreateAssignWorker(BindingList<AssignRuleModel> assignRuleList, ExecutionOptionModel executionOption)
        {
            // Every worker shares the helper's usable factory list and starts with no scorers.
            var worker = new AssignWorker()
            {
                Factorys = AssignHelper.UsableFactory,
                Scorers = new List<AbstractScorer>(),
                AssignHelper = AssignHelper,
                ExecutionOption = executionOption
            };
            // Only the two methods below add scorers; any other method adds none, and a repeated
            // method adds a second scorer of the same kind.
            foreach (var item in assignRuleList.Select(p => p.AssignMethod))
            {
                if (item == AssignMethod.订单区间)
                {
                    // The weights 0.3 here and 0.7 for capacity sum to 1.0 when both methods are
                    // chosen.
                    worker.Scorers.Add(new OrderAreaScorer()
                    {
                        Weightfactor = 0.3,
                        Levelscore = 0D,
                        AssignHelper = AssignHelper,
                        ExecutionOption = executionOption
                    });
                }
                if (item == AssignMethod.冲产能)
                {
                    worker.Scorers.Add(new CapacityScorer()
                    {
                        Levelscore = 5D,
                        Weightfactor = 0.7,
                        AssignHelper = AssignHelper,
                        ExecutionOption = executionOption
                    });
                }
            }
            return worker;
        }
        #endregion

        /// <summary>
        /// Each project item starts from the whole queue, not from what earlier items left
        /// unassigned.
        /// </summary>
        public void RunAssignProject()
        {
            foreach (var assignList in ProjectItemList.Keys)
            {
                var orders = new List<AssignData>();
                orders.AddRange(this.UnAssignOrderList);
                orders = assignList.Filtering(orders);

                // Orders are grouped with the plan order code quantities; orderCodes is handed to
                // SplitPlanOrderGroup for each order below.
                var orderQtyList = OrdereGroupExpression.PlanOrderGroup(orders, PlanOrderCodeQtyList, out Dictionary<string, List<AssignData>> orderCodes);
                orders = assignList.Sorting(orderQtyList);

                var worker = ProjectItemList[assignList];
                // Items without scorers are skipped, so their orders get no marking.
                if (worker.Scorers == null || worker.Scorers.Count == 0)
                    continue;
                for (int i = 0; i < orders.Count; i++)
                {
                    // Each order's work is timed between ComputeStartTime and ComputeEndTime under
                    // the RunAssignProject scaler type.
                    AssignHelper.ComputeStartTime(ScalerType.RunAssignProject);
                    AssignData assign = orders[i];
                    bool rel = worker.Assign(assign, assignList.AssignDirection);
                    // The result is written onto the order before splitting, so the split orders
                    // are based on the marked order.
                    assign.SetAssignMarking(rel);
                    var assign2 = OrdereGroupExpression.SplitPlanOrderGroup(assign, orderCodes);
                    if (rel)
                    {
                        //保存订单
                        SaveAPLoadingDatas(assign2);
                        // After a success the temporary loading details are replaced with an empty
                        // list so the next order starts with none.
                        AssignHelper.Collection.TempLoadingDetails = new List<APLoadingDetail>();
                    }
                    else
                    {
                        // On failure only the backups belonging to these orders go back into the
                        // pool.
                        GiveBackLoadingData(assign2);
                    }
                    AssignHelper.ComputeEndTime(ScalerType.RunAssignProject);
                }
            }
        }
        private void SaveAPLoadingDatas(List<AssignData> datas)
        {
            foreach (var item in datas)
            {
                // One AssignData may yield several loading entries; each is marked changed and
                // imported and added to the pool before being recorded as assigned.
                List<APLoadingData> aps = AssignDataMaps.ToAPLoadingDatas(item);
                foreach (var ap in aps)
                {
                    ap.MarkChanged(true);
                    ap.IsImport = true;
                    AssignHelper.Pool.LoadingPool.AddLoadingData(ap, true, true);
                }

                //已分配项管理
                AddAssignOrderList(aps);
            }
        }
        /// <summary>
        /// 撤销分配完的订单
        /// </summary>
        public void RevokeAssignOrderList()
        {
            // Every saved entry is removed from the pool and the dictionary is cleared, so a
            // second call does nothing.
            if (AssignOrderList?.Count > 0)
            {
                foreach (var temporderList in AssignOrderList.Values)
                {
                    AssignHelper.Pool.LoadingPool.RemoveLoadingData(temporderList, true);
                }
                AssignOrderList.Clear();
            }
        }
        public Dictionary<double, APLoadingData> GetAssignOrderList()
        {
            return AssignOrderList;
        }
        public void AddAssignOrderList(List<APLoadingData> datas)
        {
            foreach (var item in datas)
            {
                if (!AssignOrderList.ContainsKey(item.ID))
                {
                    AssignOrderList.Add(item.ID, item);
                }
            }
            foreach (var ap in datas)
            {
                // Assign times are recorded once per process-tech order code, and only for entries
                // that have both a suggested start and end.
                if (!AssignHelper.Collection.PTOAssignTimes.ContainsKey(ap.ProcessTechOrderCode) && ap.ProcessSuggestEnd.HasValue && ap.ProcessSuggestStart.HasValue)
                {
                    AssignHelper.Collection.AddAssignTimes(ap.ID, ap.ProcessTechOrderCode, ap.ProcessTechId, ap.ProcessSuggestStart.Value, ap.ProcessSuggestEnd.Value, ap.ProductRelation);
                }
            }
        }

        public void RemoveAssignOrderList(APLoadingData data)
        {
            if (AssignOrderList.ContainsKey(data.ID))
            {
                AssignOrderList.Remove(data.ID);
            }
            // Times are keyed by process-tech order code, so removing one entry drops the recorded
            // times for its whole code.
            if (AssignHelper.Collection.PTOAssignTimes.ContainsKey(data.ProcessTechOrderCode))
            {
                AssignHelper.Collection.PTOAssignTimes.Remove(data.ProcessTechOrderCode);
            }
        }

        public void RemoveAPLoadingDataByProcessTechOrderCodes(List<string> codes)
        {
            if (codes.Count > 0)
            {
                // Looks up the loading-data ID recorded for each listed code; a record without an
                // APID yields 0, which is then passed to the removal.
                var codeids = AssignHelper.Collection.PTOAssignTimes.Where(x => codes.Contains(x.Key)).Select(y => y.Value.APID.GetValueOrDefault()).ToList();
                codeids.ForEach(x => AssignHelper.Pool.LoadingPool.RemoveLoadingData(x, true));
            }
        }
        /// <summary>
        /// 直接删除原订单，不影响精准计划（如果已经保存了）
        /// </summary>
        protected void MoveAndBackupLoadingData(AssignData data)
        {
            // For each item whose loading data is still in the pool, a clone goes into
            // DeletedOrderList before the pool entry is removed, so it can be restored;
            // Dictionary.Add throws if that ID was already backed up.
            foreach (var aitem in data.AssignItemDatas)
            {
                if (aitem.APID.HasValue)
                {
                    if (AssignHelper.Pool.LoadingPool.DicPoData.TryGetValue(aitem.APID.Value, out APLoadingData ap))
                    {
                        //备份
                        APLoadingData newap = ap.Clone<APLoadingData>();
                        DeletedOrderList.Add(newap.ID, newap);

                        //删除
                        AssignHelper.Pool.LoadingPool.RemoveLoadingData(ap, true);
                        RemoveAssignOrderList(newap);
                    }
                }
                // Compute messages are cleared for every item, including items with no pool data.
                aitem.ClearComputeMessage();
            }
            data.ClearAssignMessage();
            data.ClearAssignFactory();
        }
        /// <summary>
        /// 放回器备份的订单
        /// </summary>
        public void GiveBackLoadingList()
        {
            // Restores every backup regardless of which order it came from, then empties the
            // backup list.
            foreach (var item in DeletedOrderList.Values)
            {
                AssignHelper.Pool.LoadingPool.AddLoadingData(item, true, true);
            }
            DeletedOrderList.Clear();
        }
        /// <summary>
        /// 没有分配成功时，把备份的订单放回加载池里
        /// </summary>
        protected void GiveBackLoadingData(List<AssignData> datas)
        {
            foreach (var item in datas)
            {
                foreach (var aid in item.AssignItemDatas.Select(p => p.APID))
                {
                    if (aid.HasValue)
                    {
                        // Each backup is removed once restored, so GiveBackLoadingList cannot add
                        // it a second time.
                        if (DeletedOrderList.TryGetValue(aid.Value, out APLoadingData ap))
                        {
                            AssignHelper.Pool.LoadingPool.AddLoadingData(ap, true, true);
                            DeletedOrderList.Remove(aid.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 当按优良订单分配时，备份 订单池里的订单
        /// </summary>
        public void BackupOldOrderList()
        {
            // Old entries are only reopened in non-append mode, so only then are they collected.
            if (!AssignHelper.Property.IsAppend)
            {
                var apListd = AssignHelper.Pool.LoadingPool.DicPoData.Values.ToList();
                // The whole pool is converted to AssignData and only orders starting at or after
                // PlanDateTime are kept; their items' loading IDs select the pool entries cloned
                // into OldOrderList.
                var xAssignDataList = APLoadingDataMaps.ToAssignData(apListd, AssignHelper.Pool.LoadingPool.DicProcessTech).Where(x => x.AssignStartTime >= AssignHelper.Property.PlanDateTime).ToList();
                var allAids = xAssignDataList.SelectMany(x => x.AssignItemDatas).Select(x => x.APID).ToList();
                var plist = apListd.Where(x => allAids.Contains(x.ID)).ToList();
                plist.ForEach(x => AddOldOrderList(x));
            }
        }

        public Dictionary<double, APLoadingData> GetOldOrderList()
        {
            return OldOrderList;
        }
        protected void AddOldOrderList(APLoadingData data)
        {
            APLoadingData newap = data.Clone<APLoadingData>();
            // An ID already present, such as one stored by LoadAssignList, keeps its existing
            // entry.
            if (!OldOrderList.ContainsKey(newap.ID))
            {
                OldOrderList.Add(newap.ID,newap);
            }
        }

        #region  自动分配入口
        /// <summary>
        /// 根据选中的订单自动分配
        /// </summary>
        /// <param name="currentProject"></param>
        /// <param name="apids">分配的订单</param>
        /// <returns></returns>
        public string AutoAssignOrder(AssignProjectModel currentProject, List<double> apids)
        {
            string errorMessage = string.Empty;
            List<APLoadingData> apDatas = new List<APLoadingData>();
            // IDs not found in the pool are skipped without error.
            foreach (var item in apids)
            {
                if (AssignHelper.Pool.LoadingPool.DicPoData.TryGetValue(item, out APLoadingData ap))
                {
                    apDatas.Add(ap);
                }
            }

            List<AssignData> assignDatas = APLoadingDataMaps.ToAssignData(apDatas, AssignHelper.Pool.LoadingPool.DicProcessTech);

            AssignHelper.Property.CurrentProject = currentProject;

            // The selected entries serve both as the searched orders and as the old list.
            LoadAssignList(assignDatas, apDatas);

            BackupOldOrderList(); //2.不是编排基础上的 旧加急数据组织到OldOrderList（提前取出原来数据，这样运算会快一些）

            Initialize(); //3.根据工艺组织数据, 并且剔除需要重新分配的计划，添加到DeletedOrderList

            RunAssignProject();

            var list = GetAssignOrderList();
            // An empty assigned list means failure: all backups are restored and the orders' error
            // messages are concatenated, with a default message when none exist.
            if (list.Count < 1)
            {
                GiveBackLoadingList();
                var mess = new StringBuilder();
                foreach (var item in assignDatas)
                {
                    if (item != null && !item.ErrorMessage.IsNullOrEmpty())
                    {
                        mess.Append(item.ErrorMessage.L10N());
                    }
                }
                errorMessage = mess.ToString();
                if (errorMessage.IsNullOrEmpty())
                {
                    errorMessage = "分配方案未包含该订单！".L10N();
                }
            }
            else
            {
                // After success, backups whose ID is no longer in the pool are restored; backups
                // whose ID is present stay in DeletedOrderList.
                foreach (var ap in DeletedOrderList.Values.Where(x => !AssignHelper.Pool.LoadingPool.DicPoData.ContainsKey(x.ID)).ToList())
                {
                    AssignHelper.Pool.LoadingPool.AddLoadingData(ap, true, true);
                    DeletedOrderList.Remove(ap.ID);
                }
            }
            // Empty on success; otherwise the localised error text.
            return errorMessage;
        }
        #endregion
    }
}
