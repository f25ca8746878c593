/*
 * Holds the search filters for inspection-free records: an optional item id, item name, supplier
 * id and supplier name. Fetch resolves InspectionFreeListController and passes this object to
 * GetFreeList. That method adds a condition only for each filter that is set, so an empty criteria
 * returns every record, one page at a time.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.InspectionFreeLists
{
    [Serializable, QueryEntity]
    [Label("免检清单查询")]
    public class InspectionFreeListCriteria : Criteria
    {
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = RegisterRefId<InspectionFreeListCriteria, double?>(e => e.ItemId,ReferenceType.Strong);
        public static readonly RefEntityProperty<Item> ItemProperty = RegisterRef<InspectionFreeListCriteria, Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Reads and writes through the nullable ref-id accessors, so null is kept as null and not
        /// turned into zero.
        /// </summary>
        public double? ItemId { get { return (double?)GetRefNullableId(ItemIdProperty); } set { SetRefNullableId(ItemIdProperty, value); } }
        public Item Item { get { return GetRefEntity<Item>(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InspectionFreeListCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("供应商编码")]
        public static readonly IRefIdProperty SupplierIdProperty = RegisterRefId<InspectionFreeListCriteria, double?>(e => e.SupplierId, ReferenceType.Strong);
        public static readonly RefEntityProperty<Supplier> SupplierProperty = RegisterRef<InspectionFreeListCriteria, Supplier>(e => e.Supplier, SupplierIdProperty);
        public double? SupplierId { get { return (double?)GetRefNullableId(SupplierIdProperty); } set { SetRefNullableId(SupplierIdProperty, value); } }
        public Supplier Supplier { get { return GetRefEntity<Supplier>(SupplierProperty); } set { SetRefEntity(SupplierProperty, value); } }

        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<InspectionFreeListCriteria>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // The criteria object itself is the argument, so its PagingInfo and OrderInfoList also
            // set the page and sort order.
            return AppRuntime.Service.Resolve<InspectionFreeListController>().GetFreeList(this);
        }
    }
}
