/*
 * Holds the data for ASN lines and for requests that build ASNs from purchase order detail lines.
 * AsnViewModelBase registers each field as a static managed property through P<AsnViewModelBase>.
 * Its instance properties hold no backing fields: they read and write through
 * GetProperty/SetProperty, or through the ref-id and ref-entity helpers of the ViewModel base. The
 * package rule and the package rule detail are each an id property plus an entity property
 * registered against that id. CreateAsnData and CreateAsnDataDetail are plain serializable classes
 * with auto-properties: a header with ids and flags, and a list of lines, each pointing at one
 * purchase order detail with its quantity, dates, lot attributes and package choice.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.ObjectModel.Validation;
using CYVIVO.Common;
using CYVIVO.Packages;
namespace CYVIVO.WMS.Receipt
{
	/// <summary>
	/// New fields follow the same pair as the ones below: a static registration whose lambda names
	/// the wrapper property, and a wrapper that passes that same static field to
	/// GetProperty/SetProperty. A wrapper given another field's static would read and write that
	/// other field's value instead of its own.
	/// </summary>
	[Serializable]
	public class AsnViewModelBase : ViewModel
	{

		[LabelAttribute("采购订单号")]
		public static readonly Property<string> PoNosProperty = P<AsnViewModelBase>.Register(e => e.PoNos);

		[LabelAttribute("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<AsnViewModelBase>.Register(e => e.ItemCode);

		/// <summary>
		/// ItemId is a double, as are the other ids in this document (ItemPackageRuleId, PoDtlId,
		/// WarehouseId, SupplierId), so code that compares or keys on them works with double values
		/// rather than integers.
		/// </summary>
		public static readonly Property<double> ItemIdProperty = P<AsnViewModelBase>.Register(e => e.ItemId);

		[LabelAttribute("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<AsnViewModelBase>.Register(e => e.ItemName);

		[LabelAttribute("规格型号")]
		public static readonly Property<string> ItemSpecProperty = P<AsnViewModelBase>.Register(e => e.ItemSpec);


		[LabelAttribute("单位(主)")]
		public static readonly Property<string> UnitNameProperty = P<AsnViewModelBase>.Register(e => e.UnitName);


		[LabelAttribute("预期数量(主)")]
		public static readonly Property<Decimal?> ExpectQtyProperty = P<AsnViewModelBase>.Register(e => e.ExpectQty);


		[LabelAttribute("创建人")]
		public static readonly Property<String> CreateByNameProperty = P<AsnViewModelBase>.Register(e => e.CreateByName);


		[LabelAttribute("创建时间")]
		public static readonly Property<DateTime> CreateDateProperty = P<AsnViewModelBase>.Register(e => e.CreateDate);


		[LabelAttribute("修改人")]
		public static readonly Property<String> UpdateByNameProperty = P<AsnViewModelBase>.Register(e => e.UpdateByName);


		[LabelAttribute("修改时间")]
		public static readonly Property<DateTime> UpdateDateProperty = P<AsnViewModelBase>.Register(e => e.UpdateDate);


		[LabelAttribute("物料扩展属性")]
		public static readonly Property<string> ItemExtPropProperty = P<AsnViewModelBase>.Register(e => e.ItemExtProp);


		[LabelAttribute("物料扩展属性")]
		public static readonly Property<string> ItemExtPropNameProperty = P<AsnViewModelBase>.Register(e => e.ItemExtPropName);


		[LabelAttribute("来源扩展属性")]
		public static readonly Property<string> SourceItemExtPropNameProperty = P<AsnViewModelBase>.Register(e => e.SourceItemExtPropName);

		[LabelAttribute("发运订单号")]
		public static readonly Property<String> SoNosProperty = P<AsnViewModelBase>.Register(e => e.SoNos);
		[LabelAttribute("相关单号")]
		public static readonly Property<String> OrderNoProperty = P<AsnViewModelBase>.Register(e => e.OrderNo);
		[LabelAttribute("相关单行号")]
		public static readonly Property<String> OrderLineNoProperty = P<AsnViewModelBase>.Register(e => e.OrderLineNo);
		[LabelAttribute("启用物料扩展属性")]
		public static readonly Property<Boolean> EnableItemExtPropProperty = P<AsnViewModelBase>.Register(e => e.EnableItemExtProp);
		/// <summary>
		/// The package rule is modelled as two registrations: this id property, and
		/// ItemPackageRuleProperty below, which RegisterRef takes with this id property as its
		/// argument, linking the two as one reference.
		/// </summary>
		[LabelAttribute("包装规则")]
		public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<AsnViewModelBase>.RegisterRefId(e => e.ItemPackageRuleId);


		public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<AsnViewModelBase>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);


		[LabelAttribute("包装单位")]
		public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<AsnViewModelBase>.RegisterRefId(e => e.ItemPackageRuleDetailId);


		public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<AsnViewModelBase>.RegisterRef(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);

		[LabelAttribute("包装产品数")]
		public static readonly Property<Decimal> ItemPackQtyProperty = P<AsnViewModelBase>.Register(e => e.ItemPackQty);
		[LabelAttribute("是否需检验")]
		public static readonly Property<Boolean> IsIqcProperty = P<AsnViewModelBase>.Register(e => e.IsIqc);

		/// <summary>
		/// ItemPackageRuleName and PackageUnitName are plain string properties, apart from the
		/// ItemPackageRule and ItemPackageRuleDetail references. Nothing shown here updates them
		/// when a reference changes, so they must be set on their own.
		/// </summary>
		[LabelAttribute("包装规则名称")]
		public static readonly Property<String> ItemPackageRuleNameProperty = P<AsnViewModelBase>.Register(e => e.ItemPackageRuleName);

		[LabelAttribute("包装单位名称")]
		public static readonly Property<String> PackageUnitNameProperty = P<AsnViewModelBase>.Register(e => e.PackageUnitName);
		/// <summary>
		/// FKH is a plain string, not a reference property, so no related entity can be loaded
		/// through it.
		/// </summary>
		[LabelAttribute("客户")]
		public static readonly Property<String> FKHProperty = P<AsnViewModelBase>.Register(e => e.FKH);
		[LabelAttribute("是否赠品")]
		public static readonly Property<Boolean> IsGiftProperty = P<AsnViewModelBase>.Register(e => e.IsGift);

		[LabelAttribute("采购订单行号")]
		public static readonly Property<String> PoDtlLineNoProperty = P<AsnViewModelBase>.Register(e => e.PoDtlLineNo);

		[LabelAttribute("物料负责人")]
		public static readonly Property<String> ItemManagerNameProperty = P<AsnViewModelBase>.Register(e => e.ItemManagerName);


        public string PoNos
        {
            get { return GetProperty(PoNosProperty); }
            set { SetProperty(PoNosProperty, value); }
        }
        public string ItemCode
        {
            get { return GetProperty<string>(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        public double ItemId
        {
            get { return this.GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }
        public string ItemName
        {
            get { return GetProperty<string>(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        public string ItemSpec
        {
            get { return GetProperty<string>(ItemSpecProperty); }
            set { SetProperty(ItemSpecProperty, value); }
        }
        public string UnitName
        {
            get { return GetProperty<string>(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }
        public Decimal? ExpectQty
        {
            get { return this.GetProperty(ExpectQtyProperty); }
            set { this.SetProperty(ExpectQtyProperty, value); }
        }

        public String CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }
        public DateTime CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        public String UpdateByName
        {
            get { return GetProperty(UpdateByNameProperty); }
            set { SetProperty(UpdateByNameProperty, value); }
        }
        public DateTime UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }
        public string ItemExtProp
        {
            get { return GetProperty<string>(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        public string ItemExtPropName
        {
            get { return GetProperty<string>(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        public string SourceItemExtPropName
        {
            get { return GetProperty<string>(SourceItemExtPropNameProperty); }
            set { SetProperty(SourceItemExtPropNameProperty, value); }
        }
        public String SoNos
        {
            get { return GetProperty(SoNosProperty); }
            set { SetProperty(SoNosProperty, value); }
        }
        public String OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }
        public String OrderLineNo
        {
            get { return GetProperty(OrderLineNoProperty); }
            set { SetProperty(OrderLineNoProperty, value); }
        }

        public Boolean EnableItemExtProp
        {
            get { return GetProperty(EnableItemExtPropProperty); }
            set { SetProperty(EnableItemExtPropProperty, value); }
        }
        /// <summary>
        /// The rule id is read through GetRefId and is a non-nullable double, whereas
        /// CreateAsnViewModel.AsnId uses the nullable variants. This reference therefore has no
        /// null id at the type level.
        /// </summary>
        public double ItemPackageRuleId
        {
            get { return this.GetRefId(ItemPackageRuleIdProperty); }
            set { this.SetRefId(ItemPackageRuleIdProperty, value); }
        }

        /// <summary>
        /// Reads and writes the entity side of the reference bound to ItemPackageRuleIdProperty, so
        /// callers can work with either the id or the entity object of the same reference.
        /// </summary>
        public ItemPackageRule ItemPackageRule
        {
            get { return this.GetRefEntity(ItemPackageRuleProperty); }
            set { this.SetRefEntity(ItemPackageRuleProperty, value); }
        }

        public double ItemPackageRuleDetailId
        {
            get { return this.GetRefId(ItemPackageRuleDetailIdProperty); }
            set { this.SetRefId(ItemPackageRuleDetailIdProperty, value); }
        }

        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
            get { return this.GetRefEntity(ItemPackageRuleDetailProperty); }
            set { this.SetRefEntity(ItemPackageRuleDetailProperty, value); }
        }
        public Decimal ItemPackQty
        {
            get { return GetProperty(ItemPackQtyProperty); }
            set { SetProperty(ItemPackQtyProperty, value); }
        }
        public Boolean IsIqc
        {
            get { return GetProperty(IsIqcProperty); }
            set { SetProperty(IsIqcProperty, value); }
        }
        public String ItemPackageRuleName
        {
            get { return GetProperty(ItemPackageRuleNameProperty); }
            set { SetProperty(ItemPackageRuleNameProperty, value); }
        }
        public String PackageUnitName
        {
            get { return GetProperty(PackageUnitNameProperty); }
            set { SetProperty(PackageUnitNameProperty, value); }
        }
        public String FKH
        {
            get { return GetProperty(FKHProperty); }
            set { SetProperty(FKHProperty, value); }
        }
        public Boolean IsGift
        {
            get { return GetProperty(IsGiftProperty); }
            set { SetProperty(IsGiftProperty, value); }
        }
        public String PoDtlLineNo
        {
            get { return GetProperty(PoDtlLineNoProperty); }
            set { SetProperty(PoDtlLineNoProperty, value); }
        }
        public String ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }
	}

    /// <summary>
    /// 按批次生成ASN的参数
    /// </summary>
    [Serializable]
    public class CreateAsnData
    {
        /// <summary>
        /// Details starts as an empty list, so a new instance can take lines with Add straight
        /// away. It becomes null only if a caller assigns null.
        /// </summary>
        public List<CreateAsnDataDetail> Details { get; set; } = new List<CreateAsnDataDetail>();

        public double WarehouseId { get; set; }

        /// <summary>
        /// TransactionId and IsPt are plain values with no further handling in this class.
        /// </summary>
        public double TransactionId { get; set; }
        /// <summary>
        /// 是否启用了送货明细
        /// </summary>
        public Boolean IsEnableDelivery { get; set; }
        public bool IsPt { get; set; }
        /// <summary>
        /// 供应商Id
        /// </summary>
        public double SupplierId { get; set; }
        /// <summary>
        /// AsnId is nullable, unlike WarehouseId and SupplierId, so a request can be built with or
        /// without an ASN id.
        /// </summary>
        public double? AsnId { get; set; }
        /// <summary>
        /// PsType exists both here and on each CreateAsnDataDetail. They are separate properties,
        /// and nothing in these classes keeps them in step.
        /// </summary>
        public CYVIVO.PO.PurchaseOrders.PsType PsType { get; set; }
        /// <summary>
        /// 设备台账Id
        /// </summary>
        public double? EquipAccountId { get; set; }
    }

    /// <summary>
    /// 按批次生成Asn的明细参数
    /// </summary>
    [Serializable]
    public class CreateAsnDataDetail
    {
        /// <summary>
        /// Each line points at one purchase order detail by PoDtlId, with Qty as its quantity. Qty
        /// and UnDeliveredQty are decimal, but ItemPackQty is an int here while AsnViewModelBase
        /// declares it Decimal, so copying between the two needs an explicit conversion and drops
        /// any fraction.
        /// </summary>
        public double PoDtlId { get; set; }
        public decimal Qty { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public CYVIVO.PO.PurchaseOrders.PsType PsType { get; set; }
        public bool IsBatch { get; set; }
        /// <summary>
        /// Every date on a line (ProductDate, InvDate, CollectDate, LotAtt12, SupplierProdTime) is
        /// a nullable DateTime?, so each may be left empty and must be null-checked before use.
        /// </summary>
        public DateTime? ProductDate { get; set; }
        public DateTime? InvDate { get; set; }
        public DateTime? CollectDate { get; set; }
        public string ProductBatch { get; set; }
        /// <summary>
        /// LotAtt05 is an int? and LotAtt12 a DateTime?, while LotAtt06 to LotAtt11 are strings, so
        /// each lot attribute must be filled with its own type.
        /// </summary>
        public int? LotAtt05 { get; set; }
        public string LotAtt06 { get; set; }
        public string LotAtt07 { get; set; }
        public string LotAtt08 { get; set; }
        public string LotAtt09 { get; set; }
        public string LotAtt10 { get; set; }
        public string LotAtt11 { get; set; }
        public DateTime? LotAtt12 { get; set; }
        /// <summary>
        /// The package rule and detail ids on a line are plain doubles, not managed reference
        /// properties as in AsnViewModelBase, so no entity is loaded from them by this class.
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        public double ItemPackageRuleDetailId { get; set; }
        public int ItemPackQty { get; set; }
        /// <summary>
        /// 采购明细行号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 未建单未收数
        /// </summary>
        public decimal UnDeliveredQty { get; set; }
        /// <summary>
        /// Udi is a plain string with no validation in this class, so it may be null or empty.
        /// </summary>
        public string Udi { get; set; }
        /// <summary>
        /// 供应商生产批次/生产日期
        /// </summary>
        public string SupplierProdBatch { get; set; }
        public DateTime? SupplierProdTime { get; set; }
        /// <summary>
        /// Remark is free text and may be null.
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 提货计划
        /// </summary>
        public double? PickupPlanId { get; set; }
    }
}
