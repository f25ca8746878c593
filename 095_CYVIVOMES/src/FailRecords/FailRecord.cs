/*
 * Defines a stored fail record that links an item, a work order and a product batch, and holds a
 * defect count, a description and a reason. Each link is a pair of static registrations: an id
 * descriptor from RegisterRefId, and an entity descriptor from RegisterRef that is built on that
 * id descriptor, so the id and the entity read and write one link. Plain values use GetProperty
 * and SetProperty with their own descriptors. FailRecordConfig ties the class to its table.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.FailProcess.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.FailRecords
{
    /// <summary>
    /// 不良记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("不良记录")]
    [CriteriaQuery]
    public class FailRecord : DataEntity
    {
        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<FailRecord>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// Built on ItemIdProperty, so Item navigates through the same id that ItemId reads and
        /// writes.
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ItemProperty = P<FailRecord>.RegisterRef(e => e.Item, ItemIdProperty);

        public double? ItemId
        {
            // The cast to double? lets a missing item id come back as null.
            get { return (double?)GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        public Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<FailRecord>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<FailRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// Unlike ItemId and ProductBatchId, this id is a non-nullable double, so the record is
        /// typed to always name a work order, and the cast below has no null case.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }

        public WorkOrder WorkOrder
        {
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }
        /// <summary>
        /// 不良批次号
        /// </summary>
        [Label("不良批次")]
        public static readonly IRefIdProperty ProductBatchIdProperty = P<FailRecord>.RegisterRefId(e => e.ProductBatchId, ReferenceType.Normal);

        /// <summary>
        /// The batch link targets the FailProcessProductBatchViewModel type, so navigating
        /// ProductBatch yields that model's shape.
        /// </summary>
        public static readonly RefEntityProperty<FailProcessProductBatchViewModel> ProductBatchProperty = P<FailRecord>.RegisterRef(e => e.ProductBatch, ProductBatchIdProperty);

        public double? ProductBatchId
        {
            get { return (double?)GetRefId(ProductBatchIdProperty); }
            set { this.SetRefId(ProductBatchIdProperty, value); }
        }

        public FailProcessProductBatchViewModel ProductBatch
        {
            get { return this.GetRefEntity(ProductBatchProperty); }
            set { this.SetRefEntity(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 不良数量
        /// </summary>
        [Label("不良数量")]
        public static readonly Property<int?> PoorQtyProperty = P<FailRecord>.Register(e => e.PoorQty);

        /// <summary>
        /// Nullable, so a record can exist with no defect count; code that sums counts must handle
        /// null apart from zero.
        /// </summary>
        public int? PoorQty
        {
            get { return GetProperty(PoorQtyProperty); }
            set { this.SetProperty(PoorQtyProperty, value); }
        }
        /// <summary>
        /// 不良描述
        /// </summary>
        [Label("不良描述")]
        public static readonly Property<string> PoorDescProperty = P<FailRecord>.Register(e => e.PoorDesc);

        public string PoorDesc
        {
            get { return GetProperty(PoorDescProperty); }
            set { this.SetProperty(PoorDescProperty, value); }
        }

        /// <summary>
        /// 不合格原因
        /// </summary>
        [Label("不合格原因")]
        public static readonly Property<FailReasonType?> FailReasonProperty = P<FailRecord>.Register(e => e.FailReason);

        /// <summary>
        /// The nullable enum keeps "no reason set" distinct from every FailReasonType member.
        /// </summary>
        public FailReasonType? FailReason
        {
            get { return GetProperty(FailReasonProperty); }
            set { this.SetProperty(FailReasonProperty, value); }
        }
    }

    internal class FailRecordConfig : EntityConfig<FailRecord>
    {
        /// <summary>
        /// The table name MES_FAIL_RECORD is a fixed literal here, so renaming the class does not
        /// change where rows are mapped.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_FAIL_RECORD").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
