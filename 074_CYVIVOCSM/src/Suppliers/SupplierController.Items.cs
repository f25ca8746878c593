/*
 * Answers supplier-to-item questions for SupplierController: a single relationship, one supplier's
 * list, the lists of several suppliers, the items a supplier delivers under VMI, and the
 * supplier's ERP warehouse. Each method builds one query on SupplierItem, Item or
 * SupplierErpWarehouse, and none of them writes.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Warehouses;

namespace CYVIVO.CSM.Suppliers
{
    /// <summary>
    /// 供应商控制器：供应商与物料关系
    /// </summary>
    public partial class SupplierController
    {
        /// <summary>
        /// 获取供应商与物料的关系
        /// </summary>
        /// <param name="supplierId">供应商Id</param>
        /// <param name="itemId">物料Id</param>
        /// <returns>没有维护时为 null</returns>
        public virtual SupplierItem GetSupplierItem(double supplierId, double itemId)
        {
            // There is no OrderBy, so if more than one row matches the pair, FirstOrDefault picks
            // whichever row the query returns first.
            return Query<SupplierItem>().Where(p => p.SupplierId == supplierId && p.ItemId == itemId).FirstOrDefault();
        }

        /// <summary>
        /// 获取供应商可供应的物料关系
        /// </summary>
        /// <param name="supplierId">供应商Id</param>
        /// <returns></returns>
        public virtual EntityList<SupplierItem> GetItemList(double supplierId)
        {
            // Passes no paging and asks for the view properties ItemCode and ItemName to be loaded
            // with each row.
            return Query<SupplierItem>().Where(p => p.SupplierId == supplierId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取多个供应商的物料关系
        /// </summary>
        /// <param name="supplierIds">供应商Id</param>
        /// <returns></returns>
        public virtual EntityList<SupplierItem> GetSupplierItems(List<double> supplierIds)
        {
            // Null or empty input returns an empty list without querying. Duplicates are removed
            // before the Contains query, so [5, 5, 7] is queried as [5, 7].
            if (supplierIds == null || supplierIds.Count == 0) return new EntityList<SupplierItem>();
            return supplierIds.Distinct().ToList().SplitContains(temp => Query<SupplierItem>().Where(p => temp.Contains(p.SupplierId)).ToList());
        }

        /// <summary>
        /// 获取供应商以VMI模式供应的物料
        /// </summary>
        /// <param name="supplierId">供应商Id</param>
        /// <param name="pagingInfo">分页</param>
        /// <returns></returns>
        public virtual EntityList<Item> GetVMIItem(double supplierId, PagingInfo pagingInfo = null)
        {
            // Keeps only items that have a SupplierItem row linking them to this supplier with
            // PurchaseSupplyType.VMI. Rows marked Normal or SupplierBooking do not count.
            return Query<Item>()
                .Exists<SupplierItem>((item, q) => q.Where(s => s.ItemId == item.Id && s.SupplierId == supplierId && s.PurchaseSupplyType == PurchaseSupplyType.VMI))
                .ToList(pagingInfo);
        }

        /// <summary>
        /// 获取供应商对应的ERP仓库（含库位）
        /// </summary>
        /// <param name="supplierId">供应商Id</param>
        /// <returns>供应商没有维护ERP仓库时为 null</returns>
        public virtual SupplierErpWarehouse GetSupplierErpWarehouseBySupplierId(double supplierId)
        {
            // Loads StorageLocation together with the warehouse record in the same call.
            return Query<SupplierErpWarehouse>().Where(p => p.SupplierId == supplierId)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(SupplierErpWarehouse.StorageLocationProperty));
        }
    }
}
