/*
 * Data access for ItemReplace headers and their details. Two bulk readers return enabled headers,
 * or their joined details, whose product or main item is in a given id list. QueryDatas builds a
 * paged search that joins factory, customer and item tables only when the criteria give a code or
 * name for them. GetItemReplace looks up a header by its four keys, and IsExistsItemReplace
 * reports whether another header with the same keys overlaps in extended item properties.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.APS.Common;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary>
    /// 物料替代数据访问层
    /// </summary>
    public class ItemReplaceDao : BaseDao<ItemReplace>
    {
        /// <summary>
        /// 获取物料替代清单
        /// </summary>
        public virtual List<ItemRelpaceInfo> GetItemReplaces(List<double> itemIds)
        {
            // A nullable copy of the ids is made because ProductId is nullable while ItemId is
            // not, so the same ids can test both columns. A header is returned when it is enabled
            // and either its product or its main item is among the ids.
            return itemIds.SplitContains((tmpIds) =>
            {
                List<double?> tmp1Ids = tmpIds.Select(q => (double?)q).ToList();
                return Query().Where(p => (int)p.State == (int)StateType.Enable &&
                         (tmp1Ids.Contains(p.ProductId) || tmpIds.Contains(p.ItemId)))
                    .Select(p => new
                    {
                        p.Id,
                        p.PlantId,
                        p.CustomerId,
                        p.ProductId,
                        p.ItemId,
                        p.ItemExtProp,
                        p.ItemExtPropName,
                        p.MaxItemCount,
                        p.IsMinItemCount,
                        p.ReplaceMode
                    }).ToList<ItemRelpaceInfo>().ToList();
            });
        }

        /// <summary>
        /// 获取物料替代清单详情
        /// </summary>
        public virtual List<ItemReplaceDetailInfo> GetItemReplaceDetails(List<double> itemIds)
        {
            return itemIds.SplitContains((tmpIds) =>
            {
                List<double?> tmp1Ids = tmpIds.Select(q => (double?)q).ToList();

                // Details are joined to their header, and the filter applies only to the header's
                // state, ProductId and ItemId. Details under disabled headers are therefore left
                // out, and a detail is selected by its header's ids, never by its own ItemId.
                return DB.Query<ItemReplaceDetail>()
                    .Join<ItemReplace>((a, b) => a.ItemReplaceId == b.Id)
                    .Where<ItemReplace>((a, b) => (int)b.State == (int)StateType.Enable &&
                         (tmp1Ids.Contains(b.ProductId) || tmpIds.Contains(b.ItemId)))
                    .Select(p => new
                    {
                        p.ItemReplaceId,
                        p.ItemId,
                        p.ItemExtProp,
                        p.ItemExtPropName,
                        p.Prority,
                        p.ReplaceRate,
                    })
                    .ToList<ItemReplaceDetailInfo>()
                    .ToList();
            });
        }


        /// <summary>
        /// 按条件获取物料替代清单
        /// </summary>
        public virtual EntityList QueryDatas(ItemReplaceCriteria criteria)
        {
            // Each region below adds its join only when its code or name criterion is set. When
            // both code and name are set, both substring conditions are added.
            var query = Query();

            #region 工厂
            if (!string.IsNullOrEmpty(criteria.FactoryCode) || !string.IsNullOrEmpty(criteria.FactoryName))
            {
                query.LeftJoin<CYVIVO.Resources.Enterprises.Enterprise>((x, y) => x.PlantId == y.Id);
                //编码查询
                if (!string.IsNullOrEmpty(criteria.FactoryCode))
                {
                    query.Where<CYVIVO.Resources.Enterprises.Enterprise>((x, y) => y.Code.Contains(criteria.FactoryCode));
                }
                //名称查询
                if (!string.IsNullOrEmpty(criteria.FactoryName))
                {
                    query.Where<CYVIVO.Resources.Enterprises.Enterprise>((x, y) => y.Name.Contains(criteria.FactoryName));
                }
            }
            #endregion

            #region 客户
            if (!string.IsNullOrEmpty(criteria.CustomerCode) || !string.IsNullOrEmpty(criteria.CustomerName))
            {
                query.LeftJoin<Customer>((x, y) => x.CustomerId == y.Id);
                //编码查询
                if (!string.IsNullOrEmpty(criteria.CustomerCode))
                {
                    query.Where<Customer>((x, y) => y.Code.Contains(criteria.CustomerCode));
                }
                //名称查询
                if (!string.IsNullOrEmpty(criteria.CustomerName))
                {
                    query.Where<Customer>((x, y) => y.Name.Contains(criteria.CustomerName));
                }
            }
            #endregion

            #region 产品
            if (!string.IsNullOrEmpty(criteria.ProductCode) || !string.IsNullOrEmpty(criteria.ProductName))
            {
                // The aliases "prd" and "i" keep the product join and the main item join to Item
                // apart, so both filters can be used in one query.
                query.LeftJoin<Item>("prd", (x, prd) => x.ProductId == prd.Id);
                //编码查询
                if (!string.IsNullOrEmpty(criteria.ProductCode))
                {
                    query.Where<Item>((x, prd) => prd.Code.Contains(criteria.ProductCode));
                }
                //名称查询
                if (!string.IsNullOrEmpty(criteria.ProductName))
                {
                    query.Where<Item>((x, prd) => prd.Name.Contains(criteria.ProductName));
                }
            }
            #endregion

            #region 物料
            if (!string.IsNullOrEmpty(criteria.ItemCode) || !string.IsNullOrEmpty(criteria.ItemName))
            {
                query.LeftJoin<Item>("i", (x, i) => x.ItemId == i.Id);
                //编码查询
                if (!string.IsNullOrEmpty(criteria.ItemCode))
                {
                    query.Where<Item>((x, i) => i.Code.Contains(criteria.ItemCode));
                }
                //名称查询
                if (!string.IsNullOrEmpty(criteria.ItemName))
                {
                    query.Where<Item>((x, i) => i.Name.Contains(criteria.ItemName));
                }
            }
            #endregion

            // Paged by criteria.PagingInfo, with view properties loaded eagerly.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取物料替代清单信息
        /// </summary>
        public virtual ItemReplace GetItemReplace(double? plantId, double? customerId, double? productId, double? itemId)
        {
            // All four keys are compared, and if several headers match, only the first is
            // returned.
            var query = Query().Where(x => x.PlantId == plantId && x.CustomerId == customerId && x.ProductId == productId && x.ItemId == itemId);
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 判断是否替代信息重复
        /// </summary>
        public virtual bool IsExistsItemReplace(double id, double? plantId, double? customerId, double? productId, double itemId, string itemExtProp)
        {
            // Excludes the header with the given id so that a record being edited is not counted
            // as its own duplicate.
            var ar = Query().Where(x => x.Id != id && x.PlantId == plantId && x.CustomerId == customerId && x.ProductId == productId && x.ItemId == itemId).ToList();
            // With extended properties, both the new values and each existing header's values are
            // turned into property groups through a pool loaded for itemId. Any intersection
            // counts as a duplicate.
            if (itemExtProp.IsNotEmpty())
            {
                var pool = new ItemPropertyValuePool();
                pool.Load(new List<double> { itemId });
                var list = pool.SetPropertyGroup(ItemPropertyExtension.ItemExtPropToList(itemExtProp, itemId));
                foreach (var db in ar)
                {
                    if (pool.SetPropertyGroup(ItemPropertyExtension.ItemExtPropToList(db.ItemExtProp, db.ItemId)).IntersectPropertyGroup(list))
                    {
                        return true;
                    }
                }
            }
            else
            {
                foreach (var db in ar)
                {
                    // Without extended properties, only an existing list with an empty or null
                    // property string counts as a duplicate.
                    if (string.IsNullOrEmpty(db.ItemExtProp)) return true;
                }
            }

            // Reached when no header with the same keys conflicts.
            return false;
        }
    }
}
