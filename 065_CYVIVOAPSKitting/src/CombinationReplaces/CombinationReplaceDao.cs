/*
 * Reads combination replacement headers and their detail lines from the database. Two batched
 * lookups by product id return enabled headers and the detail lines of enabled headers as flat
 * info models, which the replacement pool indexes in memory. A criteria search builds a paged
 * header query, adding plant, customer and product joins only when one of their filters is set.
 * Two further lookups return the detail entities of one header or of many headers grouped by
 * header id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;

using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.APS.Kitting.CombinationReplaces.Models;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Items;
using CYVIVO.CSM.Customers;

namespace CYVIVO.APS.Kitting.CombinationReplaces
{
    public class CombinationReplaceDao : BaseDao<CombinationReplace>
    {
        /// <summary>
        /// The query is written against the id batch that DataProcessEx.SplitContains hands to the
        /// delegate, and its results become the return value; only enabled headers whose ProductId
        /// is among the given ids are returned, projected into ComReplaceInfo.
        /// </summary>
        public virtual List<ComReplaceInfo> GetComReplaceInfos(List<double> itemIds)
        {
            return DataProcessEx.SplitContains(itemIds, delegate (IEnumerable<double> tmpIds)
            {
                var list = Query().Where(p => p.State == ItemReplaceState.Enabled && tmpIds.Contains(p.ProductId))
                                .Select(p => new { Id = p.Id, PlantId = p.PlantId, CustomerId = p.CustomerId, ProductId = p.ProductId, ItemExtProp = p.ItemExtProp, ItemExtPropName = p.ItemExtPropName, MaxItemCount = p.MaxItemCount })
                                .ToList<ComReplaceInfo>();
                return list;

            });
        }

        /// <summary>
        /// Detail rows carry no product or state of their own, so they are joined to their header
        /// and filtered on the header's State and ProductId; the ids passed in are therefore
        /// product ids, not header ids.
        /// </summary>
        public virtual List<ComReplaceDetailInfo> GetComReplaceDetailInfos(List<double> itemIds)
        {
            return DataProcessEx.SplitContains(itemIds, delegate (IEnumerable<double> tmpIds)
            {
                var list = DB.Query<CombinationReplaceDetail>()
                            .Join<CombinationReplace>((a, b) => a.CombinationReplaceId == b.Id)
                            .Where<CombinationReplace>((a, b) => b.State == ItemReplaceState.Enabled && tmpIds.Contains(b.ProductId))
                            .Select(p => new
                            {
                                CombinationReplaceId = p.CombinationReplaceId,
                                CombinationGroup = p.CombinationGroup,
                                ItemId = p.ItemId,
                                ItemExtProp = p.ItemExtProp,
                                ItemExtPropName = p.ItemExtPropName,
                                ReplaceItemId = p.ReplaceItemId,
                                ReplaceItemExtProp = p.ReplaceItemExtProp,
                                ReplaceItemExtPropName = p.ReplaceItemExtPropName,
                                ReplaceRate = p.ReplaceRate,
                                Priority = p.Priority
                            })
                            .ToList<ComReplaceDetailInfo>();
                return list;

            });

        }

        /// <summary>
        /// Each optional text filter is a substring match, and a filter whose text is null or empty
        /// is ignored; with every filter empty, all headers are returned, paged.
        /// </summary>
        public virtual EntityList Query(CombinationReplaceCriteria criteria)
        {
            IEntityQueryer<CombinationReplace> query = this.Query();
            if (!criteria.PlantCode.IsNullOrEmpty() || !criteria.PlantName.IsNullOrEmpty())
            {
                // The join is added once per related table and only when at least one of that
                // table's filters is set, so unfiltered searches avoid the extra joins; the Where
                // clauses on the joined columns then drop headers with no matching plant row.
                query.LeftJoin<Enterprise>((x, y) => x.PlantId == y.Id);
                if (!criteria.PlantCode.IsNullOrEmpty())
                {
                    query.Where<Enterprise>((x, y) => y.Code.Contains(criteria.PlantCode));
                }
                if (!criteria.PlantName.IsNullOrEmpty())
                {
                    query.Where<Enterprise>((x, y) => y.Name.Contains(criteria.PlantName));
                }
            }
            if (!criteria.CustomerCode.IsNullOrEmpty() || !criteria.CustomerName.IsNullOrEmpty())
            {
                query.LeftJoin<Customer>((x, y) => x.CustomerId == y.Id);
                if (!criteria.CustomerCode.IsNullOrEmpty())
                {
                    query.Where<Customer>((x, y) => y.Code.Contains(criteria.CustomerCode));
                }
                if (!criteria.CustomerName.IsNullOrEmpty())
                {
                    query.Where<Customer>((x, y) => y.Name.Contains(criteria.CustomerName));
                }
            }
            if (!criteria.ProductCode.IsNullOrEmpty() || !criteria.ProductName.IsNullOrEmpty())
            {
                // The item join is given the alias "i", and the lambdas below refer to the same
                // table.
                query.LeftJoin<Item>("i", (x, i) => x.ProductId == i.Id);
                if (!criteria.ProductCode.IsNullOrEmpty())
                {
                    query.Where<Item>((x, i) => i.Code.Contains(criteria.ProductCode));
                }
                if (!criteria.ProductName.IsNullOrEmpty())
                {
                    query.Where<Item>((x, i) => i.Name.Contains(criteria.ProductName));
                }
            }
            // A null State means no state filter, so disabled headers are listed too, unlike the
            // two lookups above.
            if (criteria.State.HasValue)
            {
                query.Where(c => c.State == criteria.State);
            }
            // Paging comes from the criteria, and view properties are eager loaded with the page.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Returns every detail of one header regardless of the header's state; an unknown id
        /// yields an empty list.
        /// </summary>
        public virtual EntityList<CombinationReplaceDetail> QueryDetails(double rootId)
        {
            return DB.Query<CombinationReplaceDetail>()
                .Where(p => p.CombinationReplaceId == rootId)
                .ToList<CombinationReplaceDetail>();
        }

        /// <summary>
        /// Details are fetched per id batch, then grouped by CombinationReplaceId; header ids with
        /// no details get no key, so callers must use TryGetValue rather than the indexer.
        /// </summary>
        public virtual Dictionary<double, List<CombinationReplaceDetail>> GetComReplaceDicDetails(List<double> parentIds)
        {
            var list = DataProcessEx.SplitContains(parentIds, delegate (IEnumerable<double> tmpIds)
            {
                return DB.Query<CombinationReplaceDetail>()
                     .Where(p => tmpIds.Contains(p.CombinationReplaceId))
                    .ToList<CombinationReplaceDetail>().ToList();
            }).GroupBy(p => p.CombinationReplaceId)
                .ToDictionary(p => p.Key, p => p.ToList());
            return list;
        }
    }
}
