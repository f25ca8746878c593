/*
 * Defines the receiving-line entity that belongs to an Asn and declares all of its domain
 * properties through P<AsnDetail> registrations. Stored values use Register. The parent link is a
 * RegisterRefId/RegisterRef pair. RegisterView properties read their value along a lambda path,
 * mostly through the parent Asn or through the ReceiveStorageLocation, ItemPackageRule and
 * CollectBy references. A second group has no registration of its own: these are aliases that
 * forward to existing fields such as ExpectQty, ActualQty, Lpn, WoId, Weight, Volume and
 * ReceiveStorageLocationId, so other calling code can use its own names. OnhandState is the only
 * member that calls out to a service.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.WMS.Shipment;
using CYVIVO.PO;




namespace CYVIVO.WMS.Receipt
{

	/// <summary>
	/// 收货作业明细
	/// </summary>
	[System.SerializableAttribute()]
    [ChildEntity]
	[CYVIVO.ObjectModel.DisplayMember("LineNo")]
	[CYVIVO.ObjectModel.LabelAttribute("ASN明细")]
	public partial class AsnDetail : BaseAsnDetail
	{

		#region 构造函数


		/// <summary>
		/// 构造函数
		/// </summary>
		public AsnDetail()
		{
            // Every new detail starts with all eleven batch-attribute input flags in the region
            // below set to Required. Code that wants an attribute handled differently has to
            // overwrite the flag after construction. ShelfLife, the remaining member of that
            // region, is not set here.
            IsProductDate = InputType.Required;
            IsInvalidDate = InputType.Required;
            IsProductBatch = InputType.Required;
            IsBatchArr05 = InputType.Required;
            IsBatchArr06 = InputType.Required;
            IsBatchArr07 = InputType.Required;
            IsBatchArr08 = InputType.Required;
            IsBatchArr09 = InputType.Required;
            IsBatchArr10 = InputType.Required;
            IsBatchArr11 = InputType.Required;
            IsBatchArr12 = InputType.Required;
        }

		#endregion 构造函数


		#region PropertyDefine

		/// <summary>
		/// Because this is a public const, its value is copied into every assembly that reads it at
		/// compile time, so changing it means rebuilding those callers as well.
		/// </summary>
		public const string LabelSourceType = "ASN";

        /// <summary>
        /// ReferenceType.Parent makes the Asn the owner of this child entity. This field must stay
        /// above AsnProperty, whose initializer passes it to RegisterRef. Static field initializers
        /// run in textual order, so moving this line lower would hand RegisterRef a null.
        /// </summary>
        public static readonly Domain.IRefIdProperty AsnIdProperty = P<AsnDetail>.RegisterRefId<double>(e => e.AsnId, Domain.ReferenceType.Parent);
		/// <summary>
		/// 收货作业
		/// </summary>
		public double AsnId
		{
			// The cast to a non-nullable double treats the parent id as always present, unlike
			// CostCenterId, which is read through GetRefNullableId.
			get { return (double)GetRefId(AsnIdProperty); }
			set { SetRefId(AsnIdProperty, value); }
		}

		public static readonly Domain.RefEntityProperty<CYVIVO.WMS.Receipt.Asn> AsnProperty = P<AsnDetail>.RegisterRef<CYVIVO.WMS.Receipt.Asn>(e => e.Asn, AsnIdProperty);
		/// <summary>
		/// 收货作业
		/// </summary>
		public CYVIVO.WMS.Receipt.Asn Asn
		{
			// The entity and the AsnId above describe one reference, because AsnProperty was
			// registered with AsnIdProperty as its id.
			get { return GetRefEntity(AsnProperty); }
			set { SetRefEntity(AsnProperty, value); }
		}

		/// <summary>
		/// A stored value on the detail itself, unlike the view properties that follow, which pull
		/// their values from the parent.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("送货明细行号")]
		public static readonly Domain.Property<string> DeliveryLineNoProperty = P<AsnDetail>.Register<string>(e => e.DeliveryLineNo);
		/// <summary>
		/// 送货明细行号
		/// </summary>
		public string DeliveryLineNo
		{
			get { return GetProperty(DeliveryLineNoProperty); }
			set { SetProperty(DeliveryLineNoProperty, value); }
		}

		/// <summary>
		/// This is the first of the RegisterView properties: the path p =&gt; p.Asn.No supplies the
		/// value, and there is no setter, so it cannot be assigned on the detail.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("送货单号")]
		public static readonly Domain.Property<string> AsnNoProperty = P<AsnDetail>.RegisterView<string>(e => e.AsnNo, p => p.Asn.No);
		/// <summary>
		/// 送货单
		/// </summary>
		public string AsnNo
		{
			get { return GetProperty(AsnNoProperty); }
		}

		/// <summary>
		/// The type is nullable, so this view can yield no value instead of a default enum member.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("备货进度")]
		public static readonly Domain.Property<CYVIVO.WMS.Receipt.GoodsPrepareState?> AsnPrepareStateProperty = P<AsnDetail>.RegisterView<CYVIVO.WMS.Receipt.GoodsPrepareState?>(e => e.AsnPrepareState, p => p.Asn.PrepareState);
		/// <summary>
		/// 备货进度
		/// </summary>
		public CYVIVO.WMS.Receipt.GoodsPrepareState? AsnPrepareState
		{
			get { return GetProperty(AsnPrepareStateProperty); }
		}

		/// <summary>
		/// This path starts at the detail's own ItemPackageRule rather than at the Asn. The stored
		/// ItemPackageRuleName further down is not derived from it.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("包装规则")]
		public static readonly Domain.Property<string> ItemPackageRuleCodeProperty = P<AsnDetail>.RegisterView<string>(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
		/// <summary>
		/// 包装规则编码
		/// </summary>
		public string ItemPackageRuleCode
		{
			get { return GetProperty(ItemPackageRuleCodeProperty); }
		}

		/// <summary>
		/// Unlike AsnPrepareState, this view is non-nullable, so it always yields an OrderType
		/// value.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("单据大类")]
		public static readonly Domain.Property<CYVIVO.Core.Enums.OrderType> AsnOrderTypeProperty = P<AsnDetail>.RegisterView<CYVIVO.Core.Enums.OrderType>(e => e.AsnOrderType, p => p.Asn.OrderType);
		/// <summary>
		/// 单据大类
		/// </summary>
		public CYVIVO.Core.Enums.OrderType AsnOrderType
		{
			get { return GetProperty(AsnOrderTypeProperty); }
		}

		/// <summary>
		/// A read-only view of the Asn flag; nothing in this class uses it to gate DeliveryLineNo.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("启用送货明细")]
		public static readonly Domain.Property<bool> IsEnableDeliveryProperty = P<AsnDetail>.RegisterView<bool>(e => e.IsEnableDelivery, p => p.Asn.IsEnableDelivery);
		/// <summary>
		/// 启用送货明细
		/// </summary>
		public bool IsEnableDelivery
		{
			get { return GetProperty(IsEnableDeliveryProperty); }
		}

		/// <summary>
		/// This path goes two steps, Asn then Transaction, and the next property reads Name along
		/// the same route.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("单据小类编码")]
		public static readonly Domain.Property<string> TransactionCodeProperty = P<AsnDetail>.RegisterView<string>(e => e.TransactionCode, p => p.Asn.Transaction.Code);
		/// <summary>
		/// 单据小类编码
		/// </summary>
		public string TransactionCode
		{
			get { return GetProperty(TransactionCodeProperty); }
		}

		[CYVIVO.ObjectModel.LabelAttribute("单据小类")]
		public static readonly Domain.Property<string> AsnTransactionNameProperty = P<AsnDetail>.RegisterView<string>(e => e.AsnTransactionName, p => p.Asn.Transaction.Name);
		/// <summary>
		/// 单据小类
		/// </summary>
		public string AsnTransactionName
		{
			get { return GetProperty(AsnTransactionNameProperty); }
		}

		/// <summary>
		/// This unlabelled view carries the same Asn.WarehouseId that ReceiveWarehouseId later
		/// reads directly from the Asn object.
		/// </summary>
		public static readonly Domain.Property<double> AsnWarehouseIdProperty = P<AsnDetail>.RegisterView<double>(e => e.AsnWarehouseId, p => p.Asn.WarehouseId);
		/// <summary>
		/// 仓库Id
		/// </summary>
		public double AsnWarehouseId
		{
			get { return GetProperty(AsnWarehouseIdProperty); }
		}

		[CYVIVO.ObjectModel.LabelAttribute("收货仓库")]
		public static readonly Domain.Property<string> AsnWarehouseNameProperty = P<AsnDetail>.RegisterView<string>(e => e.AsnWarehouseName, p => p.Asn.Warehouse.Name);
		/// <summary>
		/// 收货仓库
		/// </summary>
		public string AsnWarehouseName
		{
			get { return GetProperty(AsnWarehouseNameProperty); }
		}

		/// <summary>
		/// The supplier id, name and code are three separate views over the same Asn supplier. Only
		/// the id is nullable here.
		/// </summary>
		public static readonly Domain.Property<double?> AsnSupplierIdProperty = P<AsnDetail>.RegisterView<double?>(e => e.AsnSupplierId, p => p.Asn.SupplierId);
		/// <summary>
		/// 供应商Id
		/// </summary>
		public double? AsnSupplierId
		{
			get { return GetProperty(AsnSupplierIdProperty); }
		}

		[CYVIVO.ObjectModel.LabelAttribute("供应商名称")]
		public static readonly Domain.Property<string> AsnSupplierNameProperty = P<AsnDetail>.RegisterView<string>(e => e.AsnSupplierName, p => p.Asn.Supplier.Name);
		/// <summary>
		/// 供应商名称
		/// </summary>
		public string AsnSupplierName
		{
			get { return GetProperty(AsnSupplierNameProperty); }
		}

		[CYVIVO.ObjectModel.LabelAttribute("供应商编码")]
		public static readonly Domain.Property<string> AsnSupplierCodeProperty = P<AsnDetail>.RegisterView<string>(e => e.AsnSupplierCode, p => p.Asn.Supplier.Code);
		/// <summary>
		/// 供应商编码
		/// </summary>
		public string AsnSupplierCode
		{
			get { return GetProperty(AsnSupplierCodeProperty); }
		}

		/// <summary>
		/// This view is nullable like the supplier id; it exposes only the customer's id, not a
		/// name or code.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("客户")]
		public static readonly Domain.Property<double?> AsnCustomerIdProperty = P<AsnDetail>.RegisterView<double?>(e => e.AsnCustomerId, p => p.Asn.CustomerId);
		/// <summary>
		/// 客户
		/// </summary>
		public double? AsnCustomerId
		{
			get { return GetProperty(AsnCustomerIdProperty); }
		}

		/// <summary>
		/// Besides this view, the StorerCode setter writes into this same property slot through
		/// LoadProperty.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("货主")]
		public static readonly Domain.Property<string> AsnShipperCodeProperty = P<AsnDetail>.RegisterView<string>(e => e.AsnShipperCode, p => p.Asn.ShipperCode);
		/// <summary>
		/// 货主
		/// </summary>
		public string AsnShipperCode
		{
			get { return GetProperty(AsnShipperCodeProperty); }
		}

		/// <summary>
		/// AsnProjectNo and AsnTaskNo are read-only. ProjectNo and TaskNo below use the same paths
		/// but also have setters.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("项目号")]
		public static readonly Domain.Property<string> AsnProjectNoProperty = P<AsnDetail>.RegisterView<string>(e => e.AsnProjectNo, p => p.Asn.ProjectNo);
		/// <summary>
		/// 项目号
		/// </summary>
		public string AsnProjectNo
		{
			get { return GetProperty(AsnProjectNoProperty); }
		}

		[CYVIVO.ObjectModel.LabelAttribute("任务号")]
		public static readonly Domain.Property<string> AsnTaskNoProperty = P<AsnDetail>.RegisterView<string>(e => e.AsnTaskNo, p => p.Asn.TaskNo);
		/// <summary>
		/// 任务号
		/// </summary>
		public string AsnTaskNo
		{
			get { return GetProperty(AsnTaskNoProperty); }
		}

		/// <summary>
		/// The source is taken from the Asn, so every line of one Asn reports that Asn's source.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("来源")]
		public static readonly Domain.Property<CYVIVO.WMS.Receipt.AsnSource> AsnSourceProperty = P<AsnDetail>.RegisterView<CYVIVO.WMS.Receipt.AsnSource>(e => e.AsnSource, p => p.Asn.AsnSource);
		/// <summary>
		/// 收货来源
		/// </summary>
		public CYVIVO.WMS.Receipt.AsnSource AsnSource
		{
			get { return GetProperty(AsnSourceProperty); }
		}

		/// <summary>
		/// This path goes through the detail's own CollectBy reference, not through the Asn.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("收货人")]
		public static readonly Domain.Property<string> CollectByNameProperty = P<AsnDetail>.RegisterView<string>(e => e.CollectByName, p => p.CollectBy.Name);
		/// <summary>
		/// 收货人
		/// </summary>
		public string CollectByName
		{
			get { return GetProperty(CollectByNameProperty); }
		}

		/// <summary>
		/// RequiredArrivalDate further down reads this property and writes into its slot with
		/// LoadProperty.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("交货日期")]
        public static readonly Domain.Property<DateTime?> DeliveryDateProperty = P<AsnDetail>.RegisterView<DateTime?>(e => e.DeliveryDate, p => p.Asn.DeliveryDate);
        /// <summary>
		/// 交货日期
		/// </summary>
		public DateTime? DeliveryDate
		{
			get { return GetProperty(DeliveryDateProperty); }
		}

		/// <summary>
		/// This flag and IsAutomatedStorage both go through ReceiveStorageLocation, the same
		/// reference that ReceiveArea and StorageLocationId use.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("收货暂存")]
		public static readonly Domain.Property<bool> ReceiveStorageLocationIsTemporaryProperty = P<AsnDetail>.RegisterView<bool>(e => e.ReceiveStorageLocationIsTemporary, p => p.ReceiveStorageLocation.IsTemporary);
		/// <summary>
		/// 收货暂存位
		/// </summary>
		public bool ReceiveStorageLocationIsTemporary
		{
			get { return GetProperty(ReceiveStorageLocationIsTemporaryProperty); }
		}

		[CYVIVO.ObjectModel.LabelAttribute("是否立库库位")]
		public static readonly Domain.Property<bool> IsAutomatedStorageProperty = P<AsnDetail>.RegisterView<bool>(e => e.IsAutomatedStorage, p => p.ReceiveStorageLocation.IsAutomatedStorage);
		/// <summary>
		/// 是否立库库位
		/// </summary>
		public bool IsAutomatedStorage
		{
			get { return GetProperty(IsAutomatedStorageProperty); }
		}

		/// <summary>
		/// The path points at this entity's own ExpectQty, so this is the same quantity exposed
		/// under a second, labelled registration rather than a value taken from another entity.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("预期数量")]
		public static readonly Domain.Property<decimal> PtExpectQtyProperty = P<AsnDetail>.RegisterView<decimal>(e => e.PtExpectQty, p => p.ExpectQty);
		/// <summary>
		/// 预期数量
		/// </summary>
		public decimal PtExpectQty
		{
			get { return GetProperty(PtExpectQtyProperty); }
		}

		/// <summary>
		/// This uses the same path as AsnProjectNo but is a separate registration. Its setter
		/// writes with LoadProperty instead of SetProperty.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("项目号")]
		public static readonly Domain.Property<string> ProjectNoProperty = P<AsnDetail>.RegisterView<string>(e => e.ProjectNo, p => p.Asn.ProjectNo);
		/// <summary>
		/// 项目号
		/// </summary>
		public string ProjectNo
		{
			get { return GetProperty(ProjectNoProperty); }
			set { LoadProperty(ProjectNoProperty, value); }
		}

		/// <summary>
		/// Built like ProjectNo: it shares its path with AsnTaskNo and adds a LoadProperty setter.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("任务号")]
		public static readonly Domain.Property<string> TaskNoProperty = P<AsnDetail>.RegisterView<string>(e => e.TaskNo, p => p.Asn.TaskNo);
		/// <summary>
		/// 任务号
		/// </summary>
		public string TaskNo
		{
			get { return GetProperty(TaskNoProperty); }
			set { LoadProperty(TaskNoProperty, value); }
		}

		/// <summary>
		/// A read-only Asn flag; no member of this class branches on it.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("原发料单退料")]
		public static readonly Domain.Property<bool> IsSourceReturnProperty = P<AsnDetail>.RegisterView<bool>(e => e.IsSourceReturn, p => p.Asn.IsSourceReturn);
		/// <summary>
		/// 原发料单退料
		/// </summary>
		public bool IsSourceReturn
		{
			get { return GetProperty(IsSourceReturnProperty); }
		}

		/// <summary>
		/// This is registered as a plain stored string, not as a view of ReceiveStorageLocation, so
		/// nothing here derives it from the location. It holds whatever was last assigned.
		/// </summary>
		public static readonly Domain.Property<string> ReceiveStorageLocationNameProperty = P<AsnDetail>.Register<string>(e => e.ReceiveStorageLocationName);
        public string ReceiveStorageLocationName
        {
            get { return GetProperty(ReceiveStorageLocationNameProperty); }
            set { SetProperty(ReceiveStorageLocationNameProperty, value); }
        }

        /// <summary>
        /// This item code is stored on the detail; this class does not fill it from any item
        /// reference.
        /// </summary>
        public static readonly Domain.Property<string> AsnDetailItemCodeProperty = P<AsnDetail>.Register<string>(e => e.AsnDetailItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string AsnDetailItemCode
        {
            get { return GetProperty(AsnDetailItemCodeProperty); }
            set { SetProperty(AsnDetailItemCodeProperty,value); }
        }

		/// <summary>
		/// Unlike ItemPackageRuleCode, this is stored rather than viewed, so it is not refreshed
		/// from ItemPackageRule by anything in this class.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("包装规则")]
        public static readonly Domain.Property<string> ItemPackageRuleNameProperty = P<AsnDetail>.Register<string>(e => e.ItemPackageRuleName);
		/// <summary>
		/// 包装规则
		/// </summary>
		public string ItemPackageRuleName
		{
			get { return GetProperty(ItemPackageRuleNameProperty); }
			set { SetProperty(ItemPackageRuleNameProperty, value); }
		}

		/// <summary>
		/// A stored label for the package-rule detail, kept in the same way as ItemPackageRuleName.
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("包装规则明细")]
		public static readonly Domain.Property<string> ItemPackageRuleDetailNameProperty = P<AsnDetail>.Register<string>(e => e.ItemPackageRuleDetailName);
		/// <summary>
		/// 包装规则明细
		/// </summary>
		public string ItemPackageRuleDetailName
		{
			get { return GetProperty(ItemPackageRuleDetailNameProperty); }
			set { SetProperty(ItemPackageRuleDetailNameProperty, value); }
		}

        /// <summary>
        /// The quantity for several package-rule details is kept as one string. This class neither
        /// parses nor builds it, and it does not feed ExpectQty.
        /// </summary>
        public static readonly Domain.Property<string> ExpectQtyExtProperty = P<AsnDetail>.Register<string>(e => e.ExpectQtyExt);
        /// <summary>
		/// 预期数量（多个物料包装规则明细）
		/// </summary>
		public string ExpectQtyExt
        {
            get { return GetProperty(ExpectQtyExtProperty); }
            set { SetProperty(ExpectQtyExtProperty, value); }
        }

        /// <summary>
        /// ActualQtyExt pairs with ExpectQtyExt. It is a plain string and is independent of
        /// ActualQty and ReceiptQty.
        /// </summary>
        public static readonly Domain.Property<string> ActualQtyExtProperty = P<AsnDetail>.Register<string>(e => e.ActualQtyExt);
        /// <summary>
		/// 实收数量（多个物料包装规则明细）
		/// </summary>
		public string ActualQtyExt
        {
            get { return GetProperty(ActualQtyExtProperty); }
            set { SetProperty(ActualQtyExtProperty, value); }
        }

        #region 批次设置

        /// <summary>
        /// Each batch attribute has one nullable InputType flag. A value is present after
        /// construction, but null can still be assigned through the setter.
        /// </summary>
        public static readonly Domain.Property<InputType?> IsProductDateProperty = P<AsnDetail>.Register<InputType?>(e => e.IsProductDate);
        /// <summary>
        /// 生产日期
        /// </summary>
        public InputType? IsProductDate
        {
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }

        public static readonly Domain.Property<InputType?> IsInvalidDateProperty = P<AsnDetail>.Register<InputType?>(e => e.IsInvalidDate);
        /// <summary>
        /// 失效日期
        /// </summary>
        public InputType? IsInvalidDate
        {
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        public static readonly Domain.Property<InputType?> IsProductBatchProperty = P<AsnDetail>.Register<InputType?>(e => e.IsProductBatch);
        /// <summary>
        /// 生产批号
        /// </summary>
        public InputType? IsProductBatch
        {
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }

        /// <summary>
        /// IsBatchArr05 through IsBatchArr12 follow the same pattern as the date and batch-number
        /// flags above and get the same Required default.
        /// </summary>
        public static readonly Domain.Property<InputType?> IsBatchArr05Property = P<AsnDetail>.Register<InputType?>(e => e.IsBatchArr05);
        /// <summary>
        /// 属性5
        /// </summary>
        public InputType? IsBatchArr05
        {
            get { return GetProperty(IsBatchArr05Property); }
            set { SetProperty(IsBatchArr05Property, value); }
        }

        public static readonly Domain.Property<InputType?> IsBatchArr06Property = P<AsnDetail>.Register<InputType?>(e => e.IsBatchArr06);
        /// <summary>
        /// 属性6
        /// </summary>
        public InputType? IsBatchArr06
        {
            get { return GetProperty(IsBatchArr06Property); }
            set { SetProperty(IsBatchArr06Property, value); }
        }

        public static readonly Domain.Property<InputType?> IsBatchArr07Property = P<AsnDetail>.Register<InputType?>(e => e.IsBatchArr07);
        /// <summary>
        /// 属性7
        /// </summary>
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }

        public static readonly Domain.Property<InputType?> IsBatchArr08Property = P<AsnDetail>.Register<InputType?>(e => e.IsBatchArr08);
        /// <summary>
        /// 属性8
        /// </summary>
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }

        public static readonly Domain.Property<InputType?> IsBatchArr09Property = P<AsnDetail>.Register<InputType?>(e => e.IsBatchArr09);
        /// <summary>
        /// 属性9
        /// </summary>
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }

        public static readonly Domain.Property<InputType?> IsBatchArr10Property = P<AsnDetail>.Register<InputType?>(e => e.IsBatchArr10);
        /// <summary>
        /// 属性10
        /// </summary>
        public InputType? IsBatchArr10
        {
            get { return GetProperty(IsBatchArr10Property); }
            set { SetProperty(IsBatchArr10Property, value); }
        }

        public static readonly Domain.Property<InputType?> IsBatchArr11Property = P<AsnDetail>.Register<InputType?>(e => e.IsBatchArr11);
        /// <summary>
        /// 属性11
        /// </summary>
        public InputType? IsBatchArr11
        {
            get { return GetProperty(IsBatchArr11Property); }
            set { SetProperty(IsBatchArr11Property, value); }
        }

        public static readonly Domain.Property<InputType?> IsBatchArr12Property = P<AsnDetail>.Register<InputType?>(e => e.IsBatchArr12);
        /// <summary>
        /// 属性12
        /// </summary>
        public InputType? IsBatchArr12
        {
            get { return GetProperty(IsBatchArr12Property); }
            set { SetProperty(IsBatchArr12Property, value); }
        }

        /// <summary>
        /// The constructor gives ShelfLife no value, so it stays unset until someone assigns it.
        /// </summary>
        public static readonly Domain.Property<decimal?> ShelfLifeProperty = P<AsnDetail>.Register<decimal?>(e => e.ShelfLife);
        /// <summary>
        /// 保质期
        /// </summary>
        public decimal? ShelfLife
        {
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }
        #endregion

        /// <summary>
        /// This is stored, not computed, so it holds only what code elsewhere assigns. As a
        /// non-nullable decimal, it cannot express "unknown" separately from an actual value.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("采购单未收数量")]
        public static readonly Domain.Property<decimal> NotRecQtyProperty = P<AsnDetail>.Register<decimal>(e => e.NotRecQty);
        /// <summary>
        /// 采购单未收数量
        /// </summary>
        public decimal NotRecQty
        {
            get { return GetProperty(NotRecQtyProperty); }
            set { SetProperty(NotRecQtyProperty, value); }
        }

        /// <summary>
        /// Also a stored, non-nullable decimal that nothing in this class calculates.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("未建单未收数量")]
        public static readonly Domain.Property<decimal> UnbuiltQtyProperty = P<AsnDetail>.Register<decimal>(e => e.UnbuiltQty);
        /// <summary>
        /// 未建单未收数量
        /// </summary>
        public decimal UnbuiltQty
        {
            get { return GetProperty(UnbuiltQtyProperty); }
            set { SetProperty(UnbuiltQtyProperty, value); }
        }

        /// <summary>
        /// Only the flag is stored here. This class does not compare it against ActualQty or
        /// ExpectQty.
        /// </summary>
        public static readonly Domain.Property<bool> HasIsUpExpectProperty = P<AsnDetail>.Register<bool>(e => e.HasIsUpExpect);
        /// <summary>
        /// 可超收
        /// </summary>
        public bool HasIsUpExpect
        {
            get { return GetProperty(HasIsUpExpectProperty); }
            set { SetProperty(HasIsUpExpectProperty, value); }
        }

        /// <summary>
        /// A plain stored flag; no logic in this class reads it.
        /// </summary>
        public static readonly Domain.Property<bool> IsBatchProperty = P<AsnDetail>.Register<bool>(e => e.IsBatch);
        /// <summary>
        /// ＭＥＳ页面是否存在批次三阶
        /// </summary>
        public bool IsBatch
        {
            get { return GetProperty(IsBatchProperty); }
            set { SetProperty(IsBatchProperty, value); }
        }

        /// <summary>
        /// A stored name string; no ext property is resolved from it here.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("来源扩展属性")]
        public static readonly Domain.Property<string> SourceItemExtPropNameProperty = P<AsnDetail>.Register<string>(e => e.SourceItemExtPropName);
        /// <summary>
        /// 来源扩展属性
        /// </summary>
        public string SourceItemExtPropName
        {
            get { return GetProperty(SourceItemExtPropNameProperty); }
            set { SetProperty(SourceItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Despite the flag-like name, this is stored as text, so any checks against it are string
        /// comparisons made elsewhere.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("原批次退")]
        public static readonly Domain.Property<string> IsReturnSourceLotExtProperty = P<AsnDetail>.Register<string>(e => e.IsReturnSourceLotExt);
        /// <summary>
        /// 原批次退
        /// </summary>
        public string IsReturnSourceLotExt
        {
            get { return GetProperty(IsReturnSourceLotExtProperty); }
            set { SetProperty(IsReturnSourceLotExtProperty, value); }
        }

        /// <summary>
        /// A stored flag; this class creates no serial numbers from it.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("是否生成序列号")]
        public static readonly Domain.Property<bool> IsCreateSnProperty = P<AsnDetail>.Register<bool>(e => e.IsCreateSn);
        /// <summary>
        /// 是否生成序列号
        /// </summary>
        public bool IsCreateSn
        {
            get { return GetProperty(IsCreateSnProperty); }
            set { SetProperty(IsCreateSnProperty, value); }
        }
        /// <summary>
        /// 是否样品
        /// </summary>
        [CYVIVO.ObjectModel.Label("是否样品")]
        public static readonly Property<IsSample?> IsSampleProperty = P<AsnDetail>.Register(e => e.IsSample);
        /// <summary>
        /// A nullable enum, so "not specified" is a separate state from each IsSample value.
        /// </summary>
        public IsSample? IsSample
        {
            get { return GetProperty(IsSampleProperty); }
            set { SetProperty(IsSampleProperty, value); }
        }

        /// <summary>
        /// UDI
        /// </summary>
        [CYVIVO.ObjectModel.Label("UDI")]
        public static readonly Property<string> UdiProperty = P<AsnDetail>.Register(e => e.Udi);
        /// <summary>
        /// Stored as free text; no format is checked here.
        /// </summary>
        public string Udi
        {
            get { return GetProperty(UdiProperty); }
            set { SetProperty(UdiProperty, value); }
        }

        /// <summary>
        /// 供应商生产批次
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应商生产批次")]
        public static readonly Property<string> SupplierProdBatchProperty = P<AsnDetail>.Register(e => e.SupplierProdBatch);
        /// <summary>
        /// The supplier's batch and production time are two independent fields, and nothing here
        /// checks them against each other or against the batch-attribute flags.
        /// </summary>
        public string SupplierProdBatch
        {
            get { return GetProperty(SupplierProdBatchProperty); }
            set { SetProperty(SupplierProdBatchProperty, value); }
        }

        /// <summary>
        /// 供应商生产日期
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应商生产日期")]
        public static readonly Property<DateTime?> SupplierProdTimeProperty = P<AsnDetail>.Register(e => e.SupplierProdTime);
        public DateTime? SupplierProdTime
        {
            get { return GetProperty(SupplierProdTimeProperty); }
            set { SetProperty(SupplierProdTimeProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [CYVIVO.ObjectModel.Label("工单")]
        public static readonly Property<double?> WoIdProperty = P<AsnDetail>.Register(e => e.WoId);
        /// <summary>
        /// This is the registered, stored field. WorkOrderId below is only another name for it.
        /// </summary>
        public double? WoId
        {
            get { return GetProperty(WoIdProperty); }
            set { SetProperty(WoIdProperty, value); }
        }

        /// <summary>
        /// 工单（同 WoId）
        /// </summary>
        public double? WorkOrderId
        {
            // WorkOrderId has no registration of its own: reads and writes pass straight through
            // to WoId. Both names therefore always agree, and only WoIdProperty is tracked.
            get { return WoId; }
            set { WoId = value; }
        }

        /// <summary>
        /// 工单工位
        /// </summary>
        [CYVIVO.ObjectModel.Label("工单工位")]
        public static readonly Property<double?> WorkOrderStationIdProperty = P<AsnDetail>.Register(e => e.WorkOrderStationId);
        /// <summary>
        /// A plain nullable id registered with Register, not RegisterRefId, so there is no entity
        /// navigation for the station.
        /// </summary>
        public double? WorkOrderStationId
        {
            get { return GetProperty(WorkOrderStationIdProperty); }
            set { SetProperty(WorkOrderStationIdProperty, value); }
        }
        /// <summary>
        /// 文件版本
        /// </summary>
        [CYVIVO.ObjectModel.Label("文件版本")]
        public static readonly Property<string> FileVersionProperty = P<AsnDetail>.Register(e => e.FileVersion);
        /// <summary>
        /// A stored string with no link to WoId or the station in this class.
        /// </summary>
        public string FileVersion
        {
            get { return GetProperty(FileVersionProperty); }
            set { SetProperty(FileVersionProperty, value); }
        }
        /// <summary>
        /// 是否特殊
        /// </summary>
        [CYVIVO.ObjectModel.Label("是否特殊")]
        public static readonly Property<string> IsSpecialProperty = P<AsnDetail>.Register(e => e.IsSpecial);
        /// <summary>
        /// A string rather than a bool, so "special" is whatever text value callers agree on.
        /// </summary>
        public string IsSpecial
        {
            get { return GetProperty(IsSpecialProperty); }
            set { SetProperty(IsSpecialProperty, value); }
        }
        /// <summary>
        /// 退料类型
        /// </summary>
        [CYVIVO.ObjectModel.Label("退料类型")]
        public static readonly Property<ReturnType?> ReturnTypeProperty = P<AsnDetail>.Register(e => e.ReturnType);
        /// <summary>
        /// A nullable enum, so a line can have no return type at all.
        /// </summary>
        public ReturnType? ReturnType
        {
            get { return GetProperty(ReturnTypeProperty); }
            set { SetProperty(ReturnTypeProperty, value); }
        }
        /// <summary>
        /// 父箱号
        /// </summary>
        [CYVIVO.ObjectModel.Label("父箱号")]
        public static readonly Property<string> ParentBoxCodeProperty = P<AsnDetail>.Register(e => e.ParentBoxCode);
        /// <summary>
        /// ParentBoxCode, BoxSpec and ChargeNo are independent stored strings. BoxCode below does
        /// not read ParentBoxCode.
        /// </summary>
        public string ParentBoxCode
        {
            get { return GetProperty(ParentBoxCodeProperty); }
            set { SetProperty(ParentBoxCodeProperty, value); }
        }
        /// <summary>
        /// 箱规
        /// </summary>
        [CYVIVO.ObjectModel.Label("箱规")]
        public static readonly Property<string> BoxSpecProperty = P<AsnDetail>.Register(e => e.BoxSpec);
        /// <summary>
        /// Box specification is stored as free text; this class derives no quantity from it.
        /// </summary>
        public string BoxSpec
        {
            get { return GetProperty(BoxSpecProperty); }
            set { SetProperty(BoxSpecProperty, value); }
        }
        /// <summary>
        /// 物流单号
        /// </summary>
        [CYVIVO.ObjectModel.Label("物流单号")]
        public static readonly Property<string> ChargeNoProperty = P<AsnDetail>.Register(e => e.ChargeNo);
        /// <summary>
        /// The label calls this a logistics number even though the property is named ChargeNo, and
        /// the value is stored on each line.
        /// </summary>
        public string ChargeNo
        {
            get { return GetProperty(ChargeNoProperty); }
            set { SetProperty(ChargeNoProperty, value); }
        }
        /// <summary>
        /// 箱号：即明细的LPN
        /// </summary>
        public string BoxCode
        {
            // Forwards to the inherited Lpn, so setting BoxCode changes Lpn and the reverse.
            get { return Lpn; }
            set { Lpn = value; }
        }
        /// <summary>
        /// 明细ID
        /// </summary>
        public double ASNDetailId
        {
            // Read-only, because it simply returns the entity's own Id.
            get { return Id; }
        }
        /// <summary>
        /// 收货仓库：ASN单的仓库
        /// </summary>
        public double ReceiveWarehouseId
        {
            // This reads through the Asn object with no null check, unlike ReceiveArea's ?.. It
            // needs the parent Asn to be resolvable when called, and it does not use the
            // AsnWarehouseId view.
            get { return Asn.WarehouseId; }
        }
        /// <summary>
        /// 收货库区：收货库位所在的库区
        /// </summary>
        public CYVIVO.Warehouses.StorageArea ReceiveArea
        {
            // The ?. makes this return null when no receive location is set, instead of throwing.
            get { return ReceiveStorageLocation?.Area; }
        }

        // 盘点生成ASN时的叫法：映射到本明细已有的字段
        /// <summary>计划数量：即预期数量 ExpectQty</summary>
        public decimal PlanQty
        {
            // PlanQty is a pure alias of ExpectQty: there is no separate storage, so both names
            // always hold the same number.
            get { return ExpectQty; }
            set { ExpectQty = value; }
        }
        /// <summary>收货数量：即实到数量 ActualQty（未收为 0）</summary>
        public decimal ReceiptQty
        {
            // ActualQty is nullable, and ?? 0 turns "not received" into zero. For example, a null
            // ActualQty reads as 0, while setting ReceiptQty to 12 stores 12 in ActualQty, which
            // then reads back as 12. Because of this mapping, a read of ReceiptQty cannot tell
            // "received zero" apart from "not received".
            get { return ActualQty ?? 0; }
            set { ActualQty = value; }
        }
        /// <summary>货主：ASN单的货主编码（未挂到单据前先记在明细上）</summary>
        public string StorerCode
        {
            // The setter loads into AsnShipperCodeProperty, the view slot, rather than into the
            // Asn. The getter returns that same slot through AsnShipperCode.
            get { return AsnShipperCode; }
            set { LoadProperty(AsnShipperCodeProperty, value); }
        }
        /// <summary>要求到货日期：ASN单的送货日期</summary>
        public DateTime? RequiredArrivalDate
        {
            // RequiredArrivalDate is built like StorerCode: it reads the DeliveryDate view, and
            // its setter loads directly into that view's slot.
            get { return DeliveryDate; }
            set { LoadProperty(DeliveryDateProperty, value); }
        }
        /// <summary>库位：即收货库位</summary>
        public double StorageLocationId
        {
            // This goes through the ReceiveStorageLocationId accessor in both directions, so it is
            // the same reference the location-based views use.
            get { return ReceiveStorageLocationId; }
            set { ReceiveStorageLocationId = value; }
        }
        /// <summary>库区：收货库位所在的库区</summary>
        public double StorageAreaId
        {
            // The getter reads ReceiveAreaId, but the setter loads ReceiveAreaIdProperty directly
            // instead of using that property's setter. ReceiveArea above is taken from the
            // location, not from this id, so keeping the two consistent is up to the caller.
            get { return ReceiveAreaId; }
            set { LoadProperty(ReceiveAreaIdProperty, value); }
        }
        /// <summary>
        /// 收货后的库存状态：按检验结果与质检处理方式算出（同收货过账）；
        /// 设为合格即检验合格，冻结即未检验，其余为待检
        /// </summary>
        public CYVIVO.Inventory.Onhands.OnhandState OnhandState
        {
            // Each read resolves AsnService from AppRuntime.Service and passes both
            // InspectionResult and QuaInspectionProcess to it. The setter only ever changes
            // InspectionResult.
            get { return AppRuntime.Service.Resolve<AsnService>().GetOnhandState(InspectionResult, QuaInspectionProcess); }
            set
            {
                // For example, setting Normal stores Pass, Frozen clears the result to null, and
                // any other state stores NeedInspection. The getter also depends on
                // QuaInspectionProcess, so this code does not guarantee that a value read back
                // equals the one that was set.
                if (value == CYVIVO.Inventory.Onhands.OnhandState.Normal) InspectionResult = CYVIVO.Common.InspectionResult.Pass;
                else if (value == CYVIVO.Inventory.Onhands.OnhandState.Frozen) InspectionResult = null;
                else InspectionResult = CYVIVO.Common.InspectionResult.NeedInspection;
            }
        }
        /// <summary>净重：即 Weight</summary>
        public decimal? NetWeight
        {
            // An alias with no storage of its own; the value lives in Weight.
            get { return Weight; }
            set { Weight = value; }
        }
        /// <summary>体积：即 Volume</summary>
        public decimal? Volumn
        {
            // Volumn is only an alias of Volume, so the two names share one value.
            get { return Volume; }
            set { Volume = value; }
        }
        /// <summary>
        /// Nullable, so there are three states: true, false, and null for "never set".
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("是否冲销过账")]
        public static readonly Domain.Property<bool?> IsUnPostingProperty = P<AsnDetail>.Register<bool?>(e => e.IsUnPosting);
        public bool? IsUnPosting { get => GetProperty(IsUnPostingProperty); set => SetProperty(IsUnPostingProperty, value); }

        /// <summary>
        /// Unlike AsnId, this is a Normal reference, not the parent. Its id is read and written
        /// through the nullable accessors, so a line can have no cost center. No entity-valued
        /// property is registered alongside it, so only the id is exposed.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("成本中心")]
        public static readonly Domain.IRefIdProperty CostCenterIdProperty = P<AsnDetail>.RegisterRefId<double>(e => e.CostCenterId, Domain.ReferenceType.Normal);
        public double? CostCenterId { get => GetRefNullableId(CostCenterIdProperty); set => SetRefNullableId(CostCenterIdProperty, value); }
        #endregion PropertyDefine
    }

}
