/*
 * Holds one order line of a scheduled task: the process step and production order it belongs to,
 * its quantity, timing and batch parameters, delivery and material dates, and its persistence
 * state. A few members are derived rather than stored. PlanAmount converts the raw amount into
 * whole units for mixed items. CaculateItemID and SpecificationModel prefer the mixed item, then
 * the process item, then the order item. RawMaterialDate and EarliestStartDate combine the date
 * fields. Copy duplicates the stored values of another detail field by field, and MarkChanged
 * moves an unchanged row to Modified.
 */
using System;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.Common.Schedulings
{
    [Serializable]
    public class BaseTaskDetail
    {
        /// <summary>任务列表标识</summary>
        public string ID { get; set; }

        /// <summary>任务计划编码</summary>
        public string TaskPlanID { get; set; }

        /// <summary>工艺工序编码</summary>
        public double ProcessTechOrderID { get; set; }

        /// <summary>工艺工序编码描述（只用于Excel导出）</summary>
        public string ProcessTechOrderCode { get; set; }

        /// <summary>前置工艺工序编码</summary>
        public double? NextProceTechOrderID { get; set; }

        /// <summary>工序关系。如果是主工序，关系为NONE，如果是前置工序，与当前工序前后的关系。</summary>
        public ProductRelation? ProductRelation { get; set; }

        /// <summary>
        /// Raw planned amount, returned unchanged by StdPlanAmount and converted by PlanAmount for
        /// mixed items.
        /// </summary>
        protected double planAmount;
        /// <summary>标准计划量</summary>
        public double StdPlanAmount
        {
            get { return planAmount; }
        }

        /// <summary>计划量（内含混装处理）</summary>
        public double PlanAmount
        {
            get
            {
                // For a mixed item the raw amount becomes whole units, rounded up: raw 12 with
                // UnitQTY 5 gives ceil(2.4) = 3. A UnitQTY of 0 gives infinity, or NaN for a raw
                // 0, and Math.Ceiling passes that through. The task's PlanAmount sums these
                // converted values.
                if (this.CombinedItemId > 0)
                    return Math.Ceiling(this.planAmount / this.UnitQTY);
                else
                    return this.planAmount;
            }
            // The setter stores the raw value, so for a mixed item the value read back differs
            // from the one set: set 12 with UnitQTY 5, read 3.
            set { this.planAmount = value; }
        }

        /// <summary>生产订单量</summary>
        public decimal OrderQty { get; set; }

        /// <summary>标准人工工时（sam）</summary>
        public double SAM { get; set; }

        /// <summary>效率</summary>
        public double Eff { get; set; }

        /// <summary>单元数量</summary>
        public double UnitQTY { get; set; }

        /// <summary>是否是主件</summary>
        public bool IsMainItem { get; set; }

        /// <summary>工厂编码</summary>
        public double FactoryID { get; set; }

        /// <summary>销售订单交期</summary>
        public DateTime RequireDelivery { get; set; }

        /// <summary>生产订单交货日期</summary>
        public DateTime PromiseDelivery { get; set; }

        /// <summary>生产订单编码</summary>
        public double ProductOrderID { get; set; }

        /// <summary>生产订单编码文本描述（只用于Excel导出）</summary>
        public string ProductOrderCode { get; set; }

        /// <summary>生产订单状态</summary>
        public ProductOrderState ProductOrderState { get; set; }

        /// <summary>优先级</summary>
        public int Priority { get; set; }

        /// <summary>客户Id </summary>
        public double CustomerId { get; set; }

        /// <summary>车型Id </summary>
        public double? ModelId { get; set; }

        /// <summary>顶级生产订单ID </summary>
        public double TopOrderId { get; set; }

        /// <summary>是否是起始节点 </summary>
        public bool IsStartNode { get; set; }

        /// <summary>是否是结尾节点</summary>
        public bool IsEndNode { get; set; }

        /// <summary>已完成量</summary>
        public double FinishedAmount { get; set; }

        /// <summary>工艺工步Id</summary>
        public double ProcessTechItemId { get; set; }

        /// <summary>生产订单物料Id </summary>
        public double ItemID { get; set; }

        /// <summary>物料编号（生产订单中返回的物料编码）</summary>
        public string ItemCode { get; set; }

        /// <summary>工艺工步的物料编码 先判断是否存在工艺工步的物料 如果有则给工艺工步编码 如果没有给生产订单的物料编码</summary>
        public string ProcessTechItemCode { get; set; }

        /// <summary>物料属性</summary>
        public string ItemExtPropName { get; set; }

        /// <summary>工艺工步参数类型</summary>
        public string TechParamCategory { get; set; }

        /// <summary>插入属性</summary>
        public string InsertProperties { get; set; }

        /// <summary>存在生产订单则为生产订单匹配的工艺工步生成的混装物料Id 不存在生产订单则为通过系统生成的选装物料Id 有可能为0</summary>
        public double CombinedItemId { get; set; }

        /// <summary>通过此属性获取实际排序工序的物料</summary>
        public double CaculateItemID => this.CombinedItemId > 0 ? this.CombinedItemId : (this.ProcessTechItemId > 0 ? this.ProcessTechItemId : this.ItemID);

        /// <summary>工艺物料规格型号</summary>
        public string PTSpecificationModel { get; set; }

        /// <summary>生产订单物料规格型号</summary>
        public string PoSpecificationModel { get; set; }

        /// <summary>混装物料规格型号</summary>
        public string ComSpecificationModel { get; set; }

        /// <summary>使用的物料规格型号</summary>
        public string SpecificationModel => this.CombinedItemId > 0 ?
               this.ComSpecificationModel : (this.ProcessTechItemId > 0 ? this.PTSpecificationModel : this.PoSpecificationModel);

        /// <summary>转运批量</summary>
        public int TransferBatch { get; set; }

        /// <summary>转运时间</summary>
        public int TransportTime { get; set; }

        /// <summary>批量比</summary>
        public int BatchRatio { get; set; }

        /// <summary>末道输送批量 </summary>
        public int EndTransferBatch { get; set; }

        /// <summary>算法标识</summary>
        public AlgorithmMarking AlgorithmMarking { get; set; }

        /// <summary>对应工艺工步类型Id</summary>
        public double ProcessTechTypeId { get; set; }

        /// <summary>对应工艺工步Id</summary>
        public double ProcessTechID { get; set; }

        /// <summary>齐套日期（等料期）计划中取自用户输入，在生产订单中，取齐套日期</summary>
        public DateTime? PlanRawMaterialDate { get; set; }

        /// <summary>
        /// Order-side material date. RawMaterialDate returns it only while PlanRawMaterialDate is
        /// null, and the setter writes only this field. Setting RawMaterialDate therefore has no
        /// visible effect while a plan date exists.
        /// </summary>
        protected DateTime? rawMaterialDate = null;
        /// <summary>物料到期日，物料齐套时考虑</summary>
        public DateTime? RawMaterialDate
        {
            get
            {
                if (PlanRawMaterialDate != null)
                    return PlanRawMaterialDate;
                else
                    return rawMaterialDate;
            }
            set
            {
                rawMaterialDate = value;
            }
        }

        /// <summary>关键零件的最晚结束时间</summary>
        public DateTime? CruxCompleteDate { get; set; }

        /// <summary>最早开始时间 </summary>
        public DateTime? EarliestStartDate
        {
            get
            {
                // Returns the later of CruxCompleteDate and RawMaterialDate when both exist,
                // otherwise whichever one exists, or null when neither does. The RawMaterialDate
                // used here already prefers the plan date.
                return CruxCompleteDate.HasValue && RawMaterialDate.HasValue ?
                    (new DateTime?(CruxCompleteDate.Value > RawMaterialDate.Value ? CruxCompleteDate.Value : RawMaterialDate.Value))
                    : !CruxCompleteDate.HasValue ? RawMaterialDate : CruxCompleteDate;
            }
        }

        /// <summary>
        /// Public setter, unlike on the task, so callers can set any state directly as well as
        /// through MarkChanged.
        /// </summary>
        public DBOperateType OperateType { get; set; }

        /// <summary> 标记为已改变是使用  </summary>
        public void MarkChanged()
        {
            // Only UnChanged moves to Modified. Any other state, such as Delete, is kept.
            if (OperateType == DBOperateType.UnChanged)
                OperateType = DBOperateType.Modified;
        }

        /// <summary>
        /// The derived members are not copied. They recompute from the copied raw fields, so the
        /// copy reports the same PlanAmount, CaculateItemID, SpecificationModel and dates as the
        /// source.
        /// </summary>
        public void Copy(BaseTaskDetail srcDetail)
        {
            this.ID = srcDetail.ID;
            this.TaskPlanID = srcDetail.TaskPlanID;
            this.ProcessTechOrderID = srcDetail.ProcessTechOrderID;
            this.ProcessTechOrderCode = srcDetail.ProcessTechOrderCode;
            this.NextProceTechOrderID = srcDetail.NextProceTechOrderID;
            this.ProductRelation = srcDetail.ProductRelation;
            // The raw amount is copied, so for a mixed item with raw 25 and UnitQTY 10 the copy
            // also holds 25 and reports ceil(25 / 10) = 3.
            this.planAmount = srcDetail.StdPlanAmount;
            this.OrderQty = srcDetail.OrderQty;
            this.SAM = srcDetail.SAM;
            this.Eff = srcDetail.Eff;
            this.UnitQTY = srcDetail.UnitQTY;
            this.IsMainItem = srcDetail.IsMainItem;
            this.FactoryID = srcDetail.FactoryID;
            this.RequireDelivery = srcDetail.RequireDelivery;
            this.PromiseDelivery = srcDetail.PromiseDelivery;
            this.ProductOrderID = srcDetail.ProductOrderID;
            this.ProductOrderCode = srcDetail.ProductOrderCode;
            this.ProductOrderState = srcDetail.ProductOrderState;
            this.Priority = srcDetail.Priority;
            this.CustomerId = srcDetail.CustomerId;
            this.ModelId = srcDetail.ModelId;
            this.TopOrderId = srcDetail.TopOrderId;
            this.IsStartNode = srcDetail.IsStartNode;
            this.IsEndNode = srcDetail.IsEndNode;
            this.FinishedAmount = srcDetail.FinishedAmount;
            this.ProcessTechItemId = srcDetail.ProcessTechItemId;
            this.ItemID = srcDetail.ItemID;
            this.ItemCode = srcDetail.ItemCode;
            this.ProcessTechItemCode = srcDetail.ProcessTechItemCode;
            this.ItemExtPropName = srcDetail.ItemExtPropName;
            this.TechParamCategory = srcDetail.TechParamCategory;
            this.InsertProperties = srcDetail.InsertProperties;
            this.CombinedItemId = srcDetail.CombinedItemId;
            this.PTSpecificationModel = srcDetail.PTSpecificationModel;
            this.PoSpecificationModel = srcDetail.PoSpecificationModel;
            this.ComSpecificationModel = srcDetail.ComSpecificationModel;
            this.TransferBatch = srcDetail.TransferBatch;
            this.TransportTime = srcDetail.TransportTime;
            this.BatchRatio = srcDetail.BatchRatio;
            this.EndTransferBatch = srcDetail.EndTransferBatch;
            this.AlgorithmMarking = srcDetail.AlgorithmMarking;
            this.ProcessTechTypeId = srcDetail.ProcessTechTypeId;
            this.ProcessTechID = srcDetail.ProcessTechID;
            // The raw field is read here on purpose. Copying srcDetail.RawMaterialDate instead
            // would put the plan date into the order-side field whenever a plan date is set.
            this.rawMaterialDate = srcDetail.rawMaterialDate;
            this.PlanRawMaterialDate = srcDetail.PlanRawMaterialDate;
            this.CruxCompleteDate = srcDetail.CruxCompleteDate;
            this.OperateType = srcDetail.OperateType;
        }

    }
}
