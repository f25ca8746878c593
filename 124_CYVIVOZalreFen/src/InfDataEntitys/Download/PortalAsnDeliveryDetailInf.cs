/*
 * Defines a persisted row type for ASN delivery detail lines in the download interface area,
 * holding quantities, item, purchase order, packaging, unit conversion, warehouse and source data
 * for each line. Every value lives in the base entity's property store: each public static field
 * registers a property key through P<PortalAsnDeliveryDetailInf>, and the matching CLR property
 * reads and writes through that key with GetProperty/SetProperty. The one reference, to the parent
 * PortalAsnInf, is split into a string id key and an entity key registered on top of it. The
 * companion config class maps all registered properties onto a table, so a new field needs both
 * its static key and its accessor.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using System.Linq.Expressions;


namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
	/// <summary>
	///  门户ASN送货明细中间表实体
	/// </summary>
	#region Entity
	[Serializable, RootEntity, CriteriaQuery, Label("门户ASN送货明细中间表")]
	public class PortalAsnDeliveryDetailInf : DownloadBaseEntity
	{

		/// <summary>
		/// Creates an empty row; no property is set here, all values arrive later through the
		/// setters.
		/// </summary>
		public PortalAsnDeliveryDetailInf() { }
		#region 门户ASN中间表
		/// <summary>
		/// Required reference to the parent ASN interface row; this key holds only the parent's id.
		/// </summary>
		[Label("门户ASN中间表")]
		public static readonly IRefIdProperty PortalAsnInfIdProperty = P<PortalAsnDeliveryDetailInf>.RegisterRefId(e => e.PortalAsnInfId, ReferenceType.Required);

		public string PortalAsnInfId
		{
			// GetRefId returns an untyped value, so the cast fixes the id type to string; null
			// passes through, but a stored non-string id would throw InvalidCastException here.
			get { return (string)(GetRefId(PortalAsnInfIdProperty)); }
			set { SetRefId(PortalAsnInfIdProperty, value); }
		}
		/// <summary>
		/// The entity reference is registered against PortalAsnInfIdProperty, so it is keyed by the
		/// same id that PortalAsnInfId exposes.
		/// </summary>
		public static readonly RefEntityProperty<PortalAsnInf> PortalAsnInfProperty = P<PortalAsnDeliveryDetailInf>.RegisterRef(e => e.PortalAsnInf, PortalAsnInfIdProperty);
		public PortalAsnInf PortalAsnInf
		{
			get { return GetRefEntity(PortalAsnInfProperty); }
			set { SetRefEntity(PortalAsnInfProperty, value); }
		}
		#endregion

		#region 预期数量

		/// <summary>
		/// Expected quantity, a non-nullable decimal, so unlike PassQty it has no way to mark a
		/// value as absent.
		/// </summary>
		[Label("预期数量")]
		public static readonly Property<decimal> ExpectQtyProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ExpectQty);

		public decimal ExpectQty
		{
			get { return GetProperty(ExpectQtyProperty); }
			set { this.SetProperty(ExpectQtyProperty, value); }
		}
		#endregion

		#region 已收数量

		/// <summary>
		/// Received quantity; non-nullable like ExpectQty.
		/// </summary>
		[Label("已收数量")]
		public static readonly Property<decimal> ReceiveQtyProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ReceiveQty);

		public decimal ReceiveQty
		{
			get { return GetProperty(ReceiveQtyProperty); }
			set { this.SetProperty(ReceiveQtyProperty, value); }
		}
		#endregion

		#region 取消数量

		/// <summary>
		/// Cancelled quantity; non-nullable like ExpectQty.
		/// </summary>
		[Label("取消数量")]
		public static readonly Property<decimal> CancelQtyProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.CancelQty);

		public decimal CancelQty
		{
			get { return GetProperty(CancelQtyProperty); }
			set { this.SetProperty(CancelQtyProperty, value); }
		}
		#endregion

		#region 物料Id

		/// <summary>
		/// Item ids are doubles, which hold integers exactly only up to 2^53
		/// (9,007,199,254,740,992); for example 9,007,199,254,740,993 would be stored as ...992.
		/// </summary>
		[Label("物料Id")]
		public static readonly Property<double> ItemIdProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ItemId);

		public double ItemId
		{
			get { return GetProperty(ItemIdProperty); }
			set { this.SetProperty(ItemIdProperty, value); }
		}
		#endregion

		#region 物料编码

		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ItemCode);

		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { this.SetProperty(ItemCodeProperty, value); }
		}
		#endregion

		#region 采购订单Id

		/// <summary>
		/// Nullable, unlike ItemId, so a line with no purchase order can hold null instead of a
		/// number.
		/// </summary>
		[Label("采购订单Id")]
		public static readonly Property<double?> PurchaseOrderIdProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.PurchaseOrderId);

		public double? PurchaseOrderId
		{
			get { return GetProperty(PurchaseOrderIdProperty); }
			set { this.SetProperty(PurchaseOrderIdProperty, value); }
		}
		#endregion

		#region 采购订单编码

		/// <summary>
		/// The purchase order number is kept as text beside its numeric id; nothing in this entity
		/// checks that the two agree.
		/// </summary>
		[Label("采购订单编码")]
		public static readonly Property<string> PurchaseOrderNoProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.PurchaseOrderNo);

		public string PurchaseOrderNo
		{
			get { return GetProperty(PurchaseOrderNoProperty); }
			set { this.SetProperty(PurchaseOrderNoProperty, value); }
		}
		#endregion

		#region 采购订单明细Id

		/// <summary>
		/// Purchase order detail id, nullable like PurchaseOrderId.
		/// </summary>
		[Label("采购订单明细Id")]
		public static readonly Property<double?> PurchaseOrderDetailIdProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.PurchaseOrderDetailId);

		public double? PurchaseOrderDetailId
		{
			get { return GetProperty(PurchaseOrderDetailIdProperty); }
			set { this.SetProperty(PurchaseOrderDetailIdProperty, value); }
		}
		#endregion

		#region 采购订单明细行号

		/// <summary>
		/// Purchase order line number, held as text rather than a number.
		/// </summary>
		[Label("采购订单明细行号")]
		public static readonly Property<string> PurchaseOrderDetailLineNoProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.PurchaseOrderDetailLineNo);

		public string PurchaseOrderDetailLineNo
		{
			get { return GetProperty(PurchaseOrderDetailLineNoProperty); }
			set { this.SetProperty(PurchaseOrderDetailLineNoProperty, value); }
		}
		#endregion

		#region 合格数量

		/// <summary>
		/// Qualified quantity; nullable, so null (no value yet) stays distinct from 0.
		/// </summary>
		[Label("合格数量")]
		public static readonly Property<decimal?> PassQtyProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.PassQty);

		public decimal? PassQty
		{
			get { return GetProperty(PassQtyProperty); }
			set { this.SetProperty(PassQtyProperty, value); }
		}
		#endregion

		#region 不合格数量

		/// <summary>
		/// Unqualified quantity; nullable like PassQty.
		/// </summary>
		[Label("不合格数量")]
		public static readonly Property<decimal?> FailQtyProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.FailQty);

		public decimal? FailQty
		{
			get { return GetProperty(FailQtyProperty); }
			set { this.SetProperty(FailQtyProperty, value); }
		}
		#endregion

		#region 来料退货数	

		/// <summary>
		/// Incoming return quantity; non-nullable, so absent and 0 look the same.
		/// </summary>
		[Label("来料退货数")]
		public static readonly Property<decimal> ReturnQtyProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ReturnQty);

		public decimal ReturnQty
		{
			get { return GetProperty(ReturnQtyProperty); }
			set { this.SetProperty(ReturnQtyProperty, value); }
		}
		#endregion

		#region 已上架数

		/// <summary>
		/// Labelled as the shelved quantity; nullable, so it can be absent.
		/// </summary>
		[Label("已上架数")]
		public static readonly Property<decimal?> GroupQtyProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.GroupQty);

		public decimal? GroupQty
		{
			get { return GetProperty(GroupQtyProperty); }
			set { this.SetProperty(GroupQtyProperty, value); }
		}
		#endregion

		#region 相关单号	

		/// <summary>
		/// Related document number.
		/// </summary>
		[Label("相关单号")]
		public static readonly Property<string> OrderNoProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.OrderNo);

		public string OrderNo
		{
			get { return GetProperty(OrderNoProperty); }
			set { this.SetProperty(OrderNoProperty, value); }
		}
		#endregion

		#region 相关单行号	

		/// <summary>
		/// Line number within the related document, as text.
		/// </summary>
		[Label("相关单行号")]
		public static readonly Property<string> OrderLineNoProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.OrderLineNo);

		public string OrderLineNo
		{
			get { return GetProperty(OrderLineNoProperty); }
			set { this.SetProperty(OrderLineNoProperty, value); }
		}
		#endregion

		#region 物料扩展属性	

		/// <summary>
		/// ItemExtPropName and ItemExtProp carry the same label; only their property names tell
		/// them apart.
		/// </summary>
		[Label("物料扩展属性")]
		public static readonly Property<string> ItemExtPropNameProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ItemExtPropName);

		public string ItemExtPropName
		{
			get { return GetProperty(ItemExtPropNameProperty); }
			set { this.SetProperty(ItemExtPropNameProperty, value); }
		}
		#endregion

		#region 物料扩展属性	

		/// <summary>
		/// Second of the two properties labelled as the item extended attribute.
		/// </summary>
		[Label("物料扩展属性")]
		public static readonly Property<string> ItemExtPropProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ItemExtProp);

		public string ItemExtProp
		{
			get { return GetProperty(ItemExtPropProperty); }
			set { this.SetProperty(ItemExtPropProperty, value); }
		}
		#endregion

		#region 发运单号	

		/// <summary>
		/// Shipping order number.
		/// </summary>
		[Label("发运单号")]
		public static readonly Property<string> ShippingOrderNoProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ShippingOrderNo);

		public string ShippingOrderNo
		{
			get { return GetProperty(ShippingOrderNoProperty); }
			set { this.SetProperty(ShippingOrderNoProperty, value); }
		}
		#endregion

		#region 是否需要Iqc检验

		/// <summary>
		/// Whether Iqc inspection is needed; a plain bool, so unset and false read the same.
		/// </summary>
		[Label("是否需要Iqc检验")]
		public static readonly Property<bool> IsNeedIqcProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.IsNeedIqc);

		public bool IsNeedIqc
		{
			get
			{
				return this.GetProperty(IsNeedIqcProperty);
			}
			set
			{
				this.SetProperty(IsNeedIqcProperty, value);
			}
		}
		#endregion

		#region 物料包装规则Id
		/// <summary>
		/// Package rule id; non-nullable double, unlike the purchase order ids, so a line always
		/// carries a number here.
		/// </summary>
		[Label("物料包装规则Id")]
		public static readonly Property<double> ItemPackageRuleIdProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ItemPackageRuleId);

		public double ItemPackageRuleId
		{
			get
			{
				return this.GetProperty(ItemPackageRuleIdProperty);
			}
			set
			{
				this.SetProperty(ItemPackageRuleIdProperty, value);
			}
		}
		#endregion

		#region 物料包装规则编码
		/// <summary>
		/// Package rule code, kept beside ItemPackageRuleId as text.
		/// </summary>
		[Label("物料包装规则编码")]
		public static readonly Property<string> ItemPackageRuleCodeProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ItemPackageRuleCode);

		public string ItemPackageRuleCode
		{
			get
			{
				return this.GetProperty(ItemPackageRuleCodeProperty);
			}
			set
			{
				this.SetProperty(ItemPackageRuleCodeProperty, value);
			}
		}
		#endregion

		#region 物料包装规则明细Id 
		/// <summary>
		/// Package rule detail id; non-nullable double like ItemPackageRuleId.
		/// </summary>
		[Label("物料包装规则明细Id")]
		public static readonly Property<double> ItemPackageRuleDetailIdProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ItemPackageRuleDetailId);

		public double ItemPackageRuleDetailId
		{
			get
			{
				return this.GetProperty(ItemPackageRuleDetailIdProperty);
			}
			set
			{
				this.SetProperty(ItemPackageRuleDetailIdProperty, value);
			}
		}
		#endregion

		#region 物料包装规则明细单位编码
		/// <summary>
		/// Unit code of the package rule detail.
		/// </summary>
		[Label("物料包装规则明细单位编码")]
		public static readonly Property<string> PackRuleDetailUnitCodeProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.PackRuleDetailUnitCode);

		public string PackRuleDetailUnitCode
		{
			get
			{
				return this.GetProperty(PackRuleDetailUnitCodeProperty);
			}
			set
			{
				this.SetProperty(PackRuleDetailUnitCodeProperty, value);
			}
		}
		#endregion

		#region 包装产品数
		/// <summary>
		/// Number of products per package, a non-nullable decimal.
		/// </summary>
		[Label("包装产品数")]
		public static readonly Property<decimal> ItemPackQtyProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ItemPackQty);

		public decimal ItemPackQty
		{
			get
			{
				return this.GetProperty(ItemPackQtyProperty);
			}
			set
			{
				this.SetProperty(ItemPackQtyProperty, value);
			}
		}
		#endregion

		#region 行号
		/// <summary>
		/// Line number held as text, so any ordering by it is string order: "10" sorts before "9".
		/// </summary>
		[Label("行号")]
		public static readonly Property<string> LineNoProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.LineNo);

		public string LineNo
		{
			get
			{
				return this.GetProperty(LineNoProperty);
			}
			set
			{
				this.SetProperty(LineNoProperty, value);
			}
		}
		#endregion

		#region 分子
		/// <summary>
		/// Numerator and Denominator are both nullable and only stored here; any ratio formed from
		/// them must handle null and a zero Denominator.
		/// </summary>
		[Label("分子")]
		public static readonly Property<decimal?> NumeratorProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.Numerator);

		public decimal? Numerator
		{
			get
			{
				return this.GetProperty(NumeratorProperty);
			}
			set
			{
				this.SetProperty(NumeratorProperty, value);
			}
		}
		#endregion

		#region 分母
		/// <summary>
		/// Denominator of the unit ratio; see Numerator for the null and zero cases.
		/// </summary>
		[Label("分母")]
		public static readonly Property<decimal?> DenominatorProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.Denominator);

		public decimal? Denominator
		{
			get
			{
				return this.GetProperty(DenominatorProperty);
			}
			set
			{
				this.SetProperty(DenominatorProperty, value);
			}
		}
		#endregion

		#region 采购转主转换率
		/// <summary>
		/// Purchase-to-primary conversion rate, stored on its own; nothing in this entity derives
		/// it from Numerator and Denominator.
		/// </summary>
		[Label("采购转主转换率")]
		public static readonly Property<decimal?> ConvertFigreProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ConvertFigre);

		public decimal? ConvertFigre
		{
			get
			{
				return this.GetProperty(ConvertFigreProperty);
			}
			set
			{
				this.SetProperty(ConvertFigreProperty, value);
			}
		}
		#endregion

		#region 调入ERP子库Id
		/// <summary>
		/// Destination ERP sub-warehouse id, nullable so a line may lack one.
		/// </summary>
		[Label("调入ERP子库Id")]
		public static readonly Property<double?> ToErpWarehouseIdProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ToErpWarehouseId);

		public double? ToErpWarehouseId
		{
			get
			{
				return this.GetProperty(ToErpWarehouseIdProperty);
			}
			set
			{
				this.SetProperty(ToErpWarehouseIdProperty, value);
			}
		}
		#endregion

		#region 调入ERP子库编码
		/// <summary>
		/// Destination ERP sub-warehouse code, kept beside its id.
		/// </summary>
		[Label("调入ERP子库编码")]
		public static readonly Property<string> ToErpWarehouseCodeProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.ToErpWarehouseCode);

		public string ToErpWarehouseCode
		{
			get
			{
				return this.GetProperty(ToErpWarehouseCodeProperty);
			}
			set
			{
				this.SetProperty(ToErpWarehouseCodeProperty, value);
			}
		}
		#endregion

		#region 调出ERP子库Id
		/// <summary>
		/// Source ERP sub-warehouse id, nullable like ToErpWarehouseId.
		/// </summary>
		[Label("调出ERP子库Id")]
		public static readonly Property<double?> SourceErpWarehouseIdProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.SourceErpWarehouseId);

		public double? SourceErpWarehouseId
		{
			get
			{
				return this.GetProperty(SourceErpWarehouseIdProperty);
			}
			set
			{
				this.SetProperty(SourceErpWarehouseIdProperty, value);
			}
		}
		#endregion

		#region 调出ERP子库编码
		/// <summary>
		/// Source ERP sub-warehouse code, kept beside its id.
		/// </summary>
		[Label("调出ERP子库编码")]
		public static readonly Property<string> SourceErpWarehouseCodeProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.SourceErpWarehouseCode);

		public string SourceErpWarehouseCode
		{
			get
			{
				return this.GetProperty(SourceErpWarehouseCodeProperty);
			}
			set
			{
				this.SetProperty(SourceErpWarehouseCodeProperty, value);
			}
		}
		#endregion

		#region 来源主键
		/// <summary>
		/// Key of the source record, as text.
		/// </summary>
		[Label("来源主键")]
		public static readonly Property<string> SourceKeyProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.SourceKey);

		public string SourceKey
		{
			get
			{
				return this.GetProperty(SourceKeyProperty);
			}
			set
			{
				this.SetProperty(SourceKeyProperty, value);
			}
		}
		#endregion

		#region 来源单号
		/// <summary>
		/// Source document number.
		/// </summary>
		[Label("来源单号")]
		public static readonly Property<string> SourceNoProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.SourceNo);

		public string SourceNo
		{
			get
			{
				return this.GetProperty(SourceNoProperty);
			}
			set
			{
				this.SetProperty(SourceNoProperty, value);
			}
		}
		#endregion

		#region 是否赠品
		/// <summary>
		/// Whether the line is a gift; a plain bool, so unset and false read the same.
		/// </summary>
		[Label("是否赠品")]
		public static readonly Property<bool> IsGiftProperty = P<PortalAsnDeliveryDetailInf>.Register(e => e.IsGift);

		public bool IsGift
		{
			get
			{
				return this.GetProperty(IsGiftProperty);
			}
			set
			{
				this.SetProperty(IsGiftProperty, value);
			}
		}
		#endregion




	}
	#endregion
}
