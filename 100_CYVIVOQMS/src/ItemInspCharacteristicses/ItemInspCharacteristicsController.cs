/*
 * Looks up stored inspection characteristics by supplier id and item id through the controller's
 * Query API. The two methods are independent lookups with no shared state: one returns a single
 * match for a supplier and item pair, the other returns every record of a supplier.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.QMS.RecordItemInspCharacteristics;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    /// <summary>
    /// 物料检验特性查询
    /// </summary>
    public class ItemInspCharacteristicsController : DomainController, IItemInspCharacteristics
    {
        /// <summary>
        /// 供应商+物料的检验特性，没有时为空
        /// </summary>
        public virtual ItemInspCharacteristics GetInspCharacteristics(double supplierId, double itemId)
        {
            // Both ids must match. When nothing matches, the result is null. No ordering is given,
            // so if several rows share the same pair, which one comes back is not fixed.
            return this.Query<ItemInspCharacteristics>()
                .Where(p => p.SupplierId == supplierId && p.ItemId == itemId)
                .FirstOrDefault();
        }

        /// <summary>
        /// 供应商的全部物料检验特性
        /// </summary>
        public virtual EntityList<ItemInspCharacteristics> GetInspCharacteristicsList(double supplierId)
        {
            // Only the supplier id is compared, so the records of every item for that supplier are
            // returned together.
            return this.Query<ItemInspCharacteristics>()
                .Where(p => p.SupplierId == supplierId)
                .ToList();
        }
    }
}
