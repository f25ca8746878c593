/*
 * Specializes the rate-report row for the item offline rate. It adds a supplier and an item
 * reference to the fields inherited from PrepareDataForRateReport. Each reference is a pair: an id
 * property holding the stored key, and an entity property registered against that id, through
 * which the referenced object is reached. The row is mapped to QMS_ITEM_OL_RATE_REPORT with
 * phantoms enabled.
 */
using System;
using CYVIVO.Core.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.WorkBench.Common
{
    [Serializable]
    [RootEntity]
    [Label("物料下线率")]
    public class PrepareDataForItemOfflineRateReport : PrepareDataForRateReport
    {
        public static readonly IRefIdProperty SupplierIdProperty = P<PrepareDataForItemOfflineRateReport>.RegisterRefId(e => e.SupplierId);
        public double SupplierId
        {
            // GetRefId returns an object that is unboxed to double. The unboxing throws if the
            // stored id is of another numeric type, so the id type must stay double.
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef ties Supplier to SupplierIdProperty, so the entity and its id describe the
        /// same reference.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PrepareDataForItemOfflineRateReport>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        public static readonly IRefIdProperty ItemIdProperty = P<PrepareDataForItemOfflineRateReport>.RegisterRefId(e => e.ItemId);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<PrepareDataForItemOfflineRateReport>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
    }

    class PrepareDataForItemOfflineRateReportConfig : EntityConfig<PrepareDataForItemOfflineRateReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_ITEM_OL_RATE_REPORT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
