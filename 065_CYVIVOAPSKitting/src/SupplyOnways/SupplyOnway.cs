/*
 * Declares the persisted in-transit supply entity and its table mapping. Stored values are
 * registered through P<SupplyOnway>.Register. The item, supplier and warehouse links each pair an
 * id property with a reference property bound to that id. View properties pull code, name, type
 * and a flag through those references. The entity is queried with SupplyOnwayCriteria, whose Fetch
 * hands off to SupplyOnwayService, and SupplyOnWayConfig binds it to the APS_SUPPLY_ONWAY table.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.APS.Kitting.SupplyOnways.Models;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.SupplyOnways
{
    /// <summary>
    /// ConditionQueryType names SupplyOnwayCriteria as the query object for this entity, so
    /// changing the available filter fields means changing that class, not this one.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SupplyOnwayCriteria))]
    [Label("在途")]
    public class SupplyOnway : DataEntity
    {
        /// <summary>
        /// DocNumber and DocLine are both strings, so a line number held here compares as text: if
        /// sorted that way, "10" comes before "9".
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> DocNumberProperty = P<SupplyOnway>.Register(e => e.DocNumber);
        [Label("单据行号")]
        public static readonly Property<string> DocLineProperty = P<SupplyOnway>.Register(e => e.DocLine);
        [Label("专用号")]
        public static readonly Property<string> SpecialNoProperty = P<SupplyOnway>.Register(e => e.SpecialNo);
        /// <summary>
        /// Quantity and AllottedQty are independent decimals. Nothing in this class caps
        /// AllottedQty at Quantity, so any such rule has to be enforced by whoever writes them.
        /// </summary>
        [Label("在途数量")]
        public static readonly Property<decimal> QuantityProperty = P<SupplyOnway>.Register(e => e.Quantity);
        [Label("分配数量")]
        public static readonly Property<decimal> AllottedQtyProperty = P<SupplyOnway>.Register(e => e.AllottedQty);
        /// <summary>
        /// Nullable here, whereas SupplyOnwayInfo.ExpectedDeliveryDate is not. A value taken from a
        /// SupplyOnwayInfo is never null, and it is DateTime.MinValue when that info was built
        /// without a date.
        /// </summary>
        [Label("预计到货日期")]
        public static readonly Property<DateTime?> ExpectedDeliveryDateProperty = P<SupplyOnway>.Register(e => e.ExpectedDeliveryDate);
        /// <summary>
        /// The ERP reference ids declared from here are nullable doubles, so a supply row can exist
        /// with any or all of them unset.
        /// </summary>
        [Label("ERP申请头ID")]
        public static readonly Property<double?> ReqHeaderIdProperty = P<SupplyOnway>.Register(e => e.ReqHeaderId);
        [Label("ERP申请行ID")]
        public static readonly Property<double?> ReqLineIdProperty = P<SupplyOnway>.Register(e => e.ReqLineId);
        [Label("采购订单ErpId")]
        public static readonly Property<double?> PoErpIdProperty = P<SupplyOnway>.Register(e => e.PoErpId);
        [Label("采购订单明细ErpId")]
        public static readonly Property<double?> PoDetailErpIdProperty = P<SupplyOnway>.Register(e => e.PoDetailErpId);
        [Label("Erp采购发运行")]
        public static readonly Property<double?> LineLocationIdProperty = P<SupplyOnway>.Register(e => e.LineLocationId);

        /// <summary>
        /// Registers the raw item id. ItemProperty is registered against this same id property, so
        /// ItemId and Item are two views of one item link.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<SupplyOnway>.RegisterRefId(e => e.ItemId);
        public static readonly RefEntityProperty<Item> ItemProperty = P<SupplyOnway>.RegisterRef(e => e.Item, ItemIdProperty);

        [Label("供应类型")]
        public static readonly Property<SupplyType> SupplyTypeProperty = P<SupplyOnway>.Register(e => e.SupplyType);
        /// <summary>
        /// Supplier uses the same id-plus-reference pairing as Item, but its id is read and written
        /// through the nullable accessors, so a row may have no supplier.
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<SupplyOnway>.RegisterRefId(e => e.SupplierId);
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SupplyOnway>.RegisterRef(e => e.Supplier,SupplierIdProperty);

        /// <summary>
        /// Warehouse follows the supplier pattern: an optional link with a nullable id.
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<SupplyOnway>.RegisterRefId(e => e.WarehouseId);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<SupplyOnway>.RegisterRef(e => e.Warehouse,WarehouseIdProperty);

        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<SupplyOnway>.Register(e => e.ItemExtProp);
        [Label(" 扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<SupplyOnway>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// A view property whose value is derived from the linked item's EnableExtendProperty flag
        /// through the Item reference, not registered as a stored value on this row.
        /// </summary>
        public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<SupplyOnway>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<SupplyOnway>.Register(e => e.SaleOrder);
        /// <summary>
        /// The view properties from here on take their values through the Item, Supplier and
        /// Warehouse references, so they reflect the referenced record rather than a value
        /// registered on this entity.
        /// </summary>
        [Label("基本类型")]
        public static readonly Property<ItemType> ItemTypeProperty = P<SupplyOnway>.RegisterView(e => e.ItemType, p => p.Item.Type);
        [Label("物料名称")]
        public static readonly Property<string> ItemCodeProperty = P<SupplyOnway>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SupplyOnway>.RegisterView(e => e.ItemName, p => p.Item.Name);
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<SupplyOnway>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<SupplyOnway>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<SupplyOnway>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);

        public string DocNumber
        {
            get { return GetProperty(DocNumberProperty); }
            set { SetProperty(DocNumberProperty, value); }
        }
        public string DocLine
        {
            get { return GetProperty(DocLineProperty); }
            set { SetProperty(DocLineProperty, value); }
        }
        public string SpecialNo
        {
            get { return GetProperty(SpecialNoProperty); }
            set { SetProperty(SpecialNoProperty, value); }
        }

        public decimal Quantity
        {
            get { return GetProperty(QuantityProperty); }
            set { SetProperty(QuantityProperty, value); }
        }
        public decimal AllottedQty
        {
            get { return GetProperty(AllottedQtyProperty); }
            set { SetProperty(AllottedQtyProperty, value); }
        }

        public DateTime? ExpectedDeliveryDate
        {
            get { return GetProperty(ExpectedDeliveryDateProperty); }
            set { SetProperty(ExpectedDeliveryDateProperty, value); }
        }

        public double? ReqHeaderId
        {
            get { return GetProperty(ReqHeaderIdProperty); }
            set { SetProperty(ReqHeaderIdProperty, value); }
        }
        public double? ReqLineId
        {
            get { return GetProperty(ReqLineIdProperty); }
            set { SetProperty(ReqLineIdProperty, value); }
        }
        public double? PoErpId
        {
            get { return GetProperty(PoErpIdProperty); }
            set { SetProperty(PoErpIdProperty, value); }
        }
        public double? PoDetailErpId
        {
            get { return GetProperty(PoDetailErpIdProperty); }
            set { SetProperty(PoDetailErpIdProperty, value); }
        }
        public double? LineLocationId
        {
            get { return GetProperty(LineLocationIdProperty); }
            set { SetProperty(LineLocationIdProperty, value); }
        }

        /// <summary>
        /// Casts the reference id straight to a non-nullable double. SupplierId and WarehouseId
        /// instead go through GetRefNullableId.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        public SupplyType SupplyType
        {
            get { return GetProperty(SupplyTypeProperty); }
            set { SetProperty(SupplyTypeProperty, value); }
        }

        public double? SupplierId
        {
            // A nullable id, where null means no supplier is linked.
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Unlike the other view-backed members, this wrapper also has a setter, which writes
        /// through SetProperty to the view property.
        /// </summary>
        public bool ItemEnableExtendProperty
        {
            get { return GetProperty(ItemEnableExtendPropertyProperty); }
            set { SetProperty(ItemEnableExtendPropertyProperty, value); }
        }
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { SetProperty(SaleOrderProperty, value); }
        }

        /// <summary>
        /// With no setters, these values change only through the referenced item, supplier or
        /// warehouse.
        /// </summary>
        public ItemType ItemType { get { return GetProperty(ItemTypeProperty); } }
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }
        public string ItemName { get { return GetProperty(ItemNameProperty); } }
        public string SupplierName { get { return GetProperty(SupplierNameProperty); } }
        public string WarehouseName { get { return GetProperty(WarehouseNameProperty); } }
        public string WarehouseCode { get { return GetProperty(WarehouseCodeProperty); } }

    }

    /// <summary>
    /// Entity configuration for SupplyOnway. It is not public and carries only metadata setup.
    /// </summary>
    class SupplyOnWayConfig : EntityConfig<SupplyOnway>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to the APS_SUPPLY_ONWAY table and then, chained on that result,
            // calls MapAllProperties, so mapping is not spelled out property by property here.
            Meta.MapTable("APS_SUPPLY_ONWAY").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
