/*
 * Defines one line of an arrival plan as a child entity whose parent link is ArrivalPlanId. Each
 * line has optional links to a purchase order, a purchase order line, an ASN and an ASN line, and
 * it stores planned and actual quantities, weighing times and weights. Each reference is an id
 * property paired with an entity property built on that same id. Read-only display values are
 * views over those references. ArrivalPlanDetailConfig binds the entity to its table in
 * ConfigMeta.
 */
namespace CYVIVO.WMS.Receipt.ArrivalPlans
{
	using CYVIVO.Core;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;
	using CYVIVO.Services;
	using System;
	using System.ComponentModel.DataAnnotations;

	#region '实体定义'

	/// <summary>
	/// 到货计划明细
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("到货计划明细")]
	public class ArrivalPlanDetail : DataEntity
	{
        #region '属性'

        /// <summary>
        /// 到货计划
        /// </summary>
        [Label("到货计划")]
        public static readonly IRefIdProperty ArrivalPlanIdProperty = P<ArrivalPlanDetail>.RegisterRefId(e => e.ArrivalPlanId, ReferenceType.Parent);
        /// <summary>
        /// The parent id is a non-nullable double: the getter casts GetRefId straight to double,
        /// whereas the optional purchase order and ASN line ids use GetRefNullableId.
        /// </summary>
        public double ArrivalPlanId
        {
            get { return (double)GetRefId(ArrivalPlanIdProperty); }
            set { SetRefId(ArrivalPlanIdProperty, value); }
        }
        /// <summary>
        /// Built on ArrivalPlanIdProperty, so the ArrivalPlan entity and ArrivalPlanId describe the
        /// same parent link; the ArrivalPlanNo and CarNumber views read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<ArrivalPlan> ArrivalPlanProperty = P<ArrivalPlanDetail>.RegisterRef(e => e.ArrivalPlan
                    , ArrivalPlanIdProperty);
        public ArrivalPlan ArrivalPlan
        {
            get { return GetRefEntity(ArrivalPlanProperty); }
            set { SetRefEntity(ArrivalPlanProperty, value); }
        }



        /// <summary>
        /// 行号
        /// </summary>
		[Label("行号")]
		public static readonly Property<int> LineNoProperty = P<ArrivalPlanDetail>.Register(e => e.LineNo);
		/// <summary>
		/// This is the line number held as an int; nothing in this class assigns it or checks that
		/// it is unique within the plan.
		/// </summary>
		public int LineNo
		{
		    get { return GetProperty(LineNoProperty); }
		    set { SetProperty(LineNoProperty, value); }
		}

        /// <summary>
        /// 状态
        /// </summary>
		[Label("状态")]
		public static readonly Property<ArrivalState> ArrivalStateProperty = P<ArrivalPlanDetail>.Register(e => e.ArrivalState);
		public ArrivalState ArrivalState
		{
		    get { return GetProperty(ArrivalStateProperty); }
		    set { SetProperty(ArrivalStateProperty, value); }
		}

        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]
        public static readonly IRefIdProperty PurchaseOrderIdProperty = P<ArrivalPlanDetail>.RegisterRefId(e => e.PurchaseOrderId, ReferenceType.Normal);
        /// <summary>
        /// This is an optional reference registered as ReferenceType.Normal. The id is a double?,
        /// so a detail can carry no purchase order at all.
        /// </summary>
        public double? PurchaseOrderId
        {
            get { return (double?)GetRefNullableId(PurchaseOrderIdProperty); }
            set { SetRefNullableId(PurchaseOrderIdProperty, value); }
        }
        /// <summary>
        /// Paired with PurchaseOrderIdProperty; the PurchaseOrderNo, SupplierCode and SupplierName
        /// views all read through this entity.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.PO.PurchaseOrders.PurchaseOrder> PurchaseOrderProperty = P<ArrivalPlanDetail>.RegisterRef(e => e.PurchaseOrder
                    , PurchaseOrderIdProperty);
        public CYVIVO.PO.PurchaseOrders.PurchaseOrder PurchaseOrder
        {
            get { return GetRefEntity(PurchaseOrderProperty); }
            set { SetRefEntity(PurchaseOrderProperty, value); }
        }



        /// <summary>
        /// 采购订单明细
        /// </summary>
        [Label("采购订单明细")]
        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<ArrivalPlanDetail>.RegisterRefId(e => e.PurchaseOrderDetailId, ReferenceType.Normal);
        /// <summary>
        /// Points at one purchase order line; PoDtlLineNo and the item views (ItemCode, ItemName,
        /// ItemGroupCode, ItemUnitName) follow this reference, not PurchaseOrder.
        /// </summary>
        public double? PurchaseOrderDetailId
        {
            get { return (double?)GetRefNullableId(PurchaseOrderDetailIdProperty); }
            set { SetRefNullableId(PurchaseOrderDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail> PurchaseOrderDetailProperty = P<ArrivalPlanDetail>.RegisterRef(e => e.PurchaseOrderDetail
                    , PurchaseOrderDetailIdProperty);
        public CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail PurchaseOrderDetail
        {
            get { return GetRefEntity(PurchaseOrderDetailProperty); }
            set { SetRefEntity(PurchaseOrderDetailProperty, value); }
        }

        /// <summary>
        /// 预计收货数量
        /// </summary>
		[Label("预计收货数量")]
		public static readonly Property<decimal> PlanReceiptAmountProperty = P<ArrivalPlanDetail>.Register(e => e.PlanReceiptAmount);
		/// <summary>
		/// Planned quantity is a non-nullable decimal, whereas ActualQty below is decimal? and can
		/// hold no value at all.
		/// </summary>
		public decimal PlanReceiptAmount
		{
		    get { return GetProperty(PlanReceiptAmountProperty); }
		    set { SetProperty(PlanReceiptAmountProperty, value); }
		}



        /// <summary>
        /// ASN
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<ArrivalPlanDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Normal);
        /// <summary>
        /// AsnId is typed double?, but unlike the other optional ids its accessors use GetRefId and
        /// SetRefId and cast the result to double?.
        /// </summary>
        public double? AsnId
        {
            get { return (double?)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        /// <summary>
        /// This is the entity side of the ASN link. It shares AsnIdProperty, so the Asn object and
        /// AsnId are tied to one reference.
        /// </summary>
        public static readonly RefEntityProperty<Asn> AsnProperty = P<ArrivalPlanDetail>.RegisterRef(e => e.Asn
                    , AsnIdProperty);
        public Asn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// ASN单号
        /// </summary>
		[Label("ASN单号")]
		public static readonly Property<string> AsnNoProperty = P<ArrivalPlanDetail>.Register(e => e.AsnNo);
		/// <summary>
		/// AsnNo is a stored string registered with Register, not a view, so this class keeps it
		/// apart from the Asn reference and never derives it from that reference.
		/// </summary>
		public string AsnNo
		{
		    get { return GetProperty(AsnNoProperty); }
		    set { SetProperty(AsnNoProperty, value); }
		}



        /// <summary>
        /// ASN明细
        /// </summary>
        [Label("ASN明细")]
        public static readonly IRefIdProperty AsnDetailIdProperty = P<ArrivalPlanDetail>.RegisterRefId(e => e.AsnDetailId, ReferenceType.Normal);
        /// <summary>
        /// This is an optional link to a single ASN line, read through the nullable ref accessors
        /// in the same way as the purchase order ids.
        /// </summary>
        public double? AsnDetailId
        {
            get { return (double?)GetRefNullableId(AsnDetailIdProperty); }
            set { SetRefNullableId(AsnDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<AsnDetail> AsnDetailProperty = P<ArrivalPlanDetail>.RegisterRef(e => e.AsnDetail
                    , AsnDetailIdProperty);
        public AsnDetail AsnDetail
        {
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }

        /// <summary>
        /// 净重
        /// </summary>
		[Label("净重")]
		public static readonly Property<decimal?> NetWeightProperty = P<ArrivalPlanDetail>.Register(e => e.NetWeight);
		/// <summary>
		/// NetWeight, ActualQty and ShareWeight are nullable decimals, so each can be left without
		/// a value independently of PlanReceiptAmount.
		/// </summary>
		public decimal? NetWeight
		{
		    get { return GetProperty(NetWeightProperty); }
		    set { SetProperty(NetWeightProperty, value); }
		}

        /// <summary>
        /// 实到数量
        /// </summary>
		[Label("实到数量")]
		public static readonly Property<decimal?> ActualQtyProperty = P<ArrivalPlanDetail>.Register(e => e.ActualQty);
		public decimal? ActualQty
		{
		    get { return GetProperty(ActualQtyProperty); }
		    set { SetProperty(ActualQtyProperty, value); }
		}

        /// <summary>
        /// 上磅时间
        /// </summary>
		[Label("上磅时间")]
		public static readonly Property<DateTime?> WeighingTimeProperty = P<ArrivalPlanDetail>.Register(e => e.WeighingTime);
		/// <summary>
		/// The weighing-on and weighing-off times are separate nullable DateTime values; this class
		/// sets neither one and does not check their order.
		/// </summary>
		public DateTime? WeighingTime
		{
		    get { return GetProperty(WeighingTimeProperty); }
		    set { SetProperty(WeighingTimeProperty, value); }
		}

        /// <summary>
        /// 下磅时间
        /// </summary>
		[Label("下磅时间")]
		public static readonly Property<DateTime?> WeighingDownTimeProperty = P<ArrivalPlanDetail>.Register(e => e.WeighingDownTime);
		public DateTime? WeighingDownTime
		{
		    get { return GetProperty(WeighingDownTimeProperty); }
		    set { SetProperty(WeighingDownTimeProperty, value); }
		}

        /// <summary>
        /// 均摊重量
        /// </summary>
		[Label("均摊重量")]
		public static readonly Property<decimal?> ShareWeightProperty = P<ArrivalPlanDetail>.Register(e => e.ShareWeight);
		/// <summary>
		/// ShareWeight is stored as its own value; nothing here computes it from NetWeight or from
		/// other lines.
		/// </summary>
		public decimal? ShareWeight
		{
		    get { return GetProperty(ShareWeightProperty); }
		    set { SetProperty(ShareWeightProperty, value); }
		}

        #endregion

        #region '显示属性'

        /// <summary>
        /// 采购订单号
        /// </summary>
		[Label("采购订单号")]
		public static readonly Property<string> PurchaseOrderNoProperty = P<ArrivalPlanDetail>.RegisterView(e => e.PurchaseOrderNo, e => e.PurchaseOrder.No);
		/// <summary>
		/// RegisterView takes a path from this detail through PurchaseOrder to No, and only a
		/// getter is exposed. The value therefore comes from the referenced order and is never set
		/// on the detail.
		/// </summary>
		public string PurchaseOrderNo
		{
		    get { return GetProperty(PurchaseOrderNoProperty); }
		}

        /// <summary>
        /// 供应商
        /// </summary>
		[Label("供应商")]
		public static readonly Property<string> SupplierCodeProperty = P<ArrivalPlanDetail>.RegisterView(e => e.SupplierCode, p => p.PurchaseOrder.Supplier.Code);
		/// <summary>
		/// Follows two references, PurchaseOrder and then its Supplier, to reach Code; SupplierName
		/// below takes the same path to Name.
		/// </summary>
		public string SupplierCode
		{
		    get { return GetProperty(SupplierCodeProperty); }
		}

        /// <summary>
        /// 供应商
        /// </summary>
		[Label("供应商")]
		public static readonly Property<string> SupplierNameProperty = P<ArrivalPlanDetail>.RegisterView(e => e.SupplierName, p => p.PurchaseOrder.Supplier.Name);
		public string SupplierName
		{
		    get { return GetProperty(SupplierNameProperty); }
		}

        /// <summary>
        /// 采购明细行号
        /// </summary>
		[Label("采购明细行号")]
		public static readonly Property<string> PoDtlLineNoProperty = P<ArrivalPlanDetail>.RegisterView(e => e.PoDtlLineNo, p => p.PurchaseOrderDetail.LineNo);
		/// <summary>
		/// Reads LineNo from the linked PurchaseOrderDetail, which is separate from this detail's
		/// own LineNo property.
		/// </summary>
		public string PoDtlLineNo
		{
		    get { return GetProperty(PoDtlLineNoProperty); }
		}

        /// <summary>
        /// 物料编码
        /// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<ArrivalPlanDetail>.RegisterView(e => e.ItemCode, p => p.PurchaseOrderDetail.Item.Code);
		/// <summary>
		/// This view and the three after it all start at PurchaseOrderDetail.Item; ItemGroupCode
		/// and ItemUnitName go one step further, to ItemGroup and Unit.
		/// </summary>
		public string ItemCode
		{
		    get { return GetProperty(ItemCodeProperty); }
		}

        /// <summary>
        /// 物料名称
        /// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<ArrivalPlanDetail>.RegisterView(e => e.ItemName, p => p.PurchaseOrderDetail.Item.Name);
		public string ItemName
		{
		    get { return GetProperty(ItemNameProperty); }
		}

        /// <summary>
        /// 物料组
        /// </summary>
		[Label("物料组")]
		public static readonly Property<string> ItemGroupCodeProperty = P<ArrivalPlanDetail>.RegisterView(e => e.ItemGroupCode, p => p.PurchaseOrderDetail.Item.ItemGroup.Code);
		public string ItemGroupCode
		{
		    get { return GetProperty(ItemGroupCodeProperty); }
		}

        /// <summary>
        /// 单位
        /// </summary>
		[Label("单位")]
		public static readonly Property<string> ItemUnitNameProperty = P<ArrivalPlanDetail>.RegisterView(e => e.ItemUnitName, p => p.PurchaseOrderDetail.Item.Unit.Name);
		public string ItemUnitName
		{
		    get { return GetProperty(ItemUnitNameProperty); }
		}

        /// <summary>
        /// 计划单号
        /// </summary>
		[Label("计划单号")]
		public static readonly Property<string> ArrivalPlanNoProperty = P<ArrivalPlanDetail>.RegisterView(e => e.ArrivalPlanNo, p => p.ArrivalPlan.No);
		/// <summary>
		/// ArrivalPlanNo and CarNumber read from the parent ArrivalPlan through the Parent
		/// reference, not through the purchase order chain.
		/// </summary>
		public string ArrivalPlanNo
		{
		    get { return GetProperty(ArrivalPlanNoProperty); }
		}

        /// <summary>
        /// 车牌号
        /// </summary>
		[Label("车牌号")]
		public static readonly Property<string> CarNumberProperty = P<ArrivalPlanDetail>.RegisterView(e => e.CarNumber, p => p.ArrivalPlan.CarNumber);
		public string CarNumber
		{
		    get { return GetProperty(CarNumberProperty); }
		}

        #endregion
    }

	#endregion

	#region '配置'

	internal class ArrivalPlanDetailConfig : EntityConfig<ArrivalPlanDetail>
	{
	    protected override void ConfigMeta()
		{
			// Maps the entity to the Arrival_Plan_Detail table and chains MapAllProperties onto
			// that mapping, so this table name must match the database table that holds the detail
			// rows.
			Meta.MapTable("Arrival_Plan_Detail").MapAllProperties();
            Meta.EnablePhantoms();
		}
	}

	#endregion
}
