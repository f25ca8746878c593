/*
 * Defines the recheck inspection bill entity and its table mapping. Managed properties, registered
 * through P<RecheckInspBill>, hold the source inspection log id, the receive-record number,
 * nullable supplier, customer and warehouse references, and a lazily loaded detail list.
 * BillDetails and ContextSourceId override base bill members, so shared bill logic treats
 * DetailList as the details and InspLogId as the source. RecheckInspBillConfig maps all properties
 * to QMS_RECHECK_INSP_BILL except the failed-list auditors display property.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Prints;

using CYVIVO.Core.Inspections;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using Warehouse = CYVIVO.Warehouses.Warehouse;


namespace CYVIVO.Recheck.RecheckInspBills
{
    /// <summary>
    /// 超期复检单：库存超期物料报检后生成，检验明细见 DetailList
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("超期复检")]
    [DisplayMember("No")]
    [EntityWithConfig(typeof(NoConfig))]
    [BillPrintable(typeof(RecheckInspBillPrintable))]
    public class RecheckInspBill : BillBase
    {
        /// <summary>
        /// 新单据的检验类型为复检
        /// </summary>
        public RecheckInspBill()
        {
            // Set in the constructor, so every new bill carries the 复检 type. The controller's
            // audit event handlers act only on events of this inspection type.
            base.InspectionType = InspectionType.复检;
        }

        /// <summary>
        /// 报检记录Id（库存复检记录）
        /// </summary>
        [Label("报检Id")]
        public static readonly Property<double?> InspLogIdProperty = P<RecheckInspBill>.Register(e => e.InspLogId);
        /// <summary>
        /// Null when the bill has no source log. ContextSourceId turns null into 0.
        /// </summary>
        public double? InspLogId
        {
            get { return GetProperty(InspLogIdProperty); }
            set { SetProperty(InspLogIdProperty, value); }
        }

        /// <summary>
        /// 报检单号（库存复检单号）
        /// </summary>
        [Label("报检单号")]
        public static readonly Property<string> ReceiveRecordNoProperty = P<RecheckInspBill>.Register(e => e.ReceiveRecordNo);
        public string ReceiveRecordNo
        {
            get { return GetProperty(ReceiveRecordNoProperty); }
            set { SetProperty(ReceiveRecordNoProperty, value); }
        }

        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<RecheckInspBill>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// This is the id half of a reference pair. SupplierProperty below is registered against
        /// this id property, so the Supplier entity is resolved from this value, and null means no
        /// supplier.
        /// </summary>
        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<RecheckInspBill>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<RecheckInspBill>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// Same id/entity pairing as the supplier: CustomerProperty resolves through this id.
        /// </summary>
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<RecheckInspBill>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<RecheckInspBill>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Same pairing for the warehouse. Warehouse is the aliased CYVIVO.Warehouses type.
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<RecheckInspBill>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 检验明细
        /// </summary>
        [Label("检验明细")]
        public static readonly ListProperty<EntityList<RecheckInspBillDetail>> DetailListProperty = P<RecheckInspBill>.RegisterList(e => e.DetailList);
        public EntityList<RecheckInspBillDetail> DetailList
        {
            // Loaded on first access. The controller's MatchBillResult iterates this list, which
            // triggers the load.
            get { return GetLazyList(DetailListProperty); }
        }

        /// <summary>
        /// 通用单据逻辑使用的明细
        /// </summary>
        public override EntityList BillDetails
        {
            // Returns the same lazy list, so edits through either property affect one collection.
            get { return DetailList; }
        }

        /// <summary>
        /// 来源为报检记录
        /// </summary>
        public override double ContextSourceId
        {
            // A bill with no InspLogId reports 0 as its source.
            get { return this.InspLogId ?? 0; }
        }
    }

    internal class RecheckInspBillConfig : EntityConfig<RecheckInspBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_RECHECK_INSP_BILL").MapAllProperties();
            // Excluded from column mapping; otherwise MapAllProperties would map this display-only
            // property to a table column.
            Meta.Property(RecheckInspBill.FailedListAuditorsDisplayProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
