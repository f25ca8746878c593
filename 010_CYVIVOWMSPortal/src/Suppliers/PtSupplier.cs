/*
 * Portal supplier root entity extending the shared Supplier. It adds two lazily loaded child
 * lists, addresses and supplier-item links. Its query entity is PtSupplierCriteria.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Portal.Suppliers
{
    /// <summary>
    /// 供应商
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PtSupplierCriteria))]
    [Label("供应商")]
    public class PtSupplier : Supplier
    {

        /// <summary>
        /// 供应商地址集合属性
        /// </summary>
        public static readonly ListProperty<EntityList<PtSupplierAddress>> AddressListProperty = P<PtSupplier>.RegisterList<EntityList<PtSupplierAddress>>(e => e.AddressList);

        /// <summary>
        /// 供应商地址集合
        /// </summary>
        public EntityList<PtSupplierAddress> AddressList
        {
            get
            {
                // Loaded on first access through AddressListProperty; its children are
                // PtSupplierAddress rows that name this supplier as their parent.
                return GetLazyList(AddressListProperty);
            }
        }
        /// <summary>
        /// 供应商物料集合属性
        /// </summary>
        public static readonly ListProperty<EntityList<RtSupplierItem>> ItemListProperty = P<PtSupplier>.RegisterList<EntityList<RtSupplierItem>>(e => e.ItemList);

        /// <summary>
        /// 供应商物料集合
        /// </summary>
        public EntityList<RtSupplierItem> ItemList
        {
            get
            {
                // Loaded on first access; it holds RtSupplierItem relations whose parent reference
                // points back to this supplier.
                return GetLazyList(ItemListProperty);
            }
        }
    }
}
