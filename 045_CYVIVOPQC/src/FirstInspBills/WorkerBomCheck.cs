/*
 * Declares the root entity that records one worker check of a loaded BOM line against a work
 * order, plus its config class that maps it to table PQC_WO_BOM_CHECK. It stores a batch number, a
 * remark and a nullable check result. It also holds three references, to the work order, the
 * first-inspection bill and the work order BOM line, each stored as a double id plus an entity
 * property registered on that id. Five read-only view properties pull the item code, name and
 * state and the single and required quantities through the WorkOrderBom reference, so they reflect
 * whichever BOM line WorkOrderBomId points to.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;


namespace CYVIVO.PQC.FirstInspBills
{
    ///<summary>
    ///工人上料后核对
    ///</summary>
    [LabelAttribute("Bom核对")]
    [DisplayMemberAttribute("BatchNo")]
    [RootEntityAttribute]
    [Serializable]
    public class WorkerBomCheck : DataEntity
    {
        /// <summary>
        /// 属性--BatchNo
        /// </summary>
        [LabelAttribute("批次号")]
        public static readonly Property<string> BatchNoProperty = P<WorkerBomCheck>.Register(e => e.BatchNo);
        /// <summary>
        /// Batch number, also named as the display member by DisplayMemberAttribute.
        /// </summary>
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { this.SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// 属性--Remark
        /// </summary>
        [LabelAttribute("处理情况")]
        public static readonly Property<string> RemarkProperty = P<WorkerBomCheck>.Register(e => e.Remark);
        /// <summary>
        /// Free-text handling note entered with the check.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 属性--WorkOrderId
        /// </summary>
        [LabelAttribute("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkerBomCheck>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.General);
        /// <summary>
        /// Work order id; unlike in the child link entity, the ids here go through the nullable
        /// ref-id accessors and are cast to double.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefNullableId(WorkOrderIdProperty); }
            set { this.SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 属性--WorkOrder
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Core.WorkOrders.WorkOrder> WorkOrderProperty = P<WorkerBomCheck>.RegisterRef<CYVIVO.Core.WorkOrders.WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// Work order entity resolved from WorkOrderIdProperty.
        /// </summary>
        public CYVIVO.Core.WorkOrders.WorkOrder WorkOrder
        {
            get { return GetRefEntity<CYVIVO.Core.WorkOrders.WorkOrder>(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 属性--FirstInspBillId
        /// </summary>
        [LabelAttribute("首检单")]
        public static readonly IRefIdProperty FirstInspBillIdProperty = P<WorkerBomCheck>.RegisterRefId<double>(e => e.FirstInspBillId, ReferenceType.General);
        /// <summary>
        /// Links the check to a first-inspection bill with a General reference, so the bill is not
        /// registered as the parent of this root entity.
        /// </summary>
        public double FirstInspBillId
        {
            get { return (double)GetRefNullableId(FirstInspBillIdProperty); }
            set { this.SetRefNullableId(FirstInspBillIdProperty, value); }
        }

        /// <summary>
        /// 属性--FirstInspBill
        /// </summary>
        public static readonly RefEntityProperty<FirstInspBill> FirstInspBillProperty = P<WorkerBomCheck>.RegisterRef<FirstInspBill>(e => e.FirstInspBill, FirstInspBillIdProperty);
        /// <summary>
        /// Bill entity resolved from FirstInspBillIdProperty.
        /// </summary>
        public FirstInspBill FirstInspBill
        {
            get { return GetRefEntity<FirstInspBill>(FirstInspBillProperty); }
            set { this.SetRefEntity(FirstInspBillProperty, value); }
        }

        /// <summary>
        /// 属性--CheckResult
        /// </summary>
        [LabelAttribute("核对结果")]
        public static readonly Property<bool?> CheckResultProperty = P<WorkerBomCheck>.Register(e => e.CheckResult);
        /// <summary>
        /// Check result as a nullable bool, so a check can stand with no outcome recorded as well
        /// as with true or false.
        /// </summary>
        public bool? CheckResult
        {
            get { return GetProperty(CheckResultProperty); }
            set { this.SetProperty(CheckResultProperty, value); }
        }

        /// <summary>
        /// 属性--WorkOrderBomId
        /// </summary>
        [LabelAttribute("工单Bom")]
        public static readonly IRefIdProperty WorkOrderBomIdProperty = P<WorkerBomCheck>.RegisterRefId<double>(e => e.WorkOrderBomId, ReferenceType.General);
        /// <summary>
        /// Id of the work order BOM line being checked; every view property below reads through
        /// this reference.
        /// </summary>
        public double WorkOrderBomId
        {
            get { return (double)GetRefNullableId(WorkOrderBomIdProperty); }
            set { this.SetRefNullableId(WorkOrderBomIdProperty, value); }
        }

        /// <summary>
        /// 属性--WorkOrderBom
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Core.WorkOrders.WorkOrderBom> WorkOrderBomProperty = P<WorkerBomCheck>.RegisterRef<CYVIVO.Core.WorkOrders.WorkOrderBom>(e => e.WorkOrderBom, WorkOrderBomIdProperty);
        /// <summary>
        /// BOM line entity that the five view properties navigate from.
        /// </summary>
        public CYVIVO.Core.WorkOrders.WorkOrderBom WorkOrderBom
        {
            get { return GetRefEntity<CYVIVO.Core.WorkOrders.WorkOrderBom>(WorkOrderBomProperty); }
            set { this.SetRefEntity(WorkOrderBomProperty, value); }
        }

        /// <summary>
        /// 属性--WorkOrderBomItemCode
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<string> WorkOrderBomItemCodeProperty = P<WorkerBomCheck>.RegisterView<string>(e => e.WorkOrderBomItemCode, p => p.WorkOrderBom.Item.Code);
        /// <summary>
        /// Read-only view of WorkOrderBom.Item.Code; there is no setter, so the value comes only
        /// from the referenced BOM item.
        /// </summary>
        public string WorkOrderBomItemCode
        {
            get { return GetProperty(WorkOrderBomItemCodeProperty); }
        }

        /// <summary>
        /// 属性--WorkOrderBomItemName
        /// </summary>
        [LabelAttribute("物料名称")]
        public static readonly Property<string> WorkOrderBomItemNameProperty = P<WorkerBomCheck>.RegisterView<string>(e => e.WorkOrderBomItemName, p => p.WorkOrderBom.Item.Name);
        /// <summary>
        /// Item name, read through the same WorkOrderBom.Item path as the code.
        /// </summary>
        public string WorkOrderBomItemName
        {
            get { return GetProperty(WorkOrderBomItemNameProperty); }
        }

        /// <summary>
        /// 属性--WorkOrderBomSingleQty
        /// </summary>
        [LabelAttribute("单机定额")]
        public static readonly Property<string> WorkOrderBomSingleQtyProperty = P<WorkerBomCheck>.RegisterView<string>(e => e.WorkOrderBomSingleQty, p => p.WorkOrderBom.SingleQty);
        /// <summary>
        /// Single-unit quota read from WorkOrderBom.SingleQty and exposed as a string.
        /// </summary>
        public string WorkOrderBomSingleQty
        {
            get { return GetProperty(WorkOrderBomSingleQtyProperty); }
        }

        /// <summary>
        /// 属性--WorkOrderBomRequireQty
        /// </summary>
        [LabelAttribute("需求量")]
        public static readonly Property<string> WorkOrderBomRequireQtyProperty = P<WorkerBomCheck>.RegisterView<string>(e => e.WorkOrderBomRequireQty, p => p.WorkOrderBom.RequireQty);
        /// <summary>
        /// Required quantity read from WorkOrderBom.RequireQty, also exposed as a string.
        /// </summary>
        public string WorkOrderBomRequireQty
        {
            get { return GetProperty(WorkOrderBomRequireQtyProperty); }
        }

        /// <summary>
        /// 属性--WorkOrderBomItemState
        /// </summary>
        [LabelAttribute("物料状态")]
        public static readonly Property<State> WorkOrderBomItemStateProperty = P<WorkerBomCheck>.RegisterView<State>(e => e.WorkOrderBomItemState, p => p.WorkOrderBom.Item.State);
        /// <summary>
        /// State of the BOM item, read through WorkOrderBom.Item.
        /// </summary>
        public State WorkOrderBomItemState
        {
            get { return GetProperty(WorkOrderBomItemStateProperty); }
        }
    }
}
/// <summary>
///WorkerBomCheck元数据配置类
/// </summary>
namespace CYVIVO.PQC.FirstInspBills
{
    internal class WorkerBomCheckConfig : EntityConfig<WorkerBomCheck>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_WO_BOM_CHECK").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
