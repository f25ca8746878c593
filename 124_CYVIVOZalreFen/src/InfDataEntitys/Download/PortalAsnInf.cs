/*
 * Defines the root entity for the portal ASN interface table. Each column is declared twice: as a
 * static Property descriptor registered through P<PortalAsnInf>, and as a CLR property whose
 * getter and setter route through the base class's GetProperty and SetProperty with that same
 * descriptor. Attributes on the descriptors carry the Required, MaxLength and Label metadata, and
 * PortalAsnInfConfig maps every registered property to PORTAL_INF_ASN. A link to
 * PortalAsnScheduleInf is built from an Id descriptor plus an entity descriptor bound to it, and
 * three child collections are exposed only through lazy list getters.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download{
    /// <summary>
    /// 门户ASN单中间表
    /// </summary>
    [Serializable,RootEntity, CriteriaQuery]
    [Label("门户ASN单中间表")]
    public class PortalAsnInf: CYVIVO.ERPInterface.Common.InfDataEntitys.Download.DownloadBaseEntity
    {
		#region PropertyDefines

		/// <summary>
		/// No and OrderType are the only descriptors marked Required, so they are the only fields
		/// this class itself declares as mandatory.
		/// </summary>
		[Required, Label("单号")]
		public static readonly Property<string> NoProperty = P<PortalAsnInf>.Register(e => e.No);
		/// <summary>
		/// OrderType is a non-nullable enum, so unlike PrepareState it has no empty state; an unset
		/// value reads as the enum's default.
		/// </summary>
		[Label("订单类型"), Required]
		public static readonly Property<CYVIVO.Core.Enums.OrderType> OrderTypeProperty = P<PortalAsnInf>.Register(e => e.OrderType);
		[Label("来源主键")]
		public static readonly Property<string> SourceKeyProperty = P<PortalAsnInf>.Register(e => e.SourceKey);
		[Label("来源单号")]
		public static readonly Property<string> SourceNoProperty = P<PortalAsnInf>.Register(e => e.SourceNo);
		[Label("单据小类编码")]
		public static readonly Property<string> TransactionCodeProperty = P<PortalAsnInf>.Register(e => e.TransactionCode);
		[Label("货主编码")]
		public static readonly Property<string> ShipperCodeProperty = P<PortalAsnInf>.Register(e => e.ShipperCode);
		[Label("货主名称")]
		public static readonly Property<string> ShipperNameProperty = P<PortalAsnInf>.Register(e => e.ShipperName);
		/// <summary>
		/// Date descriptors here are DateTime?, so null stands for a date that has not been
		/// supplied rather than a sentinel such as DateTime.MinValue.
		/// </summary>
		[Label("交货日期")]
		public static readonly Property<DateTime?> DeliveryDateProperty = P<PortalAsnInf>.Register(e => e.DeliveryDate);
		[Label("交接人")]
		public static readonly Property<string> ConnecterProperty = P<PortalAsnInf>.Register(e => e.Connecter);
		/// <summary>
		/// IsRelease is paired with ReleaseDate and the three Releaser fields below; nothing in
		/// this class sets them together, so callers must keep them consistent.
		/// </summary>
		[Label("释放状态")]
		public static readonly Property<bool> IsReleaseProperty = P<PortalAsnInf>.Register(e => e.IsRelease);
		[Label("释放时间")]
		public static readonly Property<DateTime?> ReleaseDateProperty = P<PortalAsnInf>.Register(e => e.ReleaseDate);
		/// <summary>
		/// MaxLength(2000) caps Remark; ShippingOrderNos below has a much smaller cap of 500, even
		/// though its plural name suggests several numbers packed into one string.
		/// </summary>
		[MaxLength(2000), Label("备注")]
		public static readonly Property<string> RemarkProperty = P<PortalAsnInf>.Register(e => e.Remark);
		/// <summary>
		/// RequireNo carries the same label text as SourceNoProperty, so the two must be told apart
		/// by property name, not by label.
		/// </summary>
		[Label("来源单号")]
		public static readonly Property<string> RequireNoProperty = P<PortalAsnInf>.Register(e => e.RequireNo);
		[Label("是否盲收")]
		public static readonly Property<bool> IsBlindProperty = P<PortalAsnInf>.Register(e => e.IsBlind);
		[Label("按送货明细收货")]
		public static readonly Property<bool> IsDeliveryProperty = P<PortalAsnInf>.Register(e => e.IsDelivery);
		/// <summary>
		/// ReleaserId is a nullable double, so an ASN that has not been released can leave it null
		/// instead of storing zero.
		/// </summary>
		[Label("释放人Id")]
		public static readonly Property<double?> ReleaserIdProperty = P<PortalAsnInf>.Register(e => e.ReleaserId);
		[Label("释放人编码")]
		public static readonly Property<string> ReleaserCodeProperty = P<PortalAsnInf>.Register(e => e.ReleaserCode);
		[Label("释放人名称")]
		public static readonly Property<string> ReleaserNameProperty = P<PortalAsnInf>.Register(e => e.ReleaserName);
		[Label("来源")]
		public static readonly Property<CYVIVO.WMS.Receipt.AsnSource> AsnSourceProperty = P<PortalAsnInf>.Register(e => e.AsnSource);
		[Label("优先级")]
		public static readonly Property<CYVIVO.WMS.Common.PriorityType> PriorityTypeProperty = P<PortalAsnInf>.Register(e => e.PriorityType);
		[Label("状态")]
		public static readonly Property<CYVIVO.WMS.Receipt.AsnState> AsnStateProperty = P<PortalAsnInf>.Register(e => e.AsnState);
		/// <summary>
		/// WarehouseId is a non-nullable double, unlike SupplierId and ReleaserId, so it always
		/// holds a number; an unassigned value shows up as the type's default rather than null.
		/// </summary>
		[Label("收货仓库Id")]
		public static readonly Property<double> WarehouseIdProperty = P<PortalAsnInf>.Register(e => e.WarehouseId);
		[Label("收货仓库编码")]
		public static readonly Property<string> WarehouseCodeProperty = P<PortalAsnInf>.Register(e => e.WarehouseCode);
		[Label("供应商Id")]
		public static readonly Property<double?> SupplierIdProperty = P<PortalAsnInf>.Register(e => e.SupplierId);
		[Label("供应商编码")]
		public static readonly Property<string> SupplierCodeProperty = P<PortalAsnInf>.Register(e => e.SupplierCode);
		/// <summary>
		/// PrepareState is the only nullable enum on the entity, so null means no goods-preparation
		/// progress has been recorded at all.
		/// </summary>
		[Label("备货进度")]
		public static readonly Property<CYVIVO.WMS.Receipt.GoodsPrepareState?> PrepareStateProperty = P<PortalAsnInf>.Register(e => e.PrepareState);
		[Label("发货时间")]
		public static readonly Property<DateTime?> ShipmentDateProperty = P<PortalAsnInf>.Register(e => e.ShipmentDate);
		[Label("启用送货明细")]
		public static readonly Property<bool> IsEnableDeliveryProperty = P<PortalAsnInf>.Register(e => e.IsEnableDelivery);
		[Label("项目号")]
		public static readonly Property<string> ProjectNoProperty = P<PortalAsnInf>.Register(e => e.ProjectNo);
		[Label("任务号")]
		public static readonly Property<string> TaskNoProperty = P<PortalAsnInf>.Register(e => e.TaskNo);
		[MaxLength(500), Label("越库发运单号")]
		public static readonly Property<string> ShippingOrderNosProperty = P<PortalAsnInf>.Register(e => e.ShippingOrderNos);
		[Label("是否完成越库")]
		public static readonly Property<bool> IsFinishCrossProperty = P<PortalAsnInf>.Register(e => e.IsFinishCross);
		[Label("原发料单退料")]
		public static readonly Property<bool> IsSourceReturnProperty = P<PortalAsnInf>.Register(e => e.IsSourceReturn);
		[Label("收货到不合格")]
		public static readonly Property<bool> IsReceiveNgProperty = P<PortalAsnInf>.Register(e => e.IsReceiveNg);
		[Label("关闭时间")]
		public static readonly Property<DateTime?> CloseTimeProperty = P<PortalAsnInf>.Register(e => e.CloseTime);
		/// <summary>
		/// The reference is registered in two steps: RegisterRefId creates the Id descriptor first,
		/// and the entity descriptor on the next line is bound to it, so the Id must be declared
		/// before the reference.
		/// </summary>
		[Label("ASN预约信息")]
		public static readonly IRefIdProperty PortalAsnScheduleInfIdProperty = P<PortalAsnInf>.RegisterRefId(e => e.PortalAsnScheduleInfId);
		/// <summary>
		/// Passing PortalAsnScheduleInfIdProperty to RegisterRef ties this entity reference to that
		/// Id descriptor; this descriptor carries no Label attribute of its own.
		/// </summary>
		public static readonly RefEntityProperty<PortalAsnScheduleInf> PortalAsnScheduleInfProperty = P<PortalAsnInf>.RegisterRef(e => e.PortalAsnScheduleInf, PortalAsnScheduleInfIdProperty);
		/// <summary>
		/// Each RegisterList call declares a child collection of the given entity type; the
		/// matching CLR properties below expose them only through GetLazyList.
		/// </summary>
		[Label("ASN中间表送货明细列表")]
		public static readonly ListProperty<EntityList<PortalAsnDeliveryDetailInf>> PortalAsnDeliveryDetailInfListProperty = P<PortalAsnInf>.RegisterList(e => e.PortalAsnDeliveryDetailInfList);
		[Label("ASN中间表收货明细列表")]
		public static readonly ListProperty<EntityList<PortalAsnDetailInf>> PortalAsnDetailInfListProperty = P<PortalAsnInf>.RegisterList(e => e.PortalAsnDetailInfList);
		[Label("ASN中间表序列号明细列表")]
		public static readonly ListProperty<EntityList<PortalAsnSnInf>> PortalAsnSnInfListProperty = P<PortalAsnInf>.RegisterList(e => e.PortalAsnSnInfList);
		#endregion
		
		#region PropertyMetas

        /// <summary>
        /// 单号
        /// </summary>
        public String No
        {
            // Every getter follows this pattern: read the value stored under the static
            // descriptor, using the same type the descriptor was registered with.
            get { return GetProperty<String>(NoProperty); }
            // Every setter writes through SetProperty with the matching descriptor; a wrapper that
            // used a different descriptor would read and write another column.
            set { SetProperty(NoProperty, value); }
        }
		/// <summary>
        /// 订单类型
        /// </summary>
        public CYVIVO.Core.Enums.OrderType OrderType
        {
            get { return GetProperty<CYVIVO.Core.Enums.OrderType>(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        /// <summary>
        /// 来源主键
        /// </summary>
        public String SourceKey
        {
            get { return GetProperty<String>(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }
        /// <summary>
        /// 来源单号
        /// </summary>
        public String SourceNo
        {
            get { return GetProperty<String>(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }
        /// <summary>
        /// 单据小类编码
        /// </summary>
        public String TransactionCode
        {
            get { return GetProperty<String>(TransactionCodeProperty); }
            set { SetProperty(TransactionCodeProperty, value); }
        }
        /// <summary>
        /// 货主编码
        /// </summary>
        public String ShipperCode
        {
            get { return GetProperty<String>(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }
        /// <summary>
        /// 货主名称
        /// </summary>
        public String ShipperName
        {
            get { return GetProperty<String>(ShipperNameProperty); }
            set { SetProperty(ShipperNameProperty, value); }
        }
        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return GetProperty<DateTime?>(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }
        /// <summary>
        /// 交接人
        /// </summary>
        public String Connecter
        {
            get { return GetProperty<String>(ConnecterProperty); }
            set { SetProperty(ConnecterProperty, value); }
        }
        /// <summary>
        /// 释放状态
        /// </summary>
        public bool IsRelease
        {
            get { return GetProperty<bool>(IsReleaseProperty); }
            set { SetProperty(IsReleaseProperty, value); }
        }
        /// <summary>
        /// 释放时间
        /// </summary>
        public DateTime? ReleaseDate
        {
            get { return GetProperty<DateTime?>(ReleaseDateProperty); }
            set { SetProperty(ReleaseDateProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get { return GetProperty<String>(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 来源单号
        /// </summary>
        public String RequireNo
        {
            get { return GetProperty<String>(RequireNoProperty); }
            set { SetProperty(RequireNoProperty, value); }
        }
        /// <summary>
        /// 是否盲收
        /// </summary>
        public bool IsBlind
        {
            get { return GetProperty<bool>(IsBlindProperty); }
            set { SetProperty(IsBlindProperty, value); }
        }
        /// <summary>
        /// 按送货明细收货
        /// </summary>
        public bool IsDelivery
        {
            get { return GetProperty<bool>(IsDeliveryProperty); }
            set { SetProperty(IsDeliveryProperty, value); }
        }
        /// <summary>
        /// 释放人Id
        /// </summary>
        public double? ReleaserId
        {
            // The double? type here must match the Property<double?> registration; changing one
            // without the other breaks the typed GetProperty call.
            get { return GetProperty<double?>(ReleaserIdProperty); }
            set { SetProperty(ReleaserIdProperty, value); }
        }
        /// <summary>
        /// 释放人编码
        /// </summary>
        public String ReleaserCode
        {
            get { return GetProperty<String>(ReleaserCodeProperty); }
            set { SetProperty(ReleaserCodeProperty, value); }
        }
        /// <summary>
        /// 释放人名称
        /// </summary>
        public String ReleaserName
        {
            get { return GetProperty<String>(ReleaserNameProperty); }
            set { SetProperty(ReleaserNameProperty, value); }
        }
        /// <summary>
        /// 来源
        /// </summary>
        public CYVIVO.WMS.Receipt.AsnSource AsnSource
        {
            get { return GetProperty<CYVIVO.WMS.Receipt.AsnSource>(AsnSourceProperty); }
            set { SetProperty(AsnSourceProperty, value); }
        }
        /// <summary>
        /// 优先级
        /// </summary>
        public CYVIVO.WMS.Common.PriorityType PriorityType
        {
            get { return GetProperty<CYVIVO.WMS.Common.PriorityType>(PriorityTypeProperty); }
            set { SetProperty(PriorityTypeProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public CYVIVO.WMS.Receipt.AsnState AsnState
        {
            get { return GetProperty<CYVIVO.WMS.Receipt.AsnState>(AsnStateProperty); }
            set { SetProperty(AsnStateProperty, value); }
        }
        /// <summary>
        /// 收货仓库Id
        /// </summary>
        public double WarehouseId
        {
            // Reads the non-nullable warehouse id; the generic argument is double to match
            // WarehouseIdProperty.
            get { return GetProperty<double>(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// 收货仓库编码
        /// </summary>
        public String WarehouseCode
        {
            get { return GetProperty<String>(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }
        /// <summary>
        /// 供应商Id
        /// </summary>
        public double? SupplierId
        {
            get { return GetProperty<double?>(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }
        /// <summary>
        /// 供应商编码
        /// </summary>
        public String SupplierCode
        {
            get { return GetProperty<String>(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }
        /// <summary>
        /// 备货进度
        /// </summary>
        public CYVIVO.WMS.Receipt.GoodsPrepareState? PrepareState
        {
            // The nullable enum type in GetProperty matches PrepareStateProperty's registration,
            // so a missing value comes back as null.
            get { return GetProperty<CYVIVO.WMS.Receipt.GoodsPrepareState?>(PrepareStateProperty); }
            set { SetProperty(PrepareStateProperty, value); }
        }
        /// <summary>
        /// 发货时间
        /// </summary>
        public DateTime? ShipmentDate
        {
            get { return GetProperty<DateTime?>(ShipmentDateProperty); }
            set { SetProperty(ShipmentDateProperty, value); }
        }
        /// <summary>
        /// 启用送货明细
        /// </summary>
        public bool IsEnableDelivery
        {
            get { return GetProperty<bool>(IsEnableDeliveryProperty); }
            set { SetProperty(IsEnableDeliveryProperty, value); }
        }
        /// <summary>
        /// 项目号
        /// </summary>
        public String ProjectNo
        {
            get { return GetProperty<String>(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }
        /// <summary>
        /// 任务号
        /// </summary>
        public String TaskNo
        {
            get { return GetProperty<String>(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }
        /// <summary>
        /// 越库发运单号
        /// </summary>
        public String ShippingOrderNos
        {
            get { return GetProperty<String>(ShippingOrderNosProperty); }
            set { SetProperty(ShippingOrderNosProperty, value); }
        }
        /// <summary>
        /// 是否完成越库
        /// </summary>
        public bool IsFinishCross
        {
            get { return GetProperty<bool>(IsFinishCrossProperty); }
            set { SetProperty(IsFinishCrossProperty, value); }
        }
        /// <summary>
        /// 原发料单退料
        /// </summary>
        public bool IsSourceReturn
        {
            get { return GetProperty<bool>(IsSourceReturnProperty); }
            set { SetProperty(IsSourceReturnProperty, value); }
        }
        /// <summary>
        /// 收货到不合格
        /// </summary>
        public bool IsReceiveNg
        {
            get { return GetProperty<bool>(IsReceiveNgProperty); }
            set { SetProperty(IsReceiveNgProperty, value); }
        }
        /// <summary>
        /// 关闭时间
        /// </summary>
        public DateTime? CloseTime
        {
            get { return GetProperty<DateTime?>(CloseTimeProperty); }
            set { SetProperty(CloseTimeProperty, value); }
        }
        /// <summary>
        /// ASN预约信息Id
        /// </summary>
        public String PortalAsnScheduleInfId
		{
			// The stored id object is cast to String, so its value must be a string or null; a
			// stored value of any other type throws InvalidCastException.
			get { return (String)GetRefNullableIdObject(PortalAsnScheduleInfIdProperty); }
			// SetRefNullableId is the nullable-id setter, so assigning null is the way to clear
			// the link.
			set { SetRefNullableId(PortalAsnScheduleInfIdProperty, value); }
		}
		
		/// <summary>
        /// ASN预约信息
        /// </summary>
        public PortalAsnScheduleInf PortalAsnScheduleInf
		{
			// Reads the referenced PortalAsnScheduleInf through the entity descriptor that is
			// bound to PortalAsnScheduleInfIdProperty.
			get { return GetRefEntity(PortalAsnScheduleInfProperty); }
			set { SetRefEntity(PortalAsnScheduleInfProperty, value); }
		}
        
		/// <summary>
        /// ASN中间表送货明细
        /// </summary>
		public EntityList<PortalAsnDeliveryDetailInf> PortalAsnDeliveryDetailInfList
        {
            // The list properties have no setter, so the collection object cannot be replaced;
            // callers add or remove items on the list that GetLazyList returns.
            get { return GetLazyList(PortalAsnDeliveryDetailInfListProperty); }
        }
        /// <summary>
        /// ASN中间表收货明细
        /// </summary>
		public EntityList<PortalAsnDetailInf> PortalAsnDetailInfList
        {
            // Receipt-detail children of this ASN are reached only through this lazy getter, and
            // their own table is mapped by PortalAsnDetailInfConfig.
            get { return GetLazyList(PortalAsnDetailInfListProperty); }
        }
        /// <summary>
        /// ASN中间表序列号明细
        /// </summary>
		public EntityList<PortalAsnSnInf> PortalAsnSnInfList
        {
            // The serial-number children use the same lazy, getter-only pattern as the two lists
            // above.
            get { return GetLazyList(PortalAsnSnInfListProperty); }
        }
		#endregion
	}
}
