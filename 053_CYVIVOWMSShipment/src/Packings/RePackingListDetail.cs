/*
 * Defines one line of a packing list: a scanned barcode with its shipping order number, item,
 * extension property, lot, quantity and scan time, plus the config that maps it to storage. Each
 * field is a static registered property read and written through GetProperty or SetProperty. Both
 * references pair an id property with an entity property registered against that same id, so
 * either side can be set.
 */
namespace CYVIVO.WMS.Shipment.Packings
{
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 装箱清单明细：箱内已扫描的物料标签
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("装箱清单明细")]
    public class RePackingListDetail : DataEntity
    {
        /// <summary>
        /// Registered with ReferenceType.Parent, so this id ties the line to the RePackingList that
        /// owns it, matching the ChildEntity attribute on the class.
        /// </summary>
        [Label("装箱清单")]
        public static readonly IRefIdProperty RePackingListIdProperty = P<RePackingListDetail>.RegisterRefId(e => e.RePackingListId, ReferenceType.Parent);
        public double RePackingListId
        {
            // The stored id is cast directly to double; this id has no nullable form, unlike the
            // criteria's customer id.
            get { return (double)this.GetRefId(RePackingListIdProperty); }
            set { this.SetRefId(RePackingListIdProperty, value); }
        }
        /// <summary>
        /// Registered against RePackingListIdProperty, so assigning RePackingList or
        /// RePackingListId updates the same reference.
        /// </summary>
        public static readonly RefEntityProperty<RePackingList> RePackingListProperty = P<RePackingListDetail>.RegisterRef(e => e.RePackingList, RePackingListIdProperty);
        public RePackingList RePackingList
        {
            get { return this.GetRefEntity(RePackingListProperty); }
            set { this.SetRefEntity(RePackingListProperty, value); }
        }

        [Label("条码")]
        public static readonly Property<string> BarcodeProperty = P<RePackingListDetail>.Register(e => e.Barcode);
        public string Barcode
        {
            get { return this.GetProperty(BarcodeProperty); }
            set { this.SetProperty(BarcodeProperty, value); }
        }

        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<RePackingListDetail>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return this.GetProperty(ShippingOrderNoProperty); }
            set { this.SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// The item link uses ReferenceType.Normal, a plain reference rather than an ownership link
        /// like the parent.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<RePackingListDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Resolves the Item entity through ItemIdProperty; as with the parent, the id getter above
        /// casts the stored id to double.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<RePackingListDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<RePackingListDetail>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        [Label("扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<RePackingListDetail>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<RePackingListDetail>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Quantity is a decimal, so one scanned label can carry a fractional quantity.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<RePackingListDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        [Label("扫描时间")]
        public static readonly Property<DateTime> ScanDateProperty = P<RePackingListDetail>.Register(e => e.ScanDate);
        public DateTime ScanDate
        {
            get { return this.GetProperty(ScanDateProperty); }
            set { this.SetProperty(ScanDateProperty, value); }
        }
    }

    /// <summary>
    /// Supplies the storage mapping for this entity; it is internal, so only this assembly can
    /// reference it directly.
    /// </summary>
    internal class RePackingListDetailConfig : EntityConfig<RePackingListDetail>
    {
        protected override void ConfigMeta()
        {
            // MapTable maps the entity to a table and MapAllProperties maps every registered
            // property above, so a property added to the class is mapped without changing this
            // line.
            Meta.MapTable().MapAllProperties();
        }
    }
}
