/*
 * Entity for a row of table CUT_ITEM that pairs a main serial label with a bound label A, both
 * ShippingOrderSn records, and stores a quantity for each. The other properties are read-only
 * views resolved through those two references. Item code, name and specification come from the
 * main label's item. Shipping order number, repacking number, customer, sale order and label
 * quantity come from the bound label. CutingItemCriteria is registered as its condition query
 * type, so list queries go through that criteria's Fetch.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment
{
    [Serializable]
    [RootEntity, ConditionQueryType(typeof(CutingItemCriteria)), ObjectModel.Label("加塞物料表")]
    public class CutingItem : DataEntity
    {
        /// <summary>
        /// Both label ids are non-nullable doubles cast from GetRefId, so a row is expected to
        /// carry both references. ReferenceType.Normal means neither one is registered as a parent.
        /// </summary>
        [Label("主标签")]
        public static readonly IRefIdProperty MainSnIdProperty = P<CutingItem>.RegisterRefId(e => e.MainSnId, ReferenceType.Normal);
        public double MainSnId
        {
            get { return (double)GetRefId(MainSnIdProperty); }
            set { SetRefId(MainSnIdProperty, value); }
        }

        /// <summary>
        /// MainSn and MainSnId share MainSnIdProperty, so assigning the entity sets the id, and
        /// setting the id changes the entity.
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrderSn> MainSnProperty = P<CutingItem>.RegisterRef(e => e.MainSn, MainSnIdProperty);
        public ShippingOrderSn MainSn
        {
            get { return GetRefEntity(MainSnProperty); }
            set { SetRefEntity(MainSnProperty, value); }
        }

        [Label("被绑定物料A标签")]
        public static readonly IRefIdProperty BindASnIdProperty = P<CutingItem>.RegisterRefId(e => e.BindASnId, ReferenceType.Normal);
        public double BindASnId
        {
            get { return (double)GetRefId(BindASnIdProperty); }
            set { SetRefId(BindASnIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingOrderSn> BindASnProperty = P<CutingItem>.RegisterRef(e => e.BindASn, BindASnIdProperty);
        public ShippingOrderSn BindASn
        {
            get { return GetRefEntity(BindASnProperty); }
            set { SetRefEntity(BindASnProperty, value); }
        }

        /// <summary>
        /// MainQty and BindAQty are stored and nullable. Qty further down is different: it is a
        /// non-nullable view of the bound label's own quantity.
        /// </summary>
        [Label("主数量")]
        public static readonly Property<decimal?> MainQtyProperty = P<CutingItem>.Register(e => e.MainQty);
        public decimal? MainQty
        {
            get { return GetProperty(MainQtyProperty); }
            set { SetProperty(MainQtyProperty, value); }
        }

        [Label("被绑物料A数量")]
        public static readonly Property<decimal?> BindAQtyProperty = P<CutingItem>.Register(e => e.BindAQty);
        public decimal? BindAQty
        {
            get { return GetProperty(BindAQtyProperty); }
            set { SetProperty(BindAQtyProperty, value); }
        }

        [Label("主标签物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CutingItem>.RegisterView(e => e.ItemCode, p => p.MainSn.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("主标签物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CutingItem>.RegisterView(e => e.ItemName, p => p.MainSn.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("主标签物料规格")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<CutingItem>.RegisterView(e => e.ItemSpecificationModel, p => p.MainSn.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        [Label("绑定物料编码")]
        public static readonly Property<string> BindItemCodeProperty = P<CutingItem>.RegisterView(e => e.BindItemCode, p => p.BindASn.Item.Code);
        public string BindItemCode
        {
            get { return GetProperty(BindItemCodeProperty); }
        }

        [Label("绑定物料名称")]
        public static readonly Property<string> BindItemNameProperty = P<CutingItem>.RegisterView(e => e.BindItemName, p => p.BindASn.Item.Name);
        public string BindItemName
        {
            get { return GetProperty(BindItemNameProperty); }
        }

        [Label("绑定物料规格")]
        public static readonly Property<string> BindItemSpecificationModelProperty = P<CutingItem>.RegisterView(e => e.BindItemSpecificationModel, p => p.BindASn.Item.SpecificationModel);
        public string BindItemSpecificationModel
        {
            get { return GetProperty(BindItemSpecificationModelProperty); }
        }

        [Label("销售出库单号")]
        public static readonly Property<string> SaleNoProperty = P<CutingItem>.RegisterView(e => e.SaleNo, p => p.BindASn.ShippingOrder.No);
        public string SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
        }

        [Label("装箱单号")]
        public static readonly Property<string> PackingRequireBillNoProperty = P<CutingItem>.RegisterView(e => e.PackingRequireBillNo, p => p.BindASn.RePackingNo);
        public string PackingRequireBillNo
        {
            get { return GetProperty(PackingRequireBillNoProperty); }
        }

        [Label("客户")]
        public static readonly Property<string> CustomerProperty = P<CutingItem>.RegisterView(e => e.Customer, p => p.BindASn.ShippingOrder.Customer.Name);
        public string Customer
        {
            get { return GetProperty(CustomerProperty); }
        }

        [Label("销售订单")]
        public static readonly Property<string> SaleOrderNoProperty = P<CutingItem>.RegisterView(e => e.SaleOrderNo, p => p.BindASn.ShippingOrderDetail.SaleOrderNo);
        public string SaleOrderNo
        {
            get { return GetProperty(SaleOrderNoProperty); }
        }

        [Label("标签数量")]
        public static readonly Property<decimal> QtyProperty = P<CutingItem>.RegisterView(e => e.Qty, p => p.BindASn.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
        }
    }

    /// <summary>
    /// Maps CutingItem to CUT_ITEM with every registered property mapped and phantoms enabled.
    /// </summary>
    internal class CutingItemConfig : EntityConfig<CutingItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("CUT_ITEM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
