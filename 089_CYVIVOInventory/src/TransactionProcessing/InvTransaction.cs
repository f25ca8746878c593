/*
 * Declares the persisted inventory transaction record on top of BaseTransaction and maps it to the
 * INV_TRANSACTION table. Every field follows one pattern: a static descriptor registered through
 * P<InvTransaction> carries the label, and the instance property reads and writes through
 * GetProperty/SetProperty, or through the reference accessors for the supplier. The added fields
 * hold supplier, customer and organisation, purchase-order links, ERP numbers, purchase unit and
 * conversion data, from and to areas, unit and an upload flag. Many of them share names with
 * InvTransactionData members. One field is a read-only view over the linked Transaction.
 */
using System;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 库存交易记录
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("库存交易")]
    public class InvTransaction : BaseTransaction
    {
        #region Property

        /// <summary>
        /// SupplierId is registered as a reference id with ReferenceType.None and paired with the
        /// Supplier reference below, so the id and the Supplier entity share one descriptor.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<InvTransaction>.RegisterRefId(e => e.SupplierId, ReferenceType.None);
        public double? SupplierId
        {
            // SupplierId is nullable, so a transaction without a supplier reads as null, not 0.
            get { return GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// The Supplier reference is registered against SupplierIdProperty, so the entity accessor
        /// and the id accessor use the same id property.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<InvTransaction>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// The mark is kept as a SpecialTransMark value; members 5 to 17 of that enum carry no
        /// label.
        /// </summary>
        [Label("特殊标记")]
        public static readonly Property<SpecialTransMark> SpecialTransMarkProperty = P<InvTransaction>.Register(e => e.SpecialTransMark);
        public SpecialTransMark SpecialTransMark
        {
            get { return GetProperty(SpecialTransMarkProperty); }
            set { SetProperty(SpecialTransMarkProperty, value); }
        }

        [Label("订单号")]
        public static readonly Property<string> OrderNoProperty = P<InvTransaction>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// SourceBillNo is the source bill number as text. It is separate from the inherited
        /// BillNo, which is the column the config indexes.
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceBillNoProperty = P<InvTransaction>.Register(e => e.SourceBillNo);
        public string SourceBillNo
        {
            get { return GetProperty(SourceBillNoProperty); }
            set { SetProperty(SourceBillNoProperty, value); }
        }

        /// <summary>
        /// EnterpriseId and CustomerId are plain nullable values, not references like SupplierId,
        /// so no related entity can be loaded through them.
        /// </summary>
        [Label("组织")]
        public static readonly Property<double?> EnterpriseIdProperty = P<InvTransaction>.Register(e => e.EnterpriseId);
        public double? EnterpriseId
        {
            get { return GetProperty(EnterpriseIdProperty); }
            set { SetProperty(EnterpriseIdProperty, value); }
        }

        [Label("客户")]
        public static readonly Property<double?> CustomerIdProperty = P<InvTransaction>.Register(e => e.CustomerId);
        public double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// The purchase-order link is made of nullable numeric ids for the order, line, shipment
        /// line and distribution, plus text numbers for the order and the line. Any of these may be
        /// null.
        /// </summary>
        [Label("采购订单ID")]
        public static readonly Property<double?> PoIdProperty = P<InvTransaction>.Register(e => e.PoId);
        public double? PoId
        {
            get { return GetProperty(PoIdProperty); }
            set { SetProperty(PoIdProperty, value); }
        }

        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<InvTransaction>.Register(e => e.PoNo);
        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        [Label("采购订单行ID")]
        public static readonly Property<double?> PoLineIdProperty = P<InvTransaction>.Register(e => e.PoLineId);
        public double? PoLineId
        {
            get { return GetProperty(PoLineIdProperty); }
            set { SetProperty(PoLineIdProperty, value); }
        }

        [Label("采购订单行号")]
        public static readonly Property<string> PoLineNoProperty = P<InvTransaction>.Register(e => e.PoLineNo);
        public string PoLineNo
        {
            get { return GetProperty(PoLineNoProperty); }
            set { SetProperty(PoLineNoProperty, value); }
        }

        [Label("采购订单发运行ID")]
        public static readonly Property<double?> PoLinelocationIdProperty = P<InvTransaction>.Register(e => e.PoLinelocationId);
        public double? PoLinelocationId
        {
            get { return GetProperty(PoLinelocationIdProperty); }
            set { SetProperty(PoLinelocationIdProperty, value); }
        }

        [Label("采购订单分配ID")]
        public static readonly Property<double?> PodistributionIdProperty = P<InvTransaction>.Register(e => e.PodistributionId);
        public double? PodistributionId
        {
            get { return GetProperty(PodistributionIdProperty); }
            set { SetProperty(PodistributionIdProperty, value); }
        }

        [Label("供应商地址")]
        public static readonly Property<string> SupplierAddressProperty = P<InvTransaction>.Register(e => e.SupplierAddress);
        public string SupplierAddress
        {
            get { return GetProperty(SupplierAddressProperty); }
            set { SetProperty(SupplierAddressProperty, value); }
        }

        [Label("前置ERP单号")]
        public static readonly Property<string> PreErpNoProperty = P<InvTransaction>.Register(e => e.PreErpNo);
        public string PreErpNo
        {
            get { return GetProperty(PreErpNoProperty); }
            set { SetProperty(PreErpNoProperty, value); }
        }

        /// <summary>
        /// ERP单号
        /// </summary>
        [Label("ERP单号")]
        public static readonly Property<string> ErpNoProperty = P<InvTransaction>.Register(e => e.ErpNo);
        public string ErpNo
        {
            get { return GetProperty(ErpNoProperty); }
            set { SetProperty(ErpNoProperty, value); }
        }

        /// <summary>
        /// ERP明细Id
        /// </summary>
        [Label("ERP明细Id")]
        public static readonly Property<string> ErpDetailIdProperty = P<InvTransaction>.Register(e => e.ErpDetailId);
        /// <summary>
        /// ERP numbers and ids are stored as text, unlike the numeric purchase-order ids.
        /// </summary>
        public string ErpDetailId
        {
            get { return GetProperty(ErpDetailIdProperty); }
            set { SetProperty(ErpDetailIdProperty, value); }
        }

        [Label("前置ERP单据ID")]
        public static readonly Property<string> PreErpIdProperty = P<InvTransaction>.Register(e => e.PreErpId);
        public string PreErpId
        {
            get { return GetProperty(PreErpIdProperty); }
            set { SetProperty(PreErpIdProperty, value); }
        }

        [Label("采购单位")]
        public static readonly Property<string> PurchaseUnitProperty = P<InvTransaction>.Register(e => e.PurchaseUnit);
        public string PurchaseUnit
        {
            get { return GetProperty(PurchaseUnitProperty); }
            set { SetProperty(PurchaseUnitProperty, value); }
        }

        /// <summary>
        /// PurchaseQty can be null, but ConvertFigre is a non-nullable decimal and always has a
        /// value.
        /// </summary>
        [Label("采购数量")]
        public static readonly Property<decimal?> PurchaseQtyProperty = P<InvTransaction>.Register(e => e.PurchaseQty);
        public decimal? PurchaseQty
        {
            get { return GetProperty(PurchaseQtyProperty); }
            set { SetProperty(PurchaseQtyProperty, value); }
        }

        [Label("换算系数")]
        public static readonly Property<decimal> ConvertFigreProperty = P<InvTransaction>.Register(e => e.ConvertFigre);
        public decimal ConvertFigre
        {
            get { return GetProperty(ConvertFigreProperty); }
            set { SetProperty(ConvertFigreProperty, value); }
        }

        /// <summary>
        /// Both areas are nullable here, whereas InvCollectData.ToAreaId is a non-nullable double.
        /// </summary>
        [Label("来源库区")]
        public static readonly Property<double?> FromAreaIdProperty = P<InvTransaction>.Register(e => e.FromAreaId);
        public double? FromAreaId
        {
            get { return GetProperty(FromAreaIdProperty); }
            set { SetProperty(FromAreaIdProperty, value); }
        }

        [Label("目标库区")]
        public static readonly Property<double?> ToAreaIdProperty = P<InvTransaction>.Register(e => e.ToAreaId);
        public double? ToAreaId
        {
            get { return GetProperty(ToAreaIdProperty); }
            set { SetProperty(ToAreaIdProperty, value); }
        }

        /// <summary>
        /// UnitId is a nullable id with no reference entity registered for it.
        /// </summary>
        [Label("单位")]
        public static readonly Property<double?> UnitIdProperty = P<InvTransaction>.Register(e => e.UnitId);
        public double? UnitId
        {
            get { return GetProperty(UnitIdProperty); }
            set { SetProperty(UnitIdProperty, value); }
        }

        /// <summary>
        /// UploadFlag is a plain bool, so a row has no separate unknown state for upload.
        /// </summary>
        [Label("已上传")]
        public static readonly Property<bool> UploadFlagProperty = P<InvTransaction>.Register(e => e.UploadFlag);
        public bool UploadFlag
        {
            get { return GetProperty(UploadFlagProperty); }
            set { SetProperty(UploadFlagProperty, value); }
        }

        /// <summary>
        /// This field is registered as a view over the path Transaction.IsInternalUse, so its value
        /// comes from the linked Transaction record. The class exposes no setter for it.
        /// </summary>
        [Label("交易内部使用")]
        public static readonly Property<bool> TransactionIsInternalUseProperty = P<InvTransaction>.RegisterView(e => e.TransactionIsInternalUse, p => p.Transaction.IsInternalUse);
        public bool TransactionIsInternalUse
        {
            get { return GetProperty(TransactionIsInternalUseProperty); }
        }
        #endregion
    }

    /// <summary>
    /// InvTransactionConfig holds the mapping metadata for InvTransaction. ConfigMeta sets up the
    /// table mapping, the BillNo index, two column lengths and phantom support.
    /// </summary>
    internal class InvTransactionConfig : EntityConfig<InvTransaction>
    {
        protected override void ConfigMeta()
        {
            // The table mapping comes first, and the lines after it adjust individual columns of
            // that mapping.
            Meta.MapTable("INV_TRANSACTION").MapAllProperties();
            // This indexes the inherited BillNo column, so queries that filter transactions by
            // bill number can use the index.
            Meta.Property(InvTransaction.BillNoProperty).ColumnMeta.HasIndex();
            // ItemExtProp is capped at 480 characters and its name text at 2000, so longer values
            // will not fit those columns.
            Meta.Property(InvTransaction.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(InvTransaction.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            // 051 的风险库存视图按 IS_PHANTOM 过滤库存事务
            Meta.EnablePhantoms();
        }
    }
}
