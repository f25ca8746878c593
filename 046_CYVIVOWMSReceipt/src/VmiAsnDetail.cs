/*
 * Defines the receipt line entity for VMI inbound receipts, a child of a VmiAsn header. Every
 * property is registered through the static helpers imported from P<VmiAsnDetail>. Register
 * creates stored, settable values. RegisterView creates read-only values that the framework
 * resolves along a path, mostly through the Asn header. RegisterRef and RegisterRefId bind the Asn
 * link to its AsnId key. The constructor starts each new line with its date and batch-attribute
 * inputs hidden, so callers must change those flags before the inputs will appear.
 */
using System;

using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using static CYVIVO.Domain.P<CYVIVO.WMS.Receipt.VmiAsnDetail>;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Serializable allows instances to be serialized, and ChildEntity marks the line as owned by a
    /// parent. DisplayMember points at LineNo, a property not declared in this class.
    /// </summary>
    [Serializable]
    [DisplayMember("LineNo")]
    [ChildEntity]
    [Label("收货明细（VMI入库）")]
    public class VmiAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// Public compile-time constant, so any assembly that references it copies the value "ASN"
        /// into its own code at build time.
        /// </summary>
        public const string LabelSourceType = "ASN";
        /// <summary>
        /// Sets eleven input-type flags to NotShow: product date, invalid date, product batch and
        /// batch attributes 05 through 12. ShelfLife and the other properties keep their defaults.
        /// </summary>
        public VmiAsnDetail()
        {
            IsProductDate = InputType.NotShow;
            IsInvalidDate = InputType.NotShow;
            IsProductBatch = InputType.NotShow;
            IsBatchArr05 = InputType.NotShow;
            IsBatchArr06 = InputType.NotShow;
            IsBatchArr07 = InputType.NotShow;
            IsBatchArr08 = InputType.NotShow;
            IsBatchArr09 = InputType.NotShow;
            IsBatchArr10 = InputType.NotShow;
            IsBatchArr11 = InputType.NotShow;
            IsBatchArr12 = InputType.NotShow;
        }

        #region 关联对象属性
        /// <summary>
        /// Foreign key to the header, held as a double and registered as a master-detail reference.
        /// AsnProperty below is built on this key, so AsnId and Asn are two views of the same link.
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = RegisterRefId<double>(e => e.AsnId, ReferenceType.MasterDetail);
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// Reads and writes of Asn go through the framework's reference storage keyed by
        /// AsnIdProperty rather than a backing field.
        /// </summary>
        public static readonly RefEntityProperty<VmiAsn> AsnProperty = RegisterRef<VmiAsn>(e => e.Asn, AsnIdProperty);

        public VmiAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = RegisterView<string>(e => e.AsnNo, p => p.Asn.No);
        public string AsnNo { get { return GetProperty(AsnNoProperty); } }

        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = RegisterView<GoodsPrepareState?>(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState? AsnPrepareState { get { return GetProperty(AsnPrepareStateProperty); } }

        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = RegisterView<string>(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        public string ItemPackageRuleCode { get { return GetProperty(ItemPackageRuleCodeProperty); } }

        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = RegisterView<OrderType>(e => e.AsnOrderType, p => p.Asn.OrderType);
        public OrderType AsnOrderType { get { return GetProperty(AsnOrderTypeProperty); } }

        [Label("启用送货明细")]
        public static readonly Property<bool> IsEnableDeliveryProperty = RegisterView<bool>(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);
        public bool IsEnableDelivery { get { return GetProperty(IsEnableDeliveryProperty); } }

        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = RegisterView<string>(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);
        public string AsnTransactionName { get { return GetProperty(AsnTransactionNameProperty); } }

        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = RegisterView<string>(e => e.TransactionCode, p => p.Asn.Transaction.Code);
        public string TransactionCode { get { return GetProperty(TransactionCodeProperty); } }

        /// <summary>
        /// The warehouse id is a non-nullable double. The supplier id below is double? and can
        /// therefore come through as null.
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty = RegisterView<double>(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);
        public double AsnWarehouseId { get { return GetProperty(AsnWarehouseIdProperty); } }

        public static readonly Property<double?> AsnSupplierIdProperty = RegisterView<double?>(e => e.AsnSupplierId, p => p.Asn.SupplierId);
        public double? AsnSupplierId { get { return GetProperty(AsnSupplierIdProperty); } }

        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = RegisterView(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);
        public string AsnSupplierName { get { return GetProperty(AsnSupplierNameProperty); } }

        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty = RegisterView(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);
        public string AsnWarehouseName { get { return GetProperty(AsnWarehouseNameProperty); } }

        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = RegisterView<AsnSource>(e => e.AsnSource, p => p.Asn.AsnSource);
        public AsnSource AsnSource { get { return GetProperty(AsnSourceProperty); } }
        

        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty = RegisterView(e => e.CollectByName, p => p.CollectBy.Name);
        public string CollectByName { get { return GetProperty(CollectByNameProperty); } }

        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = RegisterView(e => e.DeliveryDate, p => p.Asn.DeliveryDate);
        public DateTime? DeliveryDate { get { return GetProperty(DeliveryDateProperty); } }

        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = RegisterView(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);
        public bool ReceiveStorageLocationIsTemporary { get { return GetProperty(ReceiveStorageLocationIsTemporaryProperty); } }

        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = RegisterView(e => e.PtExpectQty, p => p.ExpectQty);
        public decimal PtExpectQty { get { return GetProperty(PtExpectQtyProperty); } }

        /// <summary>
        /// Although it sits in the reference region, this is a plain stored property registered
        /// with Register, not a view. Its value is whatever was last set and is not derived from
        /// ReceiveStorageLocation.
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = Register<string>(e => e.ReceiveStorageLocationName);
        public string ReceiveStorageLocationName
        {
            get { return GetProperty(ReceiveStorageLocationNameProperty); }
            set { SetProperty(ReceiveStorageLocationNameProperty, value); }
        }
        #endregion

        #region 自身属性
        /// <summary>
        /// From here on, every property is stored and settable through Register. No value in this
        /// region is computed by this class.
        /// </summary>
        public static readonly Property<string> AsnDetailItemCodeProperty = Register<string>(e => e.AsnDetailItemCode);
        public string AsnDetailItemCode
        {
            get { return GetProperty(AsnDetailItemCodeProperty); }
            set { SetProperty(AsnDetailItemCodeProperty, value); }
        }

        public static readonly Property<string> ItemPackageRuleNameProperty = Register<string>(e => e.ItemPackageRuleName);
        public string ItemPackageRuleName
        {
            get { return GetProperty(ItemPackageRuleNameProperty); }
            set { SetProperty(ItemPackageRuleNameProperty, value); }
        }

        public static readonly Property<string> ItemPackageRuleDetailNameProperty = Register<string>(e => e.ItemPackageRuleDetailName);
        public string ItemPackageRuleDetailName
        {
            get { return GetProperty(ItemPackageRuleDetailNameProperty); }
            set { SetProperty(ItemPackageRuleDetailNameProperty, value); }
        }


        /// <summary>
        /// Stored as a string, separate from the decimal quantity properties. Nothing in this class
        /// keeps the two in sync.
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty = Register<string>(e => e.ExpectQtyExt);
        public string ExpectQtyExt
        {
            get { return GetProperty(ExpectQtyExtProperty); }
            set { SetProperty(ExpectQtyExtProperty, value); }
        }


        public static readonly Property<string> ActualQtyExtProperty = Register<string>(e => e.ActualQtyExt);
        public string ActualQtyExt
        {
            get { return GetProperty(ActualQtyExtProperty); }
            set { SetProperty(ActualQtyExtProperty, value); }
        }

        /// <summary>
        /// Nullable InputType. The constructor sets it to NotShow, so it is null only if a caller
        /// assigns null.
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = Register<InputType?>(e => e.IsProductDate);
        public InputType? IsProductDate
        {
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }

        public static readonly Property<InputType?> IsInvalidDateProperty = Register<InputType?>(e => e.IsInvalidDate);
        public InputType? IsInvalidDate
        {
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        public static readonly Property<InputType?> IsProductBatchProperty = Register<InputType?>(e => e.IsProductBatch);
        public InputType? IsProductBatch
        {
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }


        /// <summary>
        /// Batch attributes 05 to 12 follow the same pattern as the three flags above. Each one is
        /// hidden by the constructor until it is set otherwise.
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = Register<InputType?>(e => e.IsBatchArr05);
        public InputType? IsBatchArr05
        {
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr06Property = Register<InputType?>(e => e.IsBatchArr06);
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr07Property = Register<InputType?>(e => e.IsBatchArr07);
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr08Property = Register<InputType?>(e => e.IsBatchArr08);
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr09Property = Register<InputType?>(e => e.IsBatchArr09);
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr10Property = Register<InputType?>(e => e.IsBatchArr10);
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr11Property = Register<InputType?>(e => e.IsBatchArr11);
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }

        public static readonly Property<InputType?> IsBatchArr12Property = Register<InputType?>(e => e.IsBatchArr12);
        public InputType? IsBatchArr12
        {
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }

        /// <summary>
        /// Not touched by the constructor, so it stays null until a value is assigned.
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty = Register<decimal?>(e => e.ShelfLife);
        public decimal? ShelfLife
        {
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }

        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = Register<decimal>(e => e.NotRecQty);
        public decimal NotRecQty
        {
            get { return GetProperty(NotRecQtyProperty); }
            set { SetProperty(NotRecQtyProperty, value); }
        }


        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty = Register<decimal>(e => e.UnbuiltQty);
        public decimal UnbuiltQty
        {
            get { return GetProperty(UnbuiltQtyProperty); }
            set { SetProperty(UnbuiltQtyProperty, value); }
        }

        /// <summary>
        /// Stored flag with no logic attached in this class. Whatever reads it decides what setting
        /// it means.
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = Register<bool>(e => e.HasIsUpExpect);
        /// <summary>
        /// 该明细是否更新预期数量
        /// </summary>
        public bool HasIsUpExpect
        {
            get { return GetProperty(HasIsUpExpectProperty); }
            set { SetProperty(HasIsUpExpectProperty, value); }
        }

        /// <summary>
        /// A stored bool with no link in this class to the IsProductBatch or IsBatchArr input
        /// flags. Setting one does not change the others.
        /// </summary>
        public static readonly Property<bool> IsBatchProperty = Register<bool>(e => e.IsBatch);
        /// <summary>
        /// 是否批次
        /// </summary>
        public bool IsBatch
        {
            get { return GetProperty(IsBatchProperty); }
            set { SetProperty(IsBatchProperty, value); }
        }
        #endregion
    }
}
