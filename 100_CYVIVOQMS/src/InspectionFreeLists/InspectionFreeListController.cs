/*
 * Holds the server-side queries for inspection-free records. The first is a lookup by supplier and
 * item that the import handler uses to choose between update and insert. The second counts the
 * records in force today, and the third is a filtered, paged list that the criteria's Fetch calls.
 * Each method starts a fresh query from Query<InspectionFreeList>() and adds conditions to it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Tech;
using System.Linq;
using CYVIVO.CSM.Suppliers;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using System.Data;
namespace CYVIVO.QMS.InspectionFreeLists
{
    public class InspectionFreeListController : DomainController
    {
        /// <summary>
        /// 获取免检清单
        /// </summary>
        /// <param name="supplierId">供应商id</param>
        /// <param name="itemId">物料id</param>
        /// <returns>免检清单</returns>
        public virtual InspectionFreeList GetInspectionFreeList(double supplierId, double itemId)
        {
            IEntityQueryer<InspectionFreeList> queryer = Query<InspectionFreeList>();
            // No date filter here, so an expired record for the pair is also returned.
            // FirstOrDefault yields null when the pair has no record. The duplicate rule leaves at
            // most one match.
            InspectionFreeList entity = queryer.Where(p => p.SupplierId == supplierId && p.ItemId == itemId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return entity;
        }

        /// <summary>
        /// 统计当前有效的免检清单数量
        /// </summary>
        /// <param name="supplierId">供应商id</param>
        /// <param name="itemId">物料id</param>
        /// <returns>有效的免检清单数量</returns>
        public virtual int CountInspectionFreeItems(double? supplierId, double itemId)
        {
            // 免检清单按供应商登记，没有供应商时没有有效清单
            if (!supplierId.HasValue) return 0;
            // Only a supplier id that is set reaches the date-checked count in the overload below.
            return CountInspectionFreeItems(supplierId.Value, itemId);
        }

        /// <summary>
        /// 统计当前有效的免检清单数量
        /// </summary>
        /// <param name="supplierId">供应商id</param>
        /// <param name="itemId">物料id</param>
        /// <returns>有效的免检清单数量</returns>
        public virtual int CountInspectionFreeItems(double supplierId, double itemId)
        {
            IEntityQueryer<InspectionFreeList> queryer = Query<InspectionFreeList>();
            // A record counts when start <= today and the end is null or >= today, with both ends
            // inclusive. Example: a record ending today counts, one that ended yesterday does not,
            // and one starting tomorrow does not.
            queryer.Where(p => p.SupplierId == supplierId && p.ItemId == itemId && p.EffectiveStartTime <= DateTime.Today && (p.EffectiveEndTime >= DateTime.Today || p.EffectiveEndTime == null));
            return queryer.Count();
        }

        /// <summary>
        /// 获取免检清单集合
        /// </summary>
        /// <param name="criteria">免检清单查询</param>
        /// <returns>免检清单集合</returns>
        public virtual EntityList<InspectionFreeList> GetFreeList(InspectionFreeListCriteria criteria)
        {
            IEntityQueryer<InspectionFreeList> queryer = Query<InspectionFreeList>();
            // Each filter is added only when its criteria field is set. Ids must match exactly,
            // while names are substring matches on the related item or supplier name.
            if (criteria.ItemId.HasValue) queryer.Where(p => p.ItemId == criteria.ItemId);
            if (!criteria.ItemName.IsNullOrEmpty()) queryer.Where(p => p.Item.Name.Contains(criteria.ItemName));
            if (criteria.SupplierId.HasValue) queryer.Where(p => p.SupplierId == criteria.SupplierId);
            if (!criteria.SupplierName.IsNullOrEmpty()) queryer.Where(p => p.Supplier.Name.Contains(criteria.SupplierName));
            // Sorting is applied only when the caller passed sort info; otherwise the query's
            // default order stands.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) queryer.OrderBy(criteria.OrderInfoList);

            // PagingInfo limits the rows to one page. Loading view properties fills SupplierName,
            // SupplierState and ItemName for the list.
            return queryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
