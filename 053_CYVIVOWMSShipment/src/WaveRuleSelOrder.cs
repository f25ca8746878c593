/*
 * Defines a stored entity whose fields are optional bounds and references for order selection:
 * lower/upper pairs on order lines, quantity, weight, volume, delivery days/times and creation
 * days/times, plus text fields and references to customer, transaction, assign rule, wave rule,
 * enterprise and turnover rule. Each field is a static Property registered through
 * P<WaveRuleSelOrder>, and every instance accessor only forwards to GetProperty/SetProperty or the
 * reference-id helpers, so the values live in the base class's property store.
 * WaveRuleSelOrderConfig maps all registered properties to columns of WAVE_RULE_SELORDER and sets
 * an explicit length on the Items column.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// Serializable root entity labelled as order selection; it carries its own WaveRuleId
    /// reference, so a row is tied to a wave rule by id rather than by being nested inside one.
    /// </summary>
    [Serializable]
	[RootEntity]
	[Label("订单筛选")]
	public class WaveRuleSelOrder : DataEntity
    {
        #region 属性
        /// <summary>
        /// Free-text transport company value; unlike the numeric bounds below it has no MinValue or
        /// other rule attached.
        /// </summary>
        [Label("运输公司")]
        public static readonly Property<string> TransportCompanyProperty = P<WaveRuleSelOrder>.Register(e => e.TransportCompany);
        /// <summary>
        /// Bounds are nullable, so either end of a range can be left unset; MinValue(1) declares 1
        /// as the smallest line-count bound, while the quantity, weight and volume bounds below
        /// declare 0 instead.
        /// </summary>
        [Label("订单行上限")]
        [MinValue(1)]
        public static readonly Property<int?> LineUpLimitProperty = P<WaveRuleSelOrder>.Register(e => e.LineUpLimit);
        [Label("订单行下限")]
        [MinValue(1)]
        public static readonly Property<int?> LineLowLimitProperty = P<WaveRuleSelOrder>.Register(e => e.LineLowLimit);
        /// <summary>
        /// Quantity bounds are decimal rather than int, so fractional quantities can be expressed;
        /// MinValue(0) allows a bound of exactly zero.
        /// </summary>
        [Label("订货数上限")]
        [MinValue(0)]
        public static readonly Property<decimal?> QtyUpLimitProperty = P<WaveRuleSelOrder>.Register(e => e.QtyUpLimit);
        [Label("订货数下限")]
        [MinValue(0)]
        public static readonly Property<decimal?> QtyLowLimitProperty = P<WaveRuleSelOrder>.Register(e => e.QtyLowLimit);
        /// <summary>
        /// Units follow the labels: weight bounds are in KG and the volume bounds that follow are
        /// in M³, each with MinValue(0).
        /// </summary>
        [Label("重量上限(KG)")]
        [MinValue(0)]
        public static readonly Property<decimal?> WeightUpLimitProperty = P<WaveRuleSelOrder>.Register(e => e.WeightUpLimit);
        [Label("重量下限(KG)")]
        [MinValue(0)]
        public static readonly Property<decimal?> WeightLowLimitProperty = P<WaveRuleSelOrder>.Register(e => e.WeightLowLimit);
        [Label("体积上限(M³)")]
        [MinValue(0)]
        public static readonly Property<decimal?> VolumeUpLimitProperty = P<WaveRuleSelOrder>.Register(e => e.VolumeUpLimit);
        [Label("体积下限(M³)")]
        [MinValue(0)]
        public static readonly Property<decimal?> VolumeLowLimitProperty = P<WaveRuleSelOrder>.Register(e => e.VolumeLowLimit);
        /// <summary>
        /// Day-count bounds carry no MinValue attribute, so nothing declared here keeps them
        /// non-negative; they are separate from the absolute DateTime delivery bounds that follow.
        /// </summary>
        [Label("交货天数上限")]
        public static readonly Property<int?> DeliveryDayUpLimitProperty = P<WaveRuleSelOrder>.Register(e => e.DeliveryDayUpLimit);
        [Label("交货天数下限")]
        public static readonly Property<int?> DeliveryDayLowLimitProperty = P<WaveRuleSelOrder>.Register(e => e.DeliveryDayLowLimit);
        [Label("交货时间上限")]
        public static readonly Property<DateTime?> DeliveryTimeUpLimitProperty = P<WaveRuleSelOrder>.Register(e => e.DeliveryTimeUpLimit);
        [Label("交货时间下限")]
        public static readonly Property<DateTime?> DeliveryTimeLowLimitProperty = P<WaveRuleSelOrder>.Register(e => e.DeliveryTimeLowLimit);
        /// <summary>
        /// Creation bounds mirror the delivery ones: a day-count pair with no MinValue rule, then a
        /// DateTime pair for absolute creation times.
        /// </summary>
        [Label("创建天数上限")]
        public static readonly Property<int?> CreateDayUpLimitProperty = P<WaveRuleSelOrder>.Register(e => e.CreateDayUpLimit);
        [Label("创建天数下限")]
        public static readonly Property<int?> CreateDayLowLimitProperty = P<WaveRuleSelOrder>.Register(e => e.CreateDayLowLimit);
        [Label("创建时间上限")]
        public static readonly Property<DateTime?> CreateTimeUpLimitProperty = P<WaveRuleSelOrder>.Register(e => e.CreateTimeUpLimit);
        [Label("创建时间下限")]
        public static readonly Property<DateTime?> CreateTimeLowLimitProperty = P<WaveRuleSelOrder>.Register(e => e.CreateTimeLowLimit);
        /// <summary>
        /// Single related order number held as a plain string, with no length set in the config,
        /// unlike Items.
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<WaveRuleSelOrder>.Register(e => e.OrderNo);
        /// <summary>
        ///     获取设置 包含物料
        /// </summary>
        [Label("包含物料")]
        public static readonly Property<string> ItemsProperty = P<WaveRuleSelOrder>.Register(e => e.Items);
        /// <summary>
        ///     获取设置 是否排除序列号物料
        /// </summary>
        [Label("不包含序列号物料")]
        public static readonly Property<Boolean> IsNotSNProperty = P<WaveRuleSelOrder>.Register(e => e.IsNotSN);
        /// <summary>
        /// Each reference is a pair: an id property registered as double through RegisterRefId, and
        /// an entity property registered with RegisterRef against that id property, so both
        /// describe the same link.
        /// </summary>
        [Label("客户")]
		public static readonly IRefIdProperty CustomerIdProperty = P<WaveRuleSelOrder>.RegisterRefId<double>(e => e.CustomerId);
		public static readonly RefEntityProperty<Customer> CustomerProperty = P<WaveRuleSelOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);
        [Label("单据小类")]
		public static readonly IRefIdProperty TransactionIdProperty = P<WaveRuleSelOrder>.RegisterRefId<double>(e => e.TransactionId);
		public static readonly RefEntityProperty<Transaction> TransactionProperty = P<WaveRuleSelOrder>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// Priority and order type are nullable enums, so leaving them null keeps them unset
        /// instead of defaulting to the enum's zero value.
        /// </summary>
        [Label("订单优先级")]
		public static readonly Property<PriorityType?> PriorityTypeProperty = P<WaveRuleSelOrder>.Register(e => e.PriorityType);
        [Label("分配规则")]
		public static readonly IRefIdProperty AssignRuleIdProperty = P<WaveRuleSelOrder>.RegisterRefId<double>(e => e.AssignRuleId);
		public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<WaveRuleSelOrder>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);
        [Label("波次规则")]
		public static readonly IRefIdProperty WaveRuleIdProperty = P<WaveRuleSelOrder>.RegisterRefId<double>(e => e.WaveRuleId);
		public static readonly RefEntityProperty<WaveRule> WaveRuleProperty = P<WaveRuleSelOrder>.RegisterRef(e => e.WaveRule, WaveRuleIdProperty);
        [Label("订单类型")]
		public static readonly Property<OrderType?> OrderTypeProperty = P<WaveRuleSelOrder>.Register(e => e.OrderType);
        [Label("部门")]
		public static readonly IRefIdProperty EnterpriseIdProperty = P<WaveRuleSelOrder>.RegisterRefId<double>(e => e.EnterpriseId);
		public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<WaveRuleSelOrder>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        [Label("周转规则")]
		public static readonly IRefIdProperty TurnOverRuleIdProperty = P<WaveRuleSelOrder>.RegisterRefId<double>(e => e.TurnOverRuleId);
		public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<WaveRuleSelOrder>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);
		/// <summary>
		/// Accessors keep no state of their own; each reads and writes through its matching static
		/// property, so any change to a field's type must be made on the registration and the
		/// accessor together.
		/// </summary>
		public string TransportCompany { get { return GetProperty(TransportCompanyProperty); } set { this.SetProperty(TransportCompanyProperty, value); } }
		public int? LineUpLimit { get { return GetProperty(LineUpLimitProperty); } set { this.SetProperty(LineUpLimitProperty, value); } }
		public int? LineLowLimit { get { return GetProperty(LineLowLimitProperty); } set { this.SetProperty(LineLowLimitProperty, value); } }
		public decimal? QtyUpLimit { get { return GetProperty(QtyUpLimitProperty); } set { this.SetProperty(QtyUpLimitProperty, value); } }
		public decimal? QtyLowLimit { get { return GetProperty(QtyLowLimitProperty); } set { this.SetProperty(QtyLowLimitProperty, value); } }
		public decimal? WeightUpLimit { get { return GetProperty(WeightUpLimitProperty); } set { this.SetProperty(WeightUpLimitProperty, value); } }
		public decimal? WeightLowLimit { get { return GetProperty(WeightLowLimitProperty); } set { this.SetProperty(WeightLowLimitProperty, value); } }
		public decimal? VolumeUpLimit { get { return GetProperty(VolumeUpLimitProperty); } set { this.SetProperty(VolumeUpLimitProperty, value); } }
		public decimal? VolumeLowLimit { get { return GetProperty(VolumeLowLimitProperty); } set { this.SetProperty(VolumeLowLimitProperty, value); } }
		public int? DeliveryDayUpLimit { get { return GetProperty(DeliveryDayUpLimitProperty); } set { this.SetProperty(DeliveryDayUpLimitProperty, value); } }
		public int? DeliveryDayLowLimit { get { return GetProperty(DeliveryDayLowLimitProperty); } set { this.SetProperty(DeliveryDayLowLimitProperty, value); } }
		public DateTime? DeliveryTimeUpLimit { get { return GetProperty(DeliveryTimeUpLimitProperty); } set { this.SetProperty(DeliveryTimeUpLimitProperty, value); } }
		public DateTime? DeliveryTimeLowLimit { get { return GetProperty(DeliveryTimeLowLimitProperty); } set { this.SetProperty(DeliveryTimeLowLimitProperty, value); } }
		public int? CreateDayUpLimit { get { return GetProperty(CreateDayUpLimitProperty); } set { this.SetProperty(CreateDayUpLimitProperty, value); } }
		public int? CreateDayLowLimit { get { return GetProperty(CreateDayLowLimitProperty); } set { this.SetProperty(CreateDayLowLimitProperty, value); } }
		public DateTime? CreateTimeUpLimit { get { return GetProperty(CreateTimeUpLimitProperty); } set { this.SetProperty(CreateTimeUpLimitProperty, value); } }
		public DateTime? CreateTimeLowLimit { get { return GetProperty(CreateTimeLowLimitProperty); } set { this.SetProperty(CreateTimeLowLimitProperty, value); } }
		public string OrderNo { get { return GetProperty(OrderNoProperty); } set { this.SetProperty(OrderNoProperty, value); } }
        /// <summary>
		///     获取设置 包含物料
		/// </summary>
		public String Items { get { return GetProperty(ItemsProperty); } set { this.SetProperty(ItemsProperty, value); } }
        /// <summary>
		///     获取设置 是否排除序列号物料
		/// </summary>
		public Boolean IsNotSN { get { return GetProperty(IsNotSNProperty); } set { SetProperty(IsNotSNProperty, value); } }
		/// <summary>
		/// Reference ids are exposed as double?, matching the double type used in RegisterRefId,
		/// and go through GetRefNullableId/SetRefNullableId rather than GetProperty, so an absent
		/// reference reads as null.
		/// </summary>
		public double? CustomerId { get { return GetRefNullableId(CustomerIdProperty); } set { SetRefNullableId(CustomerIdProperty, value); } }
		/// <summary>
		/// Entity-side accessor for the same customer link as CustomerId, using
		/// GetRefEntity/SetRefEntity on the paired RefEntityProperty.
		/// </summary>
		public Customer Customer { get { return GetRefEntity(CustomerProperty); } set { this.SetRefEntity(CustomerProperty, value);} }
		public double? TransactionId { get { return GetRefNullableId(TransactionIdProperty); } set { SetRefNullableId(TransactionIdProperty, value); } }
		public Transaction Transaction { get { return GetRefEntity(TransactionProperty); } set { this.SetRefEntity(TransactionProperty, value);} }
		public PriorityType? PriorityType { get { return GetProperty(PriorityTypeProperty); } set { this.SetProperty(PriorityTypeProperty, value); } }
		public double? AssignRuleId { get { return GetRefNullableId(AssignRuleIdProperty); } set { SetRefNullableId(AssignRuleIdProperty, value); } }
		public AssignRule AssignRule { get { return GetRefEntity(AssignRuleProperty); } set { this.SetRefEntity(AssignRuleProperty, value);} }
		public double? WaveRuleId { get { return GetRefNullableId(WaveRuleIdProperty); } set { SetRefNullableId(WaveRuleIdProperty, value); } }
		public WaveRule WaveRule { get { return GetRefEntity(WaveRuleProperty); } set { this.SetRefEntity(WaveRuleProperty, value);} }
		public OrderType? OrderType { get { return GetProperty(OrderTypeProperty); } set { this.SetProperty(OrderTypeProperty, value); } }
		public double? EnterpriseId { get { return GetRefNullableId(EnterpriseIdProperty); } set { SetRefNullableId(EnterpriseIdProperty, value); } }
		public Enterprise Enterprise { get { return GetRefEntity(EnterpriseProperty); } set { this.SetRefEntity(EnterpriseProperty, value);} }
		public double? TurnOverRuleId { get { return GetRefNullableId(TurnOverRuleIdProperty); } set { SetRefNullableId(TurnOverRuleIdProperty, value); } }
		public TurnOverRule TurnOverRule { get { return GetRefEntity(TurnOverRuleProperty); } set { this.SetRefEntity(TurnOverRuleProperty, value);} }
        #endregion
    }

	/// <summary>
	/// Metadata configuration for WaveRuleSelOrder: it names the table, maps the properties and
	/// adjusts one column before phantoms are enabled.
	/// </summary>
	internal class WaveRuleSelOrderConfig : EntityConfig<WaveRuleSelOrder>
	{
		protected override void ConfigMeta()
		{
		    // Maps every property registered on WaveRuleSelOrder to a column of WAVE_RULE_SELORDER
		    // in one call.
		    Meta.MapTable("WAVE_RULE_SELORDER").MapAllProperties();
            // Only Items is given an explicit column length, 2000; other string columns such as
            // OrderNo and TransportCompany keep whatever MapAllProperties assigns.
            Meta.Property(WaveRuleSelOrder.ItemsProperty).ColumnMeta.HasLength(2000);

			EnablePhantoms();
		}
	}
}
