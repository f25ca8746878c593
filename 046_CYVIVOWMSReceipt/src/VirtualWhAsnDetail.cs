/*
 * Defines one line of a virtual-warehouse inbound notice as a child entity whose parent is a
 * VirtualWhAsn, linked through the AsnId and Asn reference pair. Each value is declared twice:
 * once as a static managed-property descriptor registered through P<VirtualWhAsnDetail>, and once
 * as an instance property whose accessors pass that descriptor to GetProperty, SetProperty or the
 * reference helpers, so the values are kept by the entity base and not in C# fields. Register
 * creates stored values with a getter and a setter. RegisterView creates read-only values computed
 * from a lambda path such as p.Asn.Warehouse.Name, so they follow the parent or a referenced
 * entity and have no setter. The constructor sets eleven batch-attribute input flags to required
 * on every new instance.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 虚仓入库通知单明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("LineNo")]
    [Label("虚仓入库明细")]
    public class VirtualWhAsnDetail : BaseAsnDetail
    {
        /// <summary>
        /// 来源类型
        /// </summary>
        public const string LabelSourceType = "Asn";
        /// <summary>
        /// 构造函数
        /// </summary>
        public VirtualWhAsnDetail()
        {
            // Every new detail starts with all eleven batch-attribute flags set to
            // InputType.Required. The assignments go through the public setters, so they are
            // stored exactly as later edits would be, and any later assignment replaces these
            // starting values. The flags are InputType?, so null is a storable value, but a
            // freshly constructed instance never holds null for any of these eleven.
            IsProductDate = InputType.Required;
            IsInvalidDate = InputType.Required;
            IsProductBatch = InputType.Required;
            // IsBatchArr05 through IsBatchArr12 are the remaining eight flags. Together with the
            // product-date, invalid-date and product-batch flags above, they make up the eleven
            // that are set here.
            IsBatchArr05 = InputType.Required;
            IsBatchArr06 = InputType.Required;
            IsBatchArr07 = InputType.Required;
            IsBatchArr08 = InputType.Required;
            IsBatchArr09 = InputType.Required;
            IsBatchArr10 = InputType.Required;
            IsBatchArr11 = InputType.Required;
            IsBatchArr12 = InputType.Required;
        }
        #region 属性

        /// <summary>
        /// 虚仓入库通知单
        /// </summary>

        public static readonly IRefIdProperty AsnIdProperty = P<VirtualWhAsnDetail>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);

        /// <summary>
        /// 虚仓入库通知单
        /// </summary>
        public static readonly RefEntityProperty<VirtualWhAsn> AsnProperty = P<VirtualWhAsnDetail>.RegisterRef<VirtualWhAsn>(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// 出库单号
        /// </summary>
        [Label("出库单号")]
        public static readonly Property<string> DeliveryNoProperty = P<VirtualWhAsnDetail>.Register<string>(e => e.DeliveryNo);

        /// <summary>
        /// 包装规则
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);

        /// <summary>
        /// 单据大类
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> AsnOrderTypeProperty = P<VirtualWhAsnDetail>.RegisterView<OrderType>(e => e.AsnOrderType, p => p.Asn.OrderType);

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> AsnTransactionNameProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);

        /// <summary>
        /// 收货仓库
        /// </summary>
        public static readonly Property<double> AsnWarehouseIdProperty = P<VirtualWhAsnDetail>.RegisterView<double>(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);

        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly Property<double?> AsnSupplierIdProperty = P<VirtualWhAsnDetail>.RegisterView<double?>(e => e.AsnSupplierId, p => p.Asn.SupplierId);

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<double?> AsnCustomerIdProperty = P<VirtualWhAsnDetail>.RegisterView<double?>(e => e.AsnCustomerId, p => p.Asn.CustomerId);

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> AsnSupplierNameProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);


        /// <summary>
        /// 收货仓库
        /// </summary>
        [Label("收货仓库")]
        public static readonly Property<string> AsnWarehouseNameProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);


        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> AsnShipperCodeProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.AsnShipperCode, p => p.Asn.Shipper.Code);

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> AsnProjectNoProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.AsnProjectNo, p => p.Asn.ProjectNo);


        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> AsnTaskNoProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.AsnTaskNo, p => p.Asn.TaskNo);

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<AsnSource> AsnSourceProperty = P<VirtualWhAsnDetail>.RegisterView<AsnSource>(e => e.AsnSource, p => p.Asn.AsnSource);

        /// <summary>
        /// 收货人
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> CollectByNameProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.CollectByName, p => p.CollectBy.Name);

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<VirtualWhAsnDetail>.RegisterView<DateTime?>(e => e.DeliveryDate, p => p.Asn.DeliveryDate);

        /// <summary>
        /// 收货暂存
        /// </summary>
        [Label("收货暂存")]
        public static readonly Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<VirtualWhAsnDetail>.RegisterView<bool>(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);

        /// <summary>
        /// 预期数量
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal> PtExpectQtyProperty = P<VirtualWhAsnDetail>.RegisterView<decimal>(e => e.PtExpectQty, p => p.ExpectQty);

        /// <summary>
        /// 虚仓选择批次
        /// </summary>
        [Label("虚仓选择批次")]
        public static readonly IRefIdProperty VirtualLotIdProperty = P<VirtualWhAsnDetail>.RegisterRefId<double>(e => e.VirtualLotId, ReferenceType.Normal);

        /// <summary>
        /// 虚仓选择批次
        /// </summary>
        public static readonly RefEntityProperty<Lot> VirtualLotProperty = P<VirtualWhAsnDetail>.RegisterRef<Lot>(e => e.VirtualLot, VirtualLotIdProperty);

        /// <summary>
        /// 选择批次
        /// </summary>
        [Label("选择批次")]
        public static readonly Property<bool?> IsSelectLotProperty = P<VirtualWhAsnDetail>.Register<bool?>(e => e.IsSelectLot);

        /// <summary>
        /// 收货暂存库位名称
        /// </summary>
        public static readonly Property<string> ReceiveStorageLocationNameProperty = P<VirtualWhAsnDetail>.Register<string>(e => e.ReceiveStorageLocationName);
        /// <summary>
        /// 物料标识1
        /// </summary>
        public static readonly Property<string> AsnDetailItemCodeProperty = P<VirtualWhAsnDetail>.Register<string>(e => e.AsnDetailItemCode);
        /// <summary>
        /// 包装规则名称
        /// </summary>
        public static readonly Property<string> ItemPackageRuleNameProperty = P<VirtualWhAsnDetail>.Register<string>(e => e.ItemPackageRuleName);
        /// <summary>
        /// 包装规则明细名称
        /// </summary>
        public static readonly Property<string> ItemPackageRuleDetailNameProperty = P<VirtualWhAsnDetail>.Register<string>(e => e.ItemPackageRuleDetailName);

        /// <summary>
        /// 预期数量明细
        /// </summary>
        public static readonly Property<string> ExpectQtyExtProperty = P<VirtualWhAsnDetail>.Register<string>(e => e.ExpectQtyExt);

        /// <summary>
        /// 实收数量明细
        /// </summary>
        public static readonly Property<string> ActualQtyExtProperty = P<VirtualWhAsnDetail>.Register<string>(e => e.ActualQtyExt);
        /// <summary>
        /// 批属性1|必填
        /// </summary>
        public static readonly Property<InputType?> IsProductDateProperty = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsProductDate);

        /// <summary>
        /// 批属性2|必填
        /// </summary>
        public static readonly Property<InputType?> IsInvalidDateProperty = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsInvalidDate);

        /// <summary>
        /// 批属性3|必填
        /// </summary>
        public static readonly Property<InputType?> IsProductBatchProperty = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsProductBatch);

        /// <summary>
        /// 批属性4|必填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr05Property = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsBatchArr05);

        /// <summary>
        /// 批属性5|必填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr06Property = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsBatchArr06);

        /// <summary>
        /// 批属性6|必填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr07Property = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsBatchArr07);

        /// <summary>
        /// 批属性7|必填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr08Property = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsBatchArr08);

        /// <summary>
        /// 批属性8|必填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr09Property = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsBatchArr09);

        /// <summary>
        /// 批属性9|必填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr10Property = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsBatchArr10);

        /// <summary>
        /// 批属性10|必填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr11Property = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsBatchArr11);

        /// <summary>
        /// 批属性11|必填
        /// </summary>
        public static readonly Property<InputType?> IsBatchArr12Property = P<VirtualWhAsnDetail>.Register<InputType?>(e => e.IsBatchArr12);
        /// <summary>
        /// 保质期
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty = P<VirtualWhAsnDetail>.Register<decimal?>(e => e.ShelfLife);
        /// <summary>
        /// 采购单未收数量
        /// </summary>
        [Label("采购单未收数量")]
        public static readonly Property<decimal> NotRecQtyProperty = P<VirtualWhAsnDetail>.Register<decimal>(e => e.NotRecQty);

        /// <summary>
        /// 未建单未收数量
        /// </summary>
        [Label("未建单未收数量")]
        public static readonly Property<decimal> UnbuiltQtyProperty = P<VirtualWhAsnDetail>.Register<decimal>(e => e.UnbuiltQty);

        /// <summary>
        /// 是否来源上游
        /// </summary>
        public static readonly Property<bool> HasIsUpExpectProperty = P<VirtualWhAsnDetail>.Register<bool>(e => e.HasIsUpExpect);

        /// <summary>
        /// 是否批次控制
        /// </summary>
        public static readonly Property<bool> IsBatchProperty = P<VirtualWhAsnDetail>.Register<bool>(e => e.IsBatch);
        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.ProjectNo, p => p.Asn.ProjectNo);


        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<VirtualWhAsnDetail>.RegisterView<string>(e => e.TaskNo, p => p.Asn.TaskNo);

        /// <summary>
        /// 来源扩展属性
        /// </summary>
        [Label("来源扩展属性")]
        public static readonly Property<string> SourceItemExtPropNameProperty = P<VirtualWhAsnDetail>.Register<string>(e => e.SourceItemExtPropName);

        /// <summary>
        /// 原批次退
        /// </summary>
        [Label("原批次退")]
        public static readonly Property<string> IsReturnSourceLotExtProperty = P<VirtualWhAsnDetail>.Register<string>(e => e.IsReturnSourceLotExt);
        #endregion

        #region 父表字段

        /// <summary>
        /// 虚仓入库通知单
        /// </summary>
        public double AsnId
        {
            // AsnIdProperty is registered with ReferenceType.Parent, and that registration is what
            // ties this detail to its owning VirtualWhAsn. The getter casts the stored reference
            // id to a non-nullable double, unlike VirtualLotId, which reads through the nullable
            // id helper.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// 虚仓入库通知单
        /// </summary>
        public VirtualWhAsn Asn
        {
            // AsnProperty is bound to AsnIdProperty at registration, so Asn and AsnId describe the
            // same parent reference. Every Asn-prefixed view below reads through this reference,
            // as do DeliveryDate, ProjectNo and TaskNo.
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 出库单号
        /// </summary>
        public string DeliveryNo
        {
            // DeliveryNo is a plain stored string registered with Register. Unlike the view
            // properties around it, it can be assigned and keeps its own value apart from the
            // parent.
            get { return GetProperty(DeliveryNoProperty); }
            set { SetProperty(DeliveryNoProperty, value); }
        }

        /// <summary>
        /// 包装规则
        /// </summary>

        public string ItemPackageRuleCode
        {
            // There is no setter because the descriptor is a view over ItemPackageRule.Code, a
            // reference this class uses but does not declare. The stored strings
            // ItemPackageRuleName and ItemPackageRuleDetailName further down are separate values
            // and are not derived from this path.
            get { return GetProperty(ItemPackageRuleCodeProperty); }
        }
        /// <summary>
        /// 单据大类
        /// </summary>

        public OrderType AsnOrderType
        {
            // The order type is read from Asn.OrderType. Every detail line under the same parent
            // therefore reports the parent's current value, and this line cannot hold a value of
            // its own.
            get { return GetProperty(AsnOrderTypeProperty); }
        }

        /// <summary>
        /// 单据小类
        /// </summary>
        public string AsnTransactionName
        {
            // The path crosses two references, first Asn and then its Transaction, to reach the
            // transaction name.
            get { return GetProperty(AsnTransactionNameProperty); }
        }

        /// <summary>
        /// 收货仓库
        /// </summary>
        public double AsnWarehouseId
        {
            // The warehouse id is a non-nullable double because it mirrors Asn.WarehouseId as
            // registered. The supplier and customer ids below are double? and can be null.
            get { return GetProperty(AsnWarehouseIdProperty); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        public double? AsnSupplierId
        {
            // AsnSupplierId is nullable and mirrors Asn.SupplierId, so a parent with no supplier
            // makes this return null.
            get { return GetProperty(AsnSupplierIdProperty); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public double? AsnCustomerId
        {
            // AsnCustomerId is nullable in the same way and mirrors Asn.CustomerId.
            get { return GetProperty(AsnCustomerIdProperty); }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string AsnSupplierName
        {
            // The supplier name is reached through the two-step path Asn.Supplier.Name, not
            // through AsnSupplierId.
            get { return GetProperty(AsnSupplierNameProperty); }
        }

        /// <summary>
        /// 收货仓库
        /// </summary>
        public string AsnWarehouseName
        {
            // The warehouse name comes from Asn.Warehouse.Name, while AsnWarehouseId above reads
            // the id field straight from the parent.
            get { return GetProperty(AsnWarehouseNameProperty); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        public string AsnShipperCode
        {
            // This view exposes the shipper's Code, not its name, through Asn.Shipper.
            get { return GetProperty(AsnShipperCodeProperty); }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        public string AsnProjectNo
        {
            // AsnProjectNo reads Asn.ProjectNo, the same path that ProjectNo uses further down, so
            // the two always return the same value.
            get { return GetProperty(AsnProjectNoProperty); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        public string AsnTaskNo
        {
            // AsnTaskNo and TaskNo both read Asn.TaskNo, so they always agree.
            get { return GetProperty(AsnTaskNoProperty); }
        }
        /// <summary>
        /// 来源
        /// </summary>

        public AsnSource AsnSource
        {
            // The AsnSource enum value is copied from the parent's AsnSource field. The property
            // has the same name as its type.
            get { return GetProperty(AsnSourceProperty); }
        }

        /// <summary>
        /// 收货人
        /// </summary>
        public string CollectByName
        {
            // CollectByName reads CollectBy.Name on this detail itself, not on the parent.
            // CollectBy is a reference this class uses but does not declare.
            get { return GetProperty(CollectByNameProperty); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            // DeliveryDate has no Asn prefix, but it is a view of Asn.DeliveryDate. It is
            // nullable, so a parent with no delivery date makes it return null.
            get { return GetProperty(DeliveryDateProperty); }
        }

        /// <summary>
        /// 收货暂存
        /// </summary>
        public bool ReceiveStorageLocationIsTemporary
        {
            // The IsTemporary flag is read from this line's ReceiveStorageLocation reference.
            // ReceiveStorageLocationName below is a separately stored string and is not part of
            // this view.
            get { return GetProperty(ReceiveStorageLocationIsTemporaryProperty); }
        }

        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal PtExpectQty
        {
            // PtExpectQty mirrors this detail's own ExpectQty, not the parent's. For example, a
            // line with ExpectQty 12 reports PtExpectQty 12, and since there is no setter the two
            // cannot differ.
            get { return GetProperty(PtExpectQtyProperty); }
        }

        /// <summary>
        /// 虚仓选择批次
        /// </summary>
        public double? VirtualLotId {
            // VirtualLotIdProperty is registered with ReferenceType.Normal, so the lot is an
            // ordinary reference and not an owner. The getter reads through the nullable id helper
            // and casts to double?, so the result can be null when no lot id is stored.
            get { return (double?)GetRefNullableId(VirtualLotIdProperty); }
            set { SetRefNullableId(VirtualLotIdProperty, value); }
        }

        /// <summary>
        /// 虚仓选择批次
        /// </summary>
        public Lot VirtualLot
        {
            // VirtualLotProperty is bound to VirtualLotIdProperty, so VirtualLot and VirtualLotId
            // describe the same Lot reference.
            get { return GetRefEntity(VirtualLotProperty); }
            set { SetRefEntity(VirtualLotProperty, value); }
        }

        /// <summary>
        /// 选择批次
        /// </summary>
        public bool? IsSelectLot
        {
            // IsSelectLot is a bool?, so it has three states: null, true and false. Code that
            // reads it has to handle null separately from false.
            get { return GetProperty(IsSelectLotProperty); }
            set { SetProperty(IsSelectLotProperty, value); }
        }
        /// <summary>
        /// 收货暂存库位名称
        /// </summary>
        public string ReceiveStorageLocationName
        {
            // ReceiveStorageLocationName is a plain stored string. Nothing in this class ties it
            // to the ReceiveStorageLocation reference used by the IsTemporary view.
            get { return this.GetProperty(ReceiveStorageLocationNameProperty); }
            set { this.SetProperty(ReceiveStorageLocationNameProperty, value); }
        }
        /// <summary>
        /// 物料标识1
        /// </summary>
        public string AsnDetailItemCode
        {
            // Despite the Asn prefix, AsnDetailItemCode is stored on the detail through Register
            // and is not read from the parent.
            get { return this.GetProperty(AsnDetailItemCodeProperty); }
            set { this.SetProperty(AsnDetailItemCodeProperty, value); }
        }
        /// <summary>
        /// 包装规则名称
        /// </summary>
        public string ItemPackageRuleName
        {
            // ItemPackageRuleName is a stored string and is not computed from ItemPackageRule,
            // unlike ItemPackageRuleCode.
            get { return this.GetProperty(ItemPackageRuleNameProperty); }
            set { this.SetProperty(ItemPackageRuleNameProperty, value); }
        }
        /// <summary>
        /// 包装规则明细名称
        /// </summary>
        public string ItemPackageRuleDetailName
        {
            // ItemPackageRuleDetailName is stored the same way, with no view path behind it.
            get { return this.GetProperty(ItemPackageRuleDetailNameProperty); }
            set { this.SetProperty(ItemPackageRuleDetailNameProperty, value); }
        }

        /// <summary>
        /// 预期数量明细
        /// </summary>
        public string ExpectQtyExt
        {
            // ExpectQtyExt is a free string. Nothing here parses it or checks it against the
            // numeric ExpectQty.
            get { return this.GetProperty(ExpectQtyExtProperty); }
            set { this.SetProperty(ExpectQtyExtProperty, value); }
        }

        /// <summary>
        /// 实收数量明细
        /// </summary>
        public string ActualQtyExt
        {
            // ActualQtyExt is also an unchecked string. This class does not derive it from any
            // quantity field.
            get { return this.GetProperty(ActualQtyExtProperty); }
            set { this.SetProperty(ActualQtyExtProperty, value); }
        }
        /// <summary>
        /// 批属性1|必填
        /// </summary>
        public InputType? IsProductDate
        {
            // These accessors read and write the flags that the constructor seeds with Required.
            // Assigning a value here replaces that starting value for the first batch attribute.
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value);
            }
        }

        /// <summary>
        /// 批属性2|必填
        /// </summary>
        public InputType? IsInvalidDate
        {
            // The setter stores whatever InputType? is given, null included. The constructor's
            // Required value holds only until the first assignment.
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        /// <summary>
        /// 批属性3|必填
        /// </summary>
        public InputType? IsProductBatch
        {
            // IsProductBatch is the third of the eleven flags that the constructor sets to
            // Required.
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }

        /// <summary>
        /// 批属性4|必填
        /// </summary>
        public InputType? IsBatchArr05
        {
            // IsBatchArr05 starts the numbered run of flags, which continues through IsBatchArr12.
            // Each one has its own registered descriptor and is stored independently.
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }

        /// <summary>
        /// 批属性5|必填
        /// </summary>
        public InputType? IsBatchArr06
        {
            // Each numbered flag reads and writes only its own descriptor, so changing one flag
            // leaves the others unchanged.
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }

        /// <summary>
        /// 批属性6|必填
        /// </summary>
        public InputType? IsBatchArr07
        {
            // IsBatchArr07 follows the same stored pattern, with Required as its starting value.
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }

        /// <summary>
        /// 批属性7|必填
        /// </summary>
        public InputType? IsBatchArr08
        {
            // IsBatchArr08 follows the same stored pattern, with Required as its starting value.
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }

        /// <summary>
        /// 批属性8|必填
        /// </summary>
        public InputType? IsBatchArr09
        {
            // IsBatchArr09 follows the same stored pattern, with Required as its starting value.
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }

        /// <summary>
        /// 批属性9|必填
        /// </summary>
        public InputType? IsBatchArr10
        {
            // IsBatchArr10 follows the same stored pattern, with Required as its starting value.
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }

        /// <summary>
        /// 批属性10|必填
        /// </summary>
        public InputType? IsBatchArr11
        {
            // IsBatchArr11 follows the same stored pattern, with Required as its starting value.
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }

        /// <summary>
        /// 批属性11|必填
        /// </summary>
        public InputType? IsBatchArr12
        {
            // IsBatchArr12 is the last of the eleven flags that the constructor sets.
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }

        /// <summary>
		/// 保质期
		/// </summary>
		public decimal? ShelfLife
        {
            // ShelfLife is a stored decimal? that holds null until it is assigned. No unit is
            // defined in this class.
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }

        /// <summary>
        /// 采购单未收数量
        /// </summary>
        public decimal NotRecQty
        {
            // NotRecQty is a stored, non-nullable decimal. This class only holds the value and
            // does not compute it.
            get { return this.GetProperty(NotRecQtyProperty); }
            set { this.SetProperty(NotRecQtyProperty, value); }
        }

        /// <summary>
        /// 未建单未收数量
        /// </summary>
        public decimal UnbuiltQty
        {
            // UnbuiltQty is stored the same way and is not derived from NotRecQty or from any
            // expected quantity here.
            get { return this.GetProperty(UnbuiltQtyProperty); }
            set { this.SetProperty(UnbuiltQtyProperty, value); }
        }

        /// <summary>
        /// 是否来源上游
        /// </summary>
        public bool HasIsUpExpect
        {
            // HasIsUpExpect is a non-nullable bool, so unlike IsSelectLot it has only two states.
            get { return this.GetProperty(HasIsUpExpectProperty); }
            set { this.SetProperty(HasIsUpExpectProperty, value); }
        }

        /// <summary>
        /// 是否批次控制
        /// </summary>
        public bool IsBatch
        {
            // IsBatch is a stored flag. Nothing in this class links it to the eleven
            // batch-attribute flags or to VirtualLot.
            get { return this.GetProperty(IsBatchProperty); }
            set { this.SetProperty(IsBatchProperty, value); }
        }
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo
        {
            // ProjectNo reads Asn.ProjectNo, the same path as AsnProjectNo, and like it has no
            // setter.
            get { return GetProperty(ProjectNoProperty); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo
        {
            // TaskNo reads Asn.TaskNo, the same path as AsnTaskNo, and is read-only.
            get { return GetProperty(TaskNoProperty); }
        }

        /// <summary>
        /// 来源扩展属性
        /// </summary>
        public string SourceItemExtPropName
        {
            get
            {
                // SourceItemExtPropName is a plain stored string returned unchanged.
                return GetProperty(SourceItemExtPropNameProperty);
            }
            set
            {
                // The setter stores the value as given, null included. No check or transformation
                // happens here.
                SetProperty(SourceItemExtPropNameProperty, value);
            }
        }

        /// <summary>
        /// 原批次退
        /// </summary>
        public string IsReturnSourceLotExt
        {
            get
            {
                // IsReturnSourceLotExt is typed as a string despite its Is prefix, so callers
                // compare text and do not test a bool.
                return GetProperty(IsReturnSourceLotExtProperty);
            }
            set
            {
                // The setter stores any string as given. This class does not limit which values
                // are allowed.
                SetProperty(IsReturnSourceLotExtProperty, value);
            }
        }
        #endregion
    }
}
