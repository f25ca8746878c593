/*
 * Holds the original barcodes linked to a rework or repair work order and the types used to show
 * and search them. CodeState marks whether a barcode row is linked yet; UnionBarcode is the stored
 * root entity with a work order reference, the barcode text and that state. UnionBarcodeCore is an
 * abstract base carrying the string fields of a view, and UnionBarcodeViewCriteria holds the
 * filter values for querying it.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Reworks
{
    /// <summary>
    /// 条码关联状态
    /// </summary>
    public enum CodeState
    {
        /// <summary>
        /// Unassociated is 0 and therefore default(CodeState); Associated is 1.
        /// </summary>
        [Label("未关联")]
        Unassociated = 0,
        [Label("已关联")]
        Associated = 1,
    }

    /// <summary>
    /// 来源关联条码：返工/维修工单关联的原条码（表 BC_UNION_BARCODE，映射见 UnionBarcodeConfig）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("来源关联条码")]
    public class UnionBarcode : DataEntity
    {
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<UnionBarcode>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable double id; WorkOrderProperty below is the entity side of the same link.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)this.GetRefId(WorkOrderIdProperty); }
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<UnionBarcode>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        [Label("原条码")]
        public static readonly Property<string> OriginalBarcodeProperty = P<UnionBarcode>.Register(e => e.OriginalBarcode);
        /// <summary>
        /// Free text; this class applies no format check to it.
        /// </summary>
        public string OriginalBarcode
        {
            get { return GetProperty(OriginalBarcodeProperty); }
            set { SetProperty(OriginalBarcodeProperty, value); }
        }

        [Label("关联状态")]
        public static readonly Property<CodeState> CodeStateProperty = P<UnionBarcode>.Register(e => e.CodeState);
        /// <summary>
        /// Non-nullable, so every row carries one of the two states.
        /// </summary>
        public CodeState CodeState
        {
            get { return GetProperty(CodeStateProperty); }
            set { SetProperty(CodeStateProperty, value); }
        }
    }

    /// <summary>
    /// 来源关联条码视图的公共部分（工单号、产品编码、条码、检验单号、结果）
    /// </summary>
    [Serializable]
    public abstract class UnionBarcodeCore : DataEntity
    {
        /// <summary>
        /// The class is abstract and has no RootEntity attribute, so it serves only as a base for
        /// concrete view entities, which inherit these five fields.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<UnionBarcodeCore>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        [Label("产品编码")]
        public static readonly Property<string> ItemNoProperty = P<UnionBarcodeCore>.Register(e => e.ItemNo);
        public string ItemNo
        {
            get { return GetProperty(ItemNoProperty); }
            set { SetProperty(ItemNoProperty, value); }
        }

        [Label("条码")]
        public static readonly Property<string> BarcodeProperty = P<UnionBarcodeCore>.Register(e => e.Barcode);
        public string Barcode
        {
            get { return GetProperty(BarcodeProperty); }
            set { SetProperty(BarcodeProperty, value); }
        }

        /// <summary>
        /// InspetNo is spelled this way in the property, its registration and the criteria class
        /// alike; a rename must change all of them together.
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> InspetNoProperty = P<UnionBarcodeCore>.Register(e => e.InspetNo);
        public string InspetNo
        {
            get { return GetProperty(InspetNoProperty); }
            set { SetProperty(InspetNoProperty, value); }
        }

        /// <summary>
        /// A string, not an enum, so any text is accepted as the result.
        /// </summary>
        [Label("结果")]
        public static readonly Property<string> ResultProperty = P<UnionBarcodeCore>.Register(e => e.Result);
        public string Result
        {
            get { return GetProperty(ResultProperty); }
            set { SetProperty(ResultProperty, value); }
        }
    }

    /// <summary>
    /// 来源关联条码视图查询
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("来源关联条码查询")]
    public class UnionBarcodeViewCriteria : Criteria
    {
        /// <summary>
        /// Each property is a filter value. WorkOrderNo, InspetNo and Barcode repeat names from
        /// UnionBarcodeCore but are registered on this class, so they are separate properties from
        /// the view's.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<UnionBarcodeViewCriteria>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        [Label("检验单号")]
        public static readonly Property<string> InspetNoProperty = P<UnionBarcodeViewCriteria>.Register(e => e.InspetNo);
        public string InspetNo
        {
            get { return GetProperty(InspetNoProperty); }
            set { SetProperty(InspetNoProperty, value); }
        }

        [Label("条码")]
        public static readonly Property<string> BarcodeProperty = P<UnionBarcodeViewCriteria>.Register(e => e.Barcode);
        public string Barcode
        {
            get { return GetProperty(BarcodeProperty); }
            set { SetProperty(BarcodeProperty, value); }
        }
    }
}
