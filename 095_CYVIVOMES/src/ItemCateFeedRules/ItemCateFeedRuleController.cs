/*
 * Serves queries for feed rules and for the item-category tree used to choose a rule's large,
 * middle and small categories. ItemCateFeedRuleCriteria.Fetch calls GetItems, which ANDs one
 * filter for each criteria field that is set. The category-list methods walk the tree by TreePId:
 * roots for the large level and children of a given parent below it. The C variants fall back to a
 * fixed LevelId when no parent is given. Both rule lookups match on SmallCategoryId only: one
 * takes a batch of category ids, the other a single item through ItemController.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using CYVIVO;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.WorkOrders;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MES;
using CYVIVO.MES.WorkOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.ItemCateFeedRules
{
    public class ItemCateFeedRuleController: DomainController
    {
        /// <summary>queries for ItemCateFeedRule.</summary>
        public virtual EntityList<ItemCateFeedRule> GetItems(ItemCateFeedRuleCriteria criteria)
        {
            // Each Where call below narrows this same query, so every supplied filter must hold
            // together.
            var q = Query<ItemCateFeedRule>();
            // A category id of 0, or one that IsNullOrEmpty reports as empty, means no filter at
            // that level. For example, LargeCategoryId 0 with MiddleCategoryId 5 returns rules
            // under middle category 5 whatever their large category.
            if (!(criteria.LargeCategoryId.IsNullOrEmpty() || criteria.LargeCategoryId == 0))
            {
                q.Where(p => p.LargeCategoryId == criteria.LargeCategoryId);
            }
            if (!(criteria.MiddleCategoryId.IsNullOrEmpty() || criteria.MiddleCategoryId == 0))
            {
                q.Where(p => p.MiddleCategoryId == criteria.MiddleCategoryId);
            }
            if (!(criteria.SmallCategoryId.IsNullOrEmpty() || criteria.SmallCategoryId == 0))
            {
                q.Where(p => p.SmallCategoryId == criteria.SmallCategoryId);
            }
            // Enum filters apply only when the criteria value is set; null leaves that column
            // unrestricted.
            if (criteria.AutoPreparation.HasValue)
            {
                q.Where(p => p.AutoPreparation == criteria.AutoPreparation.Value);
            }
            if (criteria.MaterialDeduction.HasValue)
            {
                q.Where(p => p.MaterialDeduction == criteria.MaterialDeduction.Value);
            }
            if (criteria.AcqMethod.HasValue)
            {
                q.Where(p => p.AcqMethod == criteria.AcqMethod.Value);
            }
            // Applies the caller's OrderInfoList and then LargeCategoryId ordering, pages with
            // criteria.PagingInfo, and requests view properties so the category-name views come
            // back with each rule.
            EntityList<ItemCateFeedRule> _list = q.OrderBy(criteria.OrderInfoList).OrderBy(p => p.LargeCategoryId).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return _list;
        }

        /// <summary>queries for ItemCategory.</summary>
        public virtual EntityList<ItemCategory> GetLargeCategoryList( double LargeCategoryId, PagingInfo pagingInfo, string key)
        {
            // Large categories are the Type 1 categories with no parent, that is, TreePId null.
            EntityList<ItemCategory> _list = Query<ItemCategory>().Where(p=> (int)p.Type == 1 && p.TreePId==null).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return _list;
        }

        /// <summary>queries for ItemCategory.</summary>
        public virtual EntityList<ItemCategory> GetMiddleCategoryList(double LargeCategoryId, PagingInfo pagingInfo, string key)
        {
            // Returns the Type 1 children of the given large category; unlike
            // GetMiddleCategoryCList, it has no fallback when the id is 0.
            EntityList<ItemCategory> _list = Query<ItemCategory>().Where(p => (int)p.Type == 1 && p.TreePId == LargeCategoryId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return _list;
        }

        /// <summary>queries for ItemCategory.</summary>
        public virtual EntityList<ItemCategory> GetSmallCategoryList(double MiddleCategoryId, PagingInfo pagingInfo, string key)
        {
            // Returns the Type 1 children of the given middle category, with no fallback for 0.
            EntityList<ItemCategory> _list = Query<ItemCategory>().Where(p => (int)p.Type == 1 && p.TreePId == MiddleCategoryId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return _list;
        }

        /// <summary>queries for ItemCategory.</summary>
        public virtual EntityList<ItemCategory> GetLargeCategoryCList(double LargeCategoryId, PagingInfo pagingInfo, string key)
        {
            // Same root query as GetLargeCategoryList.
            EntityList<ItemCategory> _list = Query<ItemCategory>().Where(p => (int)p.Type == 1 && p.TreePId==null ).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return _list;
        }

        /// <summary>queries for ItemCategory.</summary>
        public virtual EntityList<ItemCategory> GetMiddleCategoryCList(double LargeCategoryId, PagingInfo pagingInfo, string key)
        {
            // When a parent id is given, list its Type 1 children; otherwise fall back to a
            // level-wide list.
            if (!LargeCategoryId.IsNullOrEmpty() && LargeCategoryId != 0)
            {
                EntityList<ItemCategory> _list = Query<ItemCategory>().Where(p => (int)p.Type == 1 && p.TreePId == LargeCategoryId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
                return _list;
            }
            else {
                // With no parent, returns all Type 1 categories whose LevelId equals 100001,
                // across every large category.
                EntityList<ItemCategory> _list = Query<ItemCategory>().Where(p => (int)p.Type == 1 && p.LevelId==100001).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
                return _list;
            }
        }

        /// <summary>queries for ItemCategory.</summary>
        public virtual EntityList<ItemCategory> GetSmallCategoryCList(double MiddleCategoryId, PagingInfo pagingInfo, string key)
        {
            // Same branching as GetMiddleCategoryCList, one level lower.
            if (!MiddleCategoryId.IsNullOrEmpty() && MiddleCategoryId != 0)
            {
                EntityList<ItemCategory> _list = Query<ItemCategory>().Where(p => (int)p.Type == 1 && p.TreePId == MiddleCategoryId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
                return _list;
            }
            else
            {
                // With no parent, returns all Type 1 categories whose LevelId equals 100002,
                // across every middle category.
                EntityList<ItemCategory> _list = Query<ItemCategory>().Where(p => (int)p.Type == 1 && p.LevelId == 100002).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
                return _list;
            }
        }

        public virtual EntityList<ItemCateFeedRule> GetItemCateFeedRules(List<double> itemCategoryIds)
        {
            // Rules are matched by SmallCategoryId only; the id list goes through SplitContains,
            // and the lambda queries each id list it receives with Contains.
            return itemCategoryIds.SplitContains(splitItemCateIds => Query<ItemCateFeedRule>().Where(p => splitItemCateIds.Contains(p.SmallCategoryId)).ToList());
        }

        /// <summary>
        /// 取物料在指定分类类型下所属小类的投料规则；物料没有该类型分类或小类没有规则时为 null
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="categoryType">分类类型</param>
        public virtual ItemCateFeedRule GetItemCateFeedRule(double itemId, CategoryType categoryType)
        {
            // Fetches the item's category relations of the requested CategoryType through
            // ItemController.
            var relations = Resolve<ItemController>().GetQualityCategoryRelations(new List<double> { itemId }, categoryType);
            // Drops relations without a category and removes duplicate ids; for example, relations
            // with ids 7, 7 and null give [7].
            var categoryIds = relations.Where(p => p.ItemCategoryId != null).Select(p => (double)p.ItemCategoryId).Distinct().ToList();
            // An item with no category of this type has no rule, so the method returns null
            // without querying rules.
            if (categoryIds.Count == 0) return null;
            // Returns the first rule whose small category is one of the item's categories; no
            // ordering is applied, so when several match, this code does not fix which one comes
            // back.
            return Query<ItemCateFeedRule>().Where(p => categoryIds.Contains(p.SmallCategoryId)).FirstOrDefault();
        }
    }
}
