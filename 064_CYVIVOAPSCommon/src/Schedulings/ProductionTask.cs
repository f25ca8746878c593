/*
 * Holds the scheduling data for a production task: a ProductionTask owns a list of work-order
 * details and a list of sub-resources, and exposes display strings and ratios derived from them.
 * ProductionTask instances come from the static CreateProductionTask factory, because the
 * constructor is private. Detail changes go through AddDetail, RemoveDetail or ClearDetail, which
 * update OperateType flags and then refresh base state in a fixed order. Bill-of-material rows,
 * their supply rows and the details each provide field-by-field Copy methods for duplication.
 * ProductionTaskNarrow is a small separate record with an ID, resource, plan number, time span and
 * status.
 */
namespace CYVIVO.APS.Common.Schedulings
{
    using CYVIVO.Core.WorkOrders;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Resources.ProcessTechTypes;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    #region ProductionTask
    [Serializable]
    public class ProductionTask : BaseTask<ProductionTaskDetail, ProductionTaskSubRes, ProductionTask>
    {
        /// <summary>
        /// 根据生产批次池和时间窗拼接齐套任务
        /// </summary>
        /// <param name="taskPool"></param>
        /// <returns></returns>
        public static ProductionTask CreateProductionTask(ProductionTaskPool taskPool)
        {
            // The pool argument is not read here; the task comes back with the defaults the
            // private constructor sets.
            ProductionTask productionTask = new ProductionTask();
            return productionTask;
        }

        /// <summary>
        /// Read only inside IsReadonly, and only when Status is Grant; with the default true, a
        /// granted task stays editable unless another condition blocks it.
        /// </summary>
        public bool IsAllowReleaseEdit { get; set; } = true;

        /// <summary>
        /// Private, so code outside this class gets instances only through CreateProductionTask.
        /// StartTime is the current clock time and EndTime is six days after that, so a fresh task
        /// spans six days.
        /// </summary>
        private ProductionTask()
        {
            Details = new List<ProductionTaskDetail>();
            SubResList = new List<ProductionTaskSubRes>();
            ID = "-1";
            ResourceID = -1;
            StartTime = DateTime.Now;
            EndTime = DateTime.Now.AddDays(6);
            Duration = 10;
            IsLocked = false;
            Status = TaskPlanStatus.Undone;
            MouldId = 0;
            IsSameMode = false;
            OperateType = DBOperateType.UnChanged;
            IsProgressComplete = true;
            IsVisible = true;
            IsWeaken = false;
            IsAuthorized = true;
            IsModifyWoRelease = false;
        }

        /// <summary>
        /// 是否锁定，表示允许人工调度，不允许自动计算
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// 不允许人工调度
        /// </summary>
        public bool IsReadonly => (IsLocked || Status == TaskPlanStatus.Finished || (Status == TaskPlanStatus.Grant && !IsAllowReleaseEdit)) || !IsAuthorized;

        /// <summary>
        /// Starts true in the constructor; setting it false makes IsReadonly true no matter what
        /// the lock or status is.
        /// </summary>
        public bool IsAuthorized { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 进度是否完成
        /// </summary>
        public bool IsProgressComplete { get; set; }

        public bool IsAlert { get; set; }

        public bool IsCut { get; set; }

        public string ResourceCode { get; set; }

        public string ResourceName { get; set; }

        #region 展示小窗
        /// <summary>
        /// 组合单号
        /// </summary>
        [DisplayConfig("组合单号", 2, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string CombinedOrderCode { get; set; }

        /// <summary>
        /// 模具编码
        /// </summary>
        [DisplayConfig("模具编码", 3, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string MouldCode { get; set; }

        /// <summary>
        /// 模具名称
        /// </summary>
        [DisplayConfig("模具名称", 4)]
        public string MouldName { get; set; }

        /// <summary>
        /// 副资源编码
        /// </summary>
        [DisplayConfig("副资源编码", 3, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string SubResourceCode { get; set; }

        /// <summary>
        /// 副资源名称
        /// </summary>
        [DisplayConfig("副资源名称", 4)]
        public string SubResourceName { get; set; }

        /// <summary>
        /// 料号
        /// </summary>
        public string MainItemCode { get; set; }

        /// <summary>
        /// 附料号
        /// </summary>
        public string AttachItemCode { get; set; }

        public bool IsWeaken { get; set; }
        /// <summary>
        /// 是否修改了WO的排产时间
        /// </summary>
        public bool IsModifyWoRelease { get; set; }

        /// <summary>
        /// 前置转置转移时间
        /// </summary>
        public double FrontSetTimeValue { get; set; }

        /// <summary>
        /// 后置转置转移时间
        /// </summary>
        public double BehindSetTimeValue { get; set; }

        /// <summary>
        /// 工艺路线相似度
        /// </summary>
        [DisplayConfig("相似度 ", 6)]
        public string SimilarityStr => (Similarity * 100) + "%";
        #endregion

        /// <summary>
        /// 工艺单号
        /// </summary>
        [DisplayConfig("工艺单号", 6, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string Code
        {
            // A combined task shows its combined order code. Otherwise it shows each distinct
            // process-tech order code from the active details, joined by ItemsToString, or an
            // empty string when there are none.
            get
            {
                if (IsCombination)
                    return CombinedOrderCode;
                else
                    if (ActiveDetails.Any())
                {
                    // Distinct keeps the first occurrence of each code, so two details on the same
                    // order give one code in the result.
                    IEnumerable<string> codelist = ActiveDetails.Select(x => x.ProcessTechOrderCode).Distinct();
                    return codelist.ItemsToString();
                }
                else
                    return string.Empty;
            }
        }

        public List<DateTime> LstPromiseDelivery
        {
            get
            {
                // Builds a new list on every read, so changing the returned list does not change
                // the task; the result is empty when no details are active.
                var dateLst = new List<DateTime>();
                if (ActiveDetails.Any()) dateLst = ActiveDetails.Select(x => x.PromiseDelivery).Distinct().ToList();
                return dateLst;
            }
        }

        /// <summary>
        /// 订单编码
        /// </summary>
        [DisplayConfig("生产订单", 9, TaskDisplayConfig.TASKHIGHTLIGHT)]

        public string PoIds
        {
            // Joins distinct product order IDs with commas. Two details on order 7 and one on
            // order 9 give "7,9", if ItemsToString prints each ID as it stands.
            get
            {
                if (ActiveDetails.Any())
                    return ActiveDetails.Select(x => x.ProductOrderID).Distinct().ItemsToString(",");
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 顶层订单
        /// </summary>
        [DisplayConfig("顶层订单", 10, TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string TopPoIds
        {
            // Works like PoIds but uses each detail's top-level order ID; details that share a top
            // order collapse to one entry.
            get
            {
                if (ActiveDetails.Any())
                    return ActiveDetails.Select(x => x.TopOrderId).Distinct().ItemsToString(",");
                else
                    return string.Empty;
            }
        }

        public List<double> ItemsIds
        {
            get
            {
                // A new list of distinct item IDs on each read; empty when there are no active
                // details.
                var items = new List<double>();
                if (ActiveDetails.Any()) items = ActiveDetails.Select(x => x.ItemID).Distinct().ToList();
                return items;
            }
        }

        public string ProcessTechCode
        {
            get
            {
                // Only the first active detail is read, so when details carry different
                // process-tech codes the others are not shown.
                if (ActiveDetails.Any())
                    return ActiveDetails.First().ProcessTechCode;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 工序完成比
        /// </summary>
        [DisplayConfig("完成比", 11)]
        public double FinishedPercent
        {
            get
            {
                // Each detail counts at most its own planned amount, so over-production on one
                // detail cannot make up for a shortfall on another. Example: plan 100 with 120
                // finished counts 100, and plan 50 with 20 finished counts 20. The sum of 120 over
                // a task PlanAmount of 150 gives 0.8.
                double percent = 0;

                foreach (var detail in CaculateDetails)
                {
                    percent += (detail.PlanAmount <= detail.FinishedAmount ? detail.PlanAmount : detail.FinishedAmount);
                }
                // The division is done in double, so a PlanAmount of zero gives NaN or infinity,
                // not an exception.
                return percent / PlanAmount;
            }
        }

        public string InsertProperties
        {
            get
            {
                // Distinct values across the calculation details, joined into one display string;
                // an empty detail set gives whatever ItemsToString returns for an empty list.
                var range = CaculateDetails.Select(x => x.InsertProperties).Distinct().ToList();
                return range.ItemsToString();
            }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [DisplayConfig("规格型号", 12, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string SpecificationModel
        {
            get
            {
                var range = CaculateDetails.Select(x => x.SpecificationModel).Distinct().ToList();
                return range.ItemsToString();
            }
        }

        /// <summary>
        /// A detail whose ProcessTechOrderID matches a non-deleted detail is merged into it and not
        /// added as a new entry. Example: an existing PlanAmount of 100 plus an incoming 30 becomes
        /// 130, and the incoming object stays out of Details.
        /// </summary>
        public void AddDetail(ProductionTaskDetail newDetail)
        {
            // Guards against a Details list set to null from outside, since the constructor always
            // creates one.
            if (Details == null) Details = new List<ProductionTaskDetail>();
            var existDetail = Details.FirstOrDefault(x => x.OperateType != DBOperateType.Delete && x.ProcessTechOrderID == newDetail.ProcessTechOrderID);
            if (existDetail != null)
            {
                existDetail.PlanAmount += newDetail.PlanAmount;
                existDetail.MarkChanged();
            }
            else
            {
                // The factory check covers only new entries and compares against the first entry
                // in Details; a merge skips it. The first detail added to an empty list is
                // accepted without any check.
                if (Details.Count > 0 && newDetail.FactoryID != Details.First().FactoryID)
                    throw new ValidationException("Factory id is different!");
                Details.Add(newDetail);
            }
            // Replaces Details with a new sorted list, so any reference to the old list no longer
            // sees changes. IDs are strings, so the order is textual: "10" sorts before "9".
            Details = Details.OrderBy(x => x.ID).ToList();
            // The task ID is stamped on the incoming detail even when it was merged and not
            // stored.
            newDetail.TaskPlanID = ID;
            MarkChanged();

            // AddDetail, both RemoveDetail overloads and ClearDetail all end with SetInitValue
            // followed by InitFieldValue. Any new method that changes Details should do the same,
            // in the same order.
            SetInitValue();
            InitFieldValue();
        }

        /// <summary>
        /// 删除工单
        /// </summary>
        /// <param name="processTechTaskID"></param>
        public ProductionTaskDetail RemoveDetail(int processTechTaskID)
        {
            // Only details not already flagged Delete can match. If nothing matches, the method
            // returns null and still runs the two refresh calls.
            var detail = Details.FirstOrDefault(x => x.OperateType != DBOperateType.Delete && x.ProcessTechOrderID == processTechTaskID);
            // When a match is found, the overload below already runs SetInitValue and
            // InitFieldValue, so they run again on the next lines.
            if (detail != null) RemoveDetail(detail);
            SetInitValue();
            InitFieldValue();
            return detail;
        }

        /// <summary>
        /// 删除工单
        /// </summary>
        /// <param name="detail"></param>
        public void RemoveDetail(ProductionTaskDetail detail)
        {
            // A detail still marked Insert is removed from the list outright. Any other detail
            // stays in Details flagged Delete, so lookups that filter on Delete, such as
            // AddDetail's merge, skip it.
            if (detail.OperateType == DBOperateType.Insert) Details.Remove(detail); else detail.OperateType = DBOperateType.Delete;
            MarkChanged();

            SetInitValue();
            InitFieldValue();
        }

        /// <summary>
        /// 清除工单
        /// </summary>
        public void ClearDetail(bool clearSubRes = true)
        {
            // Empties the list directly, without flagging entries Delete and without calling
            // MarkChanged as RemoveDetail does. Sub-resources are cleared too unless clearSubRes
            // is false.
            Details.Clear();
            if (clearSubRes) SubResList.Clear();
            SetInitValue();
            InitFieldValue();
        }

        /// <summary>
        /// 副资源条码id
        /// </summary>
        public string SubResBarIdStr
        {
            // Comma-joined bar IDs in list order; the add methods keep that order ascending by
            // SubResBarId.
            get { return SubResList.Select(p => p.SubResBarId).ItemsToString(","); }
        }

        public IEnumerable<double> ActiveSubResBarID
        {
            // A lazy query tied to the list object SubResList holds at the moment of the call.
            // AddSubRes swaps in a new list, so enumerate only after all adds are done.
            get { return SubResList.Select(p => p.SubResBarId); }
        }

        public void AddSubRes(ProductionTaskSubRes subRes)
        {
            // Duplicates are not checked; adding the same bar ID twice keeps both entries.
            SubResList.Add(subRes);
            // The list is sorted again after every add and replaced with a new instance, which
            // keeps SubResBarIdStr in ascending order.
            SubResList = SubResList.OrderBy(p => p.SubResBarId).ToList();
        }

        public void AddRangeSubRes(List<ProductionTaskSubRes> subResList)
        {
            // A null argument makes List.AddRange throw ArgumentNullException before anything is
            // sorted.
            SubResList.AddRange(subResList);
            SubResList = SubResList.OrderBy(p => p.SubResBarId).ToList();
        }

        public void ClearSubRes()
        {
            // Clears the list in place, unlike the add methods, which replace it.
            SubResList.Clear();
        }



        /// <summary>
        /// 前序转置工单超产学习曲线动态ID 挑选数据时需要进行关联
        /// </summary>
        public double? LearnCurID { get; set; }

        public override string ToString()
        {
            // Combines the displayed Code with the task ID.
            return Code + "\\r\\n" + ID;
        }
    }
    #endregion

    #region ProductionTaskBomDetail
    [Serializable]
    public class ProductionTaskBomDetail
    {
        public ProductionTaskBomDetail()
        {
            // Starting with an empty supply list lets Copy iterate the supplies of a
            // default-constructed source without a null check.
            ProductionTaskBomDetailSupplys = new List<ProductionTaskBomDetailSupply>();
        }
        public string Id { get; set; }

        public decimal? LossRate { get; set; }

        public string Remark { get; set; }

        public decimal RequireQty { get; set; }

        public decimal UnitQty { get; set; }

        public string PlanTaskDetailId { get; set; }

        public double ProcessTechOrderId { get; set; }

        public double? ProcessTechOrderBomId { get; set; }

        public double ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemCode { get; set; }

        public string ItemExtPropName { get; set; }

        public string ItemExtProp { get; set; }

        public decimal MatchingQty { get; set; }

        public DateTime? MatchingDate { get; set; }

        public decimal LackQty { get; set; }

        public bool IsAffectKitting { get; set; }

        public bool IsCritical { get; set; }
        public string ElementNumber { get; set; }

        public List<ProductionTaskBomDetailSupply> ProductionTaskBomDetailSupplys { get; set; }

        /// <summary>
        /// Copies every scalar field and rebuilds the supply list with new supply objects, so later
        /// edits to the copy's supplies do not reach the source. A source whose supply list is null
        /// makes the foreach throw NullReferenceException.
        /// </summary>
        public void Copy(ProductionTaskBomDetail srcBomDetail)
        {
            Id = srcBomDetail.Id;
            LossRate = srcBomDetail.LossRate;
            Remark = srcBomDetail.Remark;
            RequireQty = srcBomDetail.RequireQty;
            UnitQty = srcBomDetail.UnitQty;
            PlanTaskDetailId = srcBomDetail.PlanTaskDetailId;
            ProcessTechOrderId = srcBomDetail.ProcessTechOrderId;
            ProcessTechOrderBomId = srcBomDetail.ProcessTechOrderBomId;
            ItemId = srcBomDetail.ItemId;
            ItemName = srcBomDetail.ItemName;
            ItemCode = srcBomDetail.ItemCode;
            ItemExtPropName = srcBomDetail.ItemExtPropName;
            ItemExtProp = srcBomDetail.ItemExtProp;
            MatchingQty = srcBomDetail.MatchingQty;
            MatchingDate = srcBomDetail.MatchingDate;
            LackQty = srcBomDetail.LackQty;
            IsAffectKitting = srcBomDetail.IsAffectKitting;
            IsCritical = srcBomDetail.IsCritical;
            ElementNumber = srcBomDetail.ElementNumber;
            ProductionTaskBomDetailSupplys = new List<ProductionTaskBomDetailSupply>();
            foreach (var source in srcBomDetail.ProductionTaskBomDetailSupplys)
            {
                var target = new ProductionTaskBomDetailSupply();
                target.Copy(source);
                ProductionTaskBomDetailSupplys.Add(target);
            }
        }
    }
    #endregion

    #region ProductionTaskBomDetailPropertyValue
    [Serializable]
    public class ProductionTaskBomDetailPropertyValue : Cloneable
    {
        public string Value { get; set; }

        public double DefinitionId { get; set; }

        public string DefinitionName { get; set; }

        public string PlanTaskDetailBomId { get; set; }
    }
    #endregion

    #region ProductionTaskBomDetailSupply
    [Serializable]
    public class ProductionTaskBomDetailSupply
    {
        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public decimal MatchingQty { get; set; }

        public DateTime? MatchingDate { get; set; }

        public string SupplyTypeStr { get; set; }

        public string ItemExtProp { get; set; }

        public string ItemExtPropName { get; set; }

        public string PlanTaskDetailBomId { get; set; }

        /// <summary>
        /// Copies all nine properties; a supply holds only values and strings, so the copy shares
        /// no mutable state with the source.
        /// </summary>
        public void Copy(ProductionTaskBomDetailSupply srcDetailSupply)
        {
            ItemId = srcDetailSupply.ItemId;
            ItemCode = srcDetailSupply.ItemCode;
            ItemName = srcDetailSupply.ItemName;
            MatchingQty = srcDetailSupply.MatchingQty;
            MatchingDate = srcDetailSupply.MatchingDate;
            SupplyTypeStr = srcDetailSupply.SupplyTypeStr;
            ItemExtProp = srcDetailSupply.ItemExtProp;
            ItemExtPropName = srcDetailSupply.ItemExtPropName;
            PlanTaskDetailBomId = srcDetailSupply.PlanTaskDetailBomId;
        }
    }
    #endregion

    #region ProductionTaskDetail
    [Serializable]
    public class ProductionTaskDetail : BaseTaskDetail
    {
        /// <summary>
        /// Every field gets a fixed starting value, and the date fields are set relative to the
        /// clock at construction. For example, PromiseDelivery is four days ahead and
        /// RequireDelivery five days ahead of the moment the object is built.
        /// </summary>
        public ProductionTaskDetail()
        {
            ID = "-1";
            ItemCode = "ItemCode";
            TaskPlanID = "-1";
            ProcessTechOrderID = -1;
            NextProceTechOrderID = 1;
            PlanAmount = 100;
            SAM = 100;
            Eff = 1;
            PromiseDelivery = DateTime.Now.AddDays(4);
            RequireDelivery = DateTime.Now.AddDays(5);
            ProcessTechItemId = -1;
            ItemID = -1;
            ItemName = "ItemName";
            PoSpecificationModel = "SpecificationModel";
            TransferBatch = 0;
            TransportTime = 0;
            ProductOrderID = -1;
            AlgorithmMarking = AlgorithmMarking.MixedTimes;
            ProcessTechTypeId = 0;
            ProcessTechCode = "ProcessTechCode";
            ProcessTechName = "ProcessTechName";
            RawMaterialDate = DateTime.Now.AddDays(1);
            CruxCompleteDate = DateTime.Now.AddDays(2);
            OperateType = DBOperateType.UnChanged;
            UnitQTY = 1;
            FactoryID = -1;
            OrderType = null;
        }

        public ProductOrderType? OrderType { get; set; }
        public WorkOrderType? WorkOrderType { get; set; }
        /// <summary>
        /// 工艺路线ID
        /// </summary>
        public double ProcessTechRouteId { get; set; }



        public string SaleNo { get; set; }

        public string MergeOrderAttr { get; set; }



        /// <summary>
        /// 工艺产出物料名称
        /// </summary>
        public string ProcessTechItemName { get; set; }

        /// <summary>
        /// 工单料号名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 工艺单号
        /// </summary>
        public string ProcessTechCode { get; set; }

        /// <summary>
        /// 工艺名称
        /// </summary>
        public string ProcessTechName { get; set; }

        /// <summary>
        /// 资源组ID
        /// </summary>
        public double ResourceGroupId { get; set; }

        /// <summary>
        /// 在线量
        /// </summary>
        public double OnlineAmount { get; set; }

        /// <summary>
        /// 拆分数量
        /// </summary>
        public double SplitAmount { get; set; }

        /// <summary>
        /// Work Order
        /// </summary>
        public string WorkOrder { get; set; }

        /// <summary>
        /// 组合单号
        /// </summary>
        public string CombinedWrokCode { get; set; }

        /// <summary>
        /// 关键事件
        /// </summary>
        public double? CriticalEventFlowId { get; set; }

        /// <summary>
        /// 允许排产开始时间
        /// </summary>
        public DateTime? ReleaseStartTime { get; set; }

        /// <summary>
        /// 允许排产结束时间
        /// </summary>
        public DateTime? ReleaseEndTime { get; set; }

        /// <summary>
        /// 连乘数
        /// </summary>
        public int? PanelQty { get; set; }
        /// <summary>
        /// Base fields are copied first through base.Copy and the fields declared in this class
        /// after that. A property added here must also be added to this method, or copies will keep
        /// the constructor default.
        /// </summary>
        public void Copy(ProductionTaskDetail srcDetail)
        {
            base.Copy(srcDetail);
            OrderType = srcDetail.OrderType;
            WorkOrderType = srcDetail.WorkOrderType;
            SaleNo = srcDetail.SaleNo;
            MergeOrderAttr = srcDetail.MergeOrderAttr;
            ProcessTechRouteId = srcDetail.ProcessTechRouteId;
            ProcessTechItemCode = srcDetail.ProcessTechItemCode;
            ProcessTechItemName = srcDetail.ProcessTechItemName;
            ItemName = srcDetail.ItemName;
            ProcessTechCode = srcDetail.ProcessTechCode;
            ProcessTechName = srcDetail.ProcessTechName;
            ResourceGroupId = srcDetail.ResourceGroupId;
            OnlineAmount = srcDetail.OnlineAmount;
            SplitAmount = srcDetail.SplitAmount;
            WorkOrder = srcDetail.WorkOrder;
            CombinedWrokCode = srcDetail.CombinedWrokCode;
            CriticalEventFlowId = srcDetail.CriticalEventFlowId;
            ReleaseStartTime = srcDetail.ReleaseStartTime;
            ReleaseEndTime = srcDetail.ReleaseEndTime;
            PanelQty = srcDetail.PanelQty;
        }

        /// <summary>
        /// The clone starts from the constructor defaults and Copy then overwrites them, so any
        /// field neither Copy covers keeps its default value.
        /// </summary>
        public ProductionTaskDetail CopyToNew()
        {
            var clone = new ProductionTaskDetail();
            clone.Copy(this);
            return clone;
        }
    }
    #endregion

    #region ProductionTaskNarrow
    /// <summary>
    /// 齐套任务__用于调度窄带
    /// </summary>
    [Serializable]
    public class ProductionTaskNarrow
    {
        /// <summary>
        /// A lighter record than ProductionTask: an identity, resource, plan number, time span and
        /// status, with no details or sub-resources attached.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// FromDB starts true on every new instance unless a caller sets it otherwise.
        /// </summary>
        public double ResourceID { get; set; }
        /// <summary>
        /// 默认从数据库中取出
        /// </summary>
        public bool FromDB { get; set; } = true;

        /// <summary>
        /// 齐套任务编号
        /// </summary>
        [DisplayConfig("计划编码", 1, TaskDisplayConfig.TASKCONFIG | TaskDisplayConfig.TASKHIGHTLIGHT)]
        public string PlanNo { get; set; }

        /// <summary>
        /// 开始执行时间
        /// </summary>
        public DateTime Start { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime End { get; set; }

        /// <summary>
        /// 完成状态
        /// </summary>
        public TaskPlanStatus Status { get; set; }
    }
    #endregion
}
