/*
 * Queries DemandMaterial rows in three ways. One returns the full table for caching. One returns a
 * filtered, ordered and paged list for search screens. One checks for duplicates. The duplicate
 * check matches the demand type, product and item combination exactly, null included, and leaves
 * out the entity's own record.
 */
using System;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain.Query;
using CYVIVO.Data;
using CYVIVO.EventMessages;
using CYVIVO.APS.Kitting.DemandMaterials;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.DemandMaterials.Daos
{
    public class DemandMaterialDao : BaseDao<DemandMaterial>
    {
        /// <summary>
        /// Unfiltered; DemandMaterialPool.Load builds its lookup dictionaries from this full list.
        /// </summary>
        public virtual EntityList<DemandMaterial> GetDemandMaterials()
        {
            var query = Query();

            return query.ToList();
        }
        /// <summary>
        /// Each criterion is applied only when it is set, and every applied criterion must hold.
        /// Code and name criteria match as substrings of the related product or item.
        /// </summary>
        public virtual EntityList<DemandMaterial> GetDemandMaterialList(DemandMaterialCriteria criteria)
        {
            var query = Query();
            if (criteria.DemandType.HasValue)
            {
                query.Where(p => p.DemandType == criteria.DemandType);
            }

            if (criteria.ProductCode.IsNotEmpty())
            {
                query.Where(p => p.Product.Code.Contains(criteria.ProductCode));
            }

            if (criteria.ProductName.IsNotEmpty())
            {
                query.Where(p => p.Product.Name.Contains(criteria.ProductName));
            }

            if (criteria.ItemCode.IsNotEmpty())
            {
                query.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            }

            if (criteria.ItemName.IsNotEmpty())
            {
                query.Where(p => p.Item.Name.Contains(criteria.ItemName));
            }
            // Ordering and paging come from the criteria, and view properties are eager-loaded
            // with the rows.
            var result = query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// Returns true when another row has the same type, product and item. A null field matches
        /// only rows where that field is also null, so (null, 5, null) clashes with (null, 5, null)
        /// but not with (A, 5, null).
        /// </summary>
        public virtual bool DemandMaterialOnly(DemandMaterial dm) 
        {
            var query = Query();
            if (dm.DemandType == null)
            {
                query.Where(p => p.DemandType == null);
            }
            else
            {
                query.Where(p => p.DemandType == dm.DemandType);
            }
            if (dm.ProductId == null)
            {
                query.Where(p => p.ProductId == null);
            }
            else
            {
                query.Where(p => p.ProductId == dm.ProductId);
            }
            if (dm.ItemId == null)
            {
                query.Where(p => p.ItemId == null);
            }
            else
            {
                query.Where(p => p.ItemId == dm.ItemId);
            }
            // A saved entity has Id > 0 and is left out of the count so it does not clash with
            // itself; a new entity is not left out.
            if (dm.Id > 0)
            {
                query.Where(p => p.Id != dm.Id);
            }
            var result = query.Count();
            return result > 0;
        }
    }
}
