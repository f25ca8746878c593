/*
 * Defines a root entity holding an opening stock quantity for an item, with an optional supplier,
 * and the config that binds it to the WMS_SPARE_PARTS_OUT_INIT table. Each value is a registered
 * static property, and the CLR properties read and write it through the base class's property or
 * reference helpers rather than through fields of their own. Item and Supplier each pair an id
 * property with an entity property registered against that id.
 */
using System;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


namespace CYVIVO.WMS.SpareParts
{
    [Serializable]
    [DisplayMember("Item")]
    [RootEntity]
    [CriteriaQuery]
    [Label("备件委外维修库存期初")]
    public class SparePartsOutInit : DataEntity
    {
        public SparePartsOutInit() { }

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SparePartsOutInit>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Registered against ItemIdProperty, so Item and ItemId address the same reference. ItemId
        /// uses the non-nullable id helpers, unlike SupplierId.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<SparePartsOutInit>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        public double ItemId
        {
            get { return GetRefId<double>(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 库存数量
        /// </summary>
        [Label("库存数量")]
        public static readonly Property<decimal> QtyProperty = P<SparePartsOutInit>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty<decimal>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty =
              P<SparePartsOutInit>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Normal);

        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SparePartsOutInit>.RegisterRef<Supplier>(e => e.Supplier, SupplierIdProperty);
        public double SupplierId
        {
            // Takes the nullable id or its default, so a row with no supplier reads as 0.
            get { return GetRefNullableId<double>(SupplierIdProperty).GetValueOrDefault(); }
            // The double argument converts to a non-null double?, so assigning 0 here passes 0
            // rather than null to SetRefNullableId.
            set { SetRefNullableId<double>(SupplierIdProperty, value); }
        }

        public Supplier Supplier
        {
            get { return GetRefEntity<Supplier>(SupplierProperty); }
            set { this.SetRefEntity(SupplierProperty, value); }
        }
    }

    /// <summary>
    /// Metadata for SparePartsOutInit. ConfigMeta binds the entity to the WMS_SPARE_PARTS_OUT_INIT
    /// table, maps its properties and then calls EnablePhantoms on the same Meta.
    /// </summary>
    internal class SparePartsOutInitConfig : EntityConfig<SparePartsOutInit>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("WMS_SPARE_PARTS_OUT_INIT").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
