/*
 * A view model for an unqualified-product record that refers to an item, a work order and a failed
 * product batch. It also holds the failed quantity, a description and a reason. Each reference is
 * registered twice: once as an ID property and once as an entity property bound to that ID, so
 * that the getters read through the same stored reference.
 */
using System;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.FailProcess.ViewModels;
using CYVIVO.ObjectModel;
namespace CYVIVO.MES.FailRecords
{
    /// <summary>不良记录视图</summary>
    [Serializable]
    [RootEntity]
    [Label("不良记录视图")]
    public class FailRecordViewModel: ViewModel
    {
		/// <summary>产品编码Id</summary>
        [Label("产品编码")]
		public static readonly IRefIdProperty ItemIdProperty = P<FailRecordViewModel>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>产品编码</summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<FailRecordViewModel>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>产品编码</summary>
        public double? ItemId
        {
            // The stored ID is cast to double?, so an unset reference reads as null.
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>产品编码</summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
		/// <summary>工单号Id</summary>
        [Label("工单号")]
		public static readonly IRefIdProperty WorkOrderIdProperty = P<FailRecordViewModel>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>工单号</summary>
		public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<FailRecordViewModel>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>工单号</summary>
        public double WorkOrderId
        {
            // Unlike ItemId and ProductBatchId, this ID is exposed as a non-nullable double and
            // cast directly from the stored value.
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>工单号</summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity<WorkOrder>(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
		/// <summary>不良批次Id</summary>
        [Label("不良批次")]
		public static readonly IRefIdProperty ProductBatchIdProperty = P<FailRecordViewModel>.RegisterRefId<double>(e => e.ProductBatchId);
        /// <summary>不良批次</summary>
		public static readonly RefEntityProperty<FailProcessProductBatchViewModel> ProductBatchProperty = P<FailRecordViewModel>.RegisterRef<FailProcessProductBatchViewModel>(e => e.ProductBatch, ProductBatchIdProperty);
        /// <summary>不良批次</summary>
        public double? ProductBatchId
        {
            get { return (double?)GetRefId(ProductBatchIdProperty); }
            set { SetRefId(ProductBatchIdProperty, value); }
        }
        /// <summary>不良批次</summary>
        public FailProcessProductBatchViewModel ProductBatch
        {
            get { return GetRefEntity<FailProcessProductBatchViewModel>(ProductBatchProperty); }
            set { SetRefEntity(ProductBatchProperty, value); }
        }
		/// <summary>不良数量</summary>
        [Label("不良数量")]
		public static readonly Property<int?> PoorQtyProperty = P<FailRecordViewModel>.Register(e => e.PoorQty);
        /// <summary>不良数量</summary>
        public int? PoorQty
        {
            // Nullable, so an unset failed quantity reads as null and not as 0.
            get { return GetProperty(PoorQtyProperty); }
            set { SetProperty(PoorQtyProperty, value); }
        }
		/// <summary>不良描述</summary>
        [Label("不良描述")]
		public static readonly Property<string> PoorDescProperty = P<FailRecordViewModel>.Register(e => e.PoorDesc);
        /// <summary>不良描述</summary>
        public string PoorDesc
        {
            get { return GetProperty(PoorDescProperty); }
            set { SetProperty(PoorDescProperty, value); }
        }
		/// <summary>不合格原因</summary>
        [Label("不合格原因")]
		public static readonly Property<FailReasonType?> FailReasonProperty = P<FailRecordViewModel>.Register(e => e.FailReason);
        /// <summary>不合格原因</summary>
        public FailReasonType? FailReason
        {
            // Nullable, so a record can carry no reason at all.
            get { return GetProperty(FailReasonProperty); }
            set { SetProperty(FailReasonProperty, value); }
        }
    }
}
