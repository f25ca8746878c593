/*
 * Defines a child entity that records one shipment against a shipping notice detail: the sales
 * out-stock numbers, the item, the line state, the out and shipped quantities, the ship time and
 * the shipper. Each value has a static descriptor registered through P<ShippingNoticeDtlRecord>
 * and an instance accessor that goes through GetProperty and SetProperty, so values are kept by
 * the entity framework rather than in backing fields. Each reference is stored as a double id and
 * paired with an entity property built on that id's descriptor. The item code is a read-only view
 * taken from the referenced item.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq;


namespace CYVIVO.ShipPlan.ShippingNoticePlans
{
    /// <summary>
    /// 发货记录
    /// </summary>
    [ChildEntity]
    [Label("发货记录")]
    [Serializable]
    public class ShippingNoticeDtlRecord : DataEntity
    {
        #region PrpertyRegion
        /// <summary>
        /// 销售出库单单号
        /// </summary>
        [Required]
		[Label("销售出库单单号")]
        public static readonly Property<string> SoNoProperty = P<ShippingNoticeDtlRecord>.Register(e => e.SoNo);
        /// <summary>
        /// SoNo is the only property in this class marked Required; the ERP number below has no
        /// such attribute.
        /// </summary>
        public string SoNo { get { return GetProperty(SoNoProperty); } set { SetProperty(SoNoProperty, value); } }

        /// <summary>
        /// Erp销售出库单单号
        /// </summary>
        [Label("Erp销售出库单单号")]
        public static readonly Property<string> ErpSoNoProperty = P<ShippingNoticeDtlRecord>.Register(e => e.ErpSoNo);
        public string ErpSoNo { get { return GetProperty(ErpSoNoProperty); } set { SetProperty(ErpSoNoProperty, value); } }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ShippingNoticeDtlRecord>.RegisterRefId(e => e.ItemId,ReferenceType.Lookup);
        /// <summary>
        /// The item reference is registered as Lookup, unlike the Parent reference to the shipping
        /// notice detail further down; like that one, its id is held as a double.
        /// </summary>
        [Label("物料")]
        public double ItemId { get { return GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }
		/// <summary>
		/// This is the entity side of the same reference: RegisterRef binds it to ItemIdProperty,
		/// which holds the stored id.
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<ShippingNoticeDtlRecord>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item { get{ return GetRefEntity(ItemProperty); } set{ SetRefEntity(ItemProperty, value);}}
        
		/// <summary>
		/// A view property read from Item.Code with no setter, so the code changes only when ItemId
		/// is pointed at another item.
		/// </summary>
		[Label("物料")]
		public static readonly Property<string> ItemCodeProperty = P<ShippingNoticeDtlRecord>.RegisterView(e => e.ItemCode, p => p.Item.Code);
		public string ItemCode { get { return GetProperty(ItemCodeProperty); } }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<LineState> LineStateProperty = P<ShippingNoticeDtlRecord>.Register(e => e.LineState);
        public LineState LineState { get { return GetProperty(LineStateProperty); } set { SetProperty(LineStateProperty, value); } }

        /// <summary>
        /// 出库数量
        /// </summary>
        [Label("出库数量")]
        public static readonly Property<decimal> OutVmQtyProperty = P<ShippingNoticeDtlRecord>.Register(e => e.OutVmQty);
        /// <summary>
        /// Kept apart from ShippingQty below, and nothing in this class ties the two quantities
        /// together.
        /// </summary>
        public decimal OutVmQty { get { return GetProperty(OutVmQtyProperty); } set { SetProperty(OutVmQtyProperty, value); } }

        /// <summary>
        /// 发货数量
        /// </summary>
        [Label("发货数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<ShippingNoticeDtlRecord>.Register(e => e.ShippingQty);
        public decimal ShippingQty { get { return GetProperty(ShippingQtyProperty); } set { SetProperty(ShippingQtyProperty, value); } }

        /// <summary>
        /// 发货时间
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime> ShippingTimeProperty = P<ShippingNoticeDtlRecord>.Register(e => e.ShippingTime);
        public DateTime ShippingTime { get { return GetProperty(ShippingTimeProperty); } set { SetProperty(ShippingTimeProperty, value); } }

        /// <summary>
        /// 发货人
        /// </summary>
        [Label("发货人")]
        public static readonly Property<string> ShiperProperty = P<ShippingNoticeDtlRecord>.Register(e => e.Shiper);
        public string Shiper { get { return GetProperty(ShiperProperty); } set { SetProperty(ShiperProperty, value); } }

        /// <summary>
        /// 详情Id
        /// </summary>
        [Label("详情Id")]
        public static readonly IRefIdProperty ShippingNoticeDetailIdProperty = P<ShippingNoticeDtlRecord>.RegisterRefId(e => e.ShippingNoticeDetailId,ReferenceType.Parent);
        [Label("详情Id")]
        public double ShippingNoticeDetailId { get { return GetRefId(ShippingNoticeDetailIdProperty); } set { SetRefId(ShippingNoticeDetailIdProperty, value); } }
		public static readonly RefEntityProperty<ShippingNoticeDetail> ShippingNoticeDetailProperty = P<ShippingNoticeDtlRecord>.RegisterRef(e => e.ShippingNoticeDetail, ShippingNoticeDetailIdProperty);
        public ShippingNoticeDetail ShippingNoticeDetail{ get{ return GetRefEntity(ShippingNoticeDetailProperty); } set{ SetRefEntity(ShippingNoticeDetailProperty, value);}}

		#endregion
    }
}
