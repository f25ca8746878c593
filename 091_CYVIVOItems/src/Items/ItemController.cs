/*
 * Answers read-only lookups over items, units, item categories, category levels, category
 * relations, extended property values and product BOMs, with most methods building a query through
 * the inherited Query<T>() and returning entities or small projections. Text inputs are trimmed,
 * and blank ones return null or an empty list before any query runs. Id and code collections are
 * de-duplicated first, with NormalizeCodes doing this for code lists. Many public methods only
 * forward to another one, so GetItemList, GetItemFromCode, GetQualityCategory and
 * GetItemCategoryRelationByCategoryTypes carry most of the filtering. Tree walks over categories
 * and levels expand one generation per query until no new Ids turn up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items.Items;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料控制器：物料、单位、分类、分类关系、扩展属性与产品BOM的查询
    /// </summary>
    public class ItemController : DomainController
    {
        #region 物料

        /// <summary>
        /// 物料的批次规则：序列号管理为序列号追溯，批次管理为批次追溯，否则不追溯
        /// </summary>
        public virtual ItemBatchRule GetBatchRule(double itemId)
        {
            // Only the first stock record for the item is read. If there is none, the rule stays
            // None.
            var stockData = Query<CYVIVO.WMS.Common.ItemStockData>().Where(p => p.ItemId == itemId).FirstOrDefault();
            var type = RetrospectType.None;
            // Serial tracking wins over batch tracking, so a record with both flags set yields
            // Serial. Null flags count as false through GetValueOrDefault.
            if (stockData != null && stockData.IsSerialNumber.GetValueOrDefault()) type = RetrospectType.Serial;
            else if (stockData != null && stockData.IsBatch.GetValueOrDefault()) type = RetrospectType.Batch;
            // The returned rule echoes the requested Id even when no stock data exists, so callers
            // always get a non-null rule.
            return new ItemBatchRule { ItemId = itemId, RetrospectType = type };
        }

        /// <summary>
        /// 按 Id 获取物料
        /// </summary>
        public virtual Item GetItem(double id)
        {
            // Loads view properties as well, and yields null when no item has this Id.
            return Query<Item>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按编码获取物料
        /// </summary>
        public virtual Item GetItem(string code)
        {
            // Same as GetItemFromCode, so a blank code gives null rather than a query.
            return this.GetItemFromCode(code);
        }

        /// <summary>
        /// 按编码获取物料（编码为空时返回 null）
        /// </summary>
        public virtual Item GetItemFromCode(string code)
        {
            // Null, empty or whitespace-only codes return null without touching the database.
            if (string.IsNullOrWhiteSpace(code)) return null;
            // Trimming makes " A01 " match the stored code "A01". The comparison after it is
            // exact, not a substring match.
            code = code.Trim();
            return Query<Item>().Where(p => p.Code == code).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按编码获取物料；库存组织由当前上下文决定，参数只为兼容调用方
        /// </summary>
        public virtual Item GetItemFromCode(string code, int? invOrg)
        {
            // invOrg is not read, so the result equals the one-argument overload.
            return this.GetItemFromCode(code);
        }

        /// <summary>
        /// 导入时按编码获取物料
        /// </summary>
        public virtual Item GetItemByImport(string code)
        {
            return this.GetItemFromCode(code);
        }

        /// <summary>
        /// 按名称获取物料
        /// </summary>
        public virtual Item GetItemFromName(string name)
        {
            // Same blank-input and trim rules as GetItemFromCode. If several items share the name,
            // only the first one the query returns is used.
            if (string.IsNullOrWhiteSpace(name)) return null;
            name = name.Trim();
            return Query<Item>().Where(p => p.Name == name).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按 Id 集合获取物料
        /// </summary>
        public virtual EntityList<Item> GetItemList(IEnumerable<double> ids, EagerLoadOptions eagerLoadOptions = null)
        {
            // Duplicates are removed before building the Contains filter, and a null collection is
            // treated as empty. For example, {5, 5, 7} queries Ids 5 and 7.
            var idList = ids?.Distinct().ToList() ?? new List<double>();
            // An empty Id list returns an empty list instead of issuing a query with an empty
            // Contains.
            if (idList.Count == 0) return new EntityList<Item>();
            // Callers that pass their own options skip the view-property loading done by default,
            // as the dictionary builders below do with a bare EagerLoadOptions.
            return Query<Item>().Where(p => idList.Contains(p.Id)).ToList(null, eagerLoadOptions ?? new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按 Id 集合获取物料
        /// </summary>
        public virtual EntityList<Item> GetByIds(IEnumerable<double> ids)
        {
            return this.GetItemList(ids);
        }

        /// <summary>
        /// 按 Id 集合分页获取物料（按编码排序）
        /// </summary>
        public virtual EntityList<Item> GetItemDataList(IEnumerable<double> ids, PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions = null)
        {
            var idList = ids?.Distinct().ToList() ?? new List<double>();
            if (idList.Count == 0) return new EntityList<Item>();
            // Ordering by code before paging keeps page boundaries stable between calls.
            // pagingInfo is applied by ToList.
            return Query<Item>().Where(p => idList.Contains(p.Id)).OrderBy(p => p.Code)
                .ToList(pagingInfo, eagerLoadOptions ?? new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按编码集合获取物料
        /// </summary>
        public virtual EntityList<Item> GetItems(IEnumerable<string> codes, EagerLoadOptions eagerLoadOptions = null)
        {
            // Codes are trimmed, blanks dropped and duplicates removed, as NormalizeCodes
            // describes.
            var codeList = NormalizeCodes(codes);
            if (codeList.Count == 0) return new EntityList<Item>();
            return Query<Item>().Where(p => codeList.Contains(p.Code)).ToList(null, eagerLoadOptions ?? new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按编码集合获取物料（只取基本信息，不加载视图属性）
        /// </summary>
        public virtual EntityList<Item> GetItemsIdByCode(IEnumerable<string> codes)
        {
            var codeList = NormalizeCodes(codes);
            if (codeList.Count == 0) return new EntityList<Item>();
            // Plain ToList without eager options, so only the item's own columns are loaded.
            return Query<Item>().Where(p => codeList.Contains(p.Code)).ToList();
        }

        /// <summary>
        /// 按编码或名称集合获取物料
        /// </summary>
        public virtual EntityList<Item> GetItemsByCodeOrName(IEnumerable<string> codesOrNames)
        {
            var list = NormalizeCodes(codesOrNames);
            if (list.Count == 0) return new EntityList<Item>();
            // One normalized list is matched against both code and name, so an entry can hit an
            // item through either field.
            return Query<Item>().Where(p => list.Contains(p.Code) || list.Contains(p.Name)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按条件分页查询物料（编码、名称、规格模糊匹配）
        /// </summary>
        public virtual EntityList<Item> GetItems(ItemCriteria criteria)
        {
            // Text criteria are trimmed and matched as substrings. Blank text, a null Type and a
            // null State add no condition.
            var query = Query<Item>();
            if (!string.IsNullOrWhiteSpace(criteria.Code)) query.Where(p => p.Code.Contains(criteria.Code.Trim()));
            if (!string.IsNullOrWhiteSpace(criteria.Name)) query.Where(p => p.Name.Contains(criteria.Name.Trim()));
            if (!string.IsNullOrWhiteSpace(criteria.SpecificationModel)) query.Where(p => p.SpecificationModel.Contains(criteria.SpecificationModel.Trim()));
            if (criteria.Type != null) query.Where(p => p.Type == criteria.Type.Value);
            if (criteria.State != null) query.Where(p => p.State == criteria.State.Value);
            // Orders given in the criteria replace the default code ordering. With none, items
            // sort by code before paging.
            if (criteria.OrderInfoList.Count > 0) query.OrderBy(criteria.OrderInfoList);
            else query.OrderBy(p => p.Code);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按物料类型（整数值）、状态与关键字（编码或名称）分页查询物料
        /// </summary>
        public virtual EntityList<Item> GetItemsFormType(List<int> typeList, State state, string keyword, PagingInfo pagingInfo)
        {
            // Each integer is cast straight to ItemType without a range check, and duplicates are
            // dropped. A null or empty list leaves the type unrestricted.
            var types = (typeList ?? new List<int>()).Select(p => (ItemType)p).Distinct().ToList();
            // The state condition always applies, unlike the type and keyword conditions.
            var query = Query<Item>().Where(p => p.State == state);
            if (types.Count > 0) query.Where(p => types.Contains(p.Type));
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                var key = keyword.Trim();
                // The keyword matches a substring of either code or name.
                query.Where(p => p.Code.Contains(key) || p.Name.Contains(key));
            }
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取可用的物料；类型、编码与消耗方式为空时不作限制
        /// </summary>
        public virtual EntityList<Item> GetAllEnableItems(ItemType? type, string code, ConsumeMode? consumeMode)
        {
            // Only enabled items are returned, unpaged. A null type, blank code or null consume
            // mode leaves that field unrestricted.
            var query = Query<Item>().Where(p => p.State == State.Enable);
            if (type != null) query.Where(p => p.Type == type.Value);
            if (!string.IsNullOrWhiteSpace(code))
            {
                var c = code.Trim();
                // Code is an exact match after trimming here, unlike the substring match in
                // GetItems(ItemCriteria).
                query.Where(p => p.Code == c);
            }
            if (consumeMode != null) query.Where(p => p.ConsumeMode == consumeMode.Value);
            return query.OrderBy(p => p.Code).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取归入给定分类（分类编码）的物料
        /// </summary>
        public virtual EntityList<Item> GetItemByCategorys(IEnumerable<string> categoryCodes)
        {
            // Works in three steps: category codes become category Ids, those Ids select relation
            // rows, and the distinct item Ids of those rows are loaded through GetItemList. An
            // empty result at any step returns an empty list.
            var codeList = NormalizeCodes(categoryCodes);
            if (codeList.Count == 0) return new EntityList<Item>();
            var categoryIds = Query<ItemCategory>().Where(p => codeList.Contains(p.Code)).ToList().Select(p => p.Id).ToList();
            if (categoryIds.Count == 0) return new EntityList<Item>();
            // Relations with no category are skipped. Only the listed categories count; their
            // sub-categories are not included.
            var itemIds = Query<ItemCategoryRelation>().Where(p => p.ItemCategoryId != null && categoryIds.Contains(p.ItemCategoryId.Value))
                .ToList().Select(p => p.ItemId).Distinct().ToList();
            return this.GetItemList(itemIds);
        }

        /// <summary>
        /// 物料 Id 到编码的字典
        /// </summary>
        public virtual Dictionary<double, string> GetItemIdCodeDic(IEnumerable<double> ids)
        {
            // A bare EagerLoadOptions skips view properties, since only Id and Code are read.
            return this.GetItemList(ids, new EagerLoadOptions()).ToDictionary(p => p.Id, p => p.Code);
        }

        /// <summary>
        /// 物料 Id 到（编码，名称）的字典
        /// </summary>
        public virtual Dictionary<double, Tuple<string, string>> GetItemCodeAndNameById(IEnumerable<double> ids)
        {
            return this.GetItemList(ids, new EagerLoadOptions()).ToDictionary(p => p.Id, p => Tuple.Create(p.Code, p.Name));
        }

        /// <summary>
        /// 物料 Id 到基础数据（编码、名称、规格、单位）的字典
        /// </summary>
        public virtual Dictionary<double, ItemBaseData> GetItemBaseDataDic(IEnumerable<double> ids)
        {
            // Uses GetItemList's default options, which load view properties, unlike the two
            // dictionaries above.
            return this.GetItemList(ids).ToDictionary(p => p.Id, p => new ItemBaseData
            {
                Id = p.Id,
                Code = p.Code,
                Name = p.Name,
                SpecificationModel = p.SpecificationModel,
                UnitId = p.UnitId,
                UnitCode = p.UnitCode,
                UnitName = p.UnitName,
            });
        }

        /// <summary>
        /// 一组物料的简要信息（Id、编码、名称、机型）
        /// </summary>
        public virtual List<SimpleItemInfo> GetSimpleItemNameList(IEnumerable<double> ids)
        {
            // The order follows GetItemList's query, which sets no ordering.
            return this.GetItemList(ids, new EagerLoadOptions()).Select(p => new SimpleItemInfo
            {
                ItemId = p.Id,
                ItemCode = p.Code,
                ItemName = p.Name,
                ModelId = p.ModelId,
            }).ToList();
        }

        /// <summary>
        /// 所有物料的生产与采购提前期
        /// </summary>
        public virtual List<ItemProductLeadDay> GetItemProductLeadDay()
        {
            // Reads every item without paging, filtering or eager options, then projects the rows
            // in memory.
            return Query<Item>().ToList().Select(p => new ItemProductLeadDay
            {
                ItemId = p.Id,
                Code = p.Code,
                Name = p.Name,
                Type = p.Type,
                ItemSourceType = p.ItemSourceType,
                ProductModelId = p.ModelId,
                ProductLeadDay = p.ProductLeadDay,
                PurchaseLeadTime = p.PurchaseLeadTime,
            }).ToList();
        }

        #endregion

        #region 单位

        /// <summary>
        /// 按编码集合获取单位
        /// </summary>
        public virtual EntityList<Unit> GetUnitList(IEnumerable<string> codes)
        {
            // Same normalization and empty-list shortcut as the item code lookups. Units are
            // loaded without eager options.
            var codeList = NormalizeCodes(codes);
            if (codeList.Count == 0) return new EntityList<Unit>();
            return Query<Unit>().Where(p => codeList.Contains(p.Code)).ToList();
        }

        #endregion

        #region 分类

        /// <summary>
        /// 按编码获取物料分类
        /// </summary>
        public virtual ItemCategory GetItemCategoryByCode(string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return null;
            code = code.Trim();
            // Returns the first category with this trimmed code, whatever its type.
            return Query<ItemCategory>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 获取给定类型下的末级分类（没有下级分类的分类），可按关键字（编码或名称）与上级分类过滤
        /// </summary>
        public virtual EntityList<ItemCategory> GetItemSmallCategory(CategoryType type, PagingInfo pagingInfo = null, string keyword = null, double? parentId = null)
        {
            // A category counts as a leaf when no ItemCategory row names it as TreePId. The parent
            // Id set is collected across all types before filtering by type.
            var parentIds = this.GetParentCategoryIds();
            var query = Query<ItemCategory>().Where(p => p.Type == type);
            if (parentIds.Count > 0) query.Where(p => !parentIds.Contains(p.Id));
            // parentId keeps only direct children of that category, not deeper descendants.
            if (parentId != null) query.Where(p => p.TreePId == parentId);
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                var key = keyword.Trim();
                query.Where(p => p.Code.Contains(key) || p.Name.Contains(key));
            }
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取适用于给定物料类型（整数值）的末级质量分类，可按关键字（编码或名称）过滤
        /// </summary>
        public virtual EntityList<QualityCategory> GetQualitySmallCategories(List<int> typeList, PagingInfo pagingInfo, string keyword)
        {
            // The leaf test reuses the parent Ids gathered from ItemCategory rows and applies them
            // to QualityCategory Ids.
            var parentIds = this.GetParentCategoryIds();
            // Type integers are cast and de-duplicated as in GetItemsFormType. An empty list
            // leaves the item type unrestricted.
            var types = (typeList ?? new List<int>()).Select(p => (ItemType)p).Distinct().ToList();
            var query = Query<QualityCategory>().Where(p => p.Type == CategoryType.Quality);
            if (parentIds.Count > 0) query.Where(p => !parentIds.Contains(p.Id));
            if (types.Count > 0) query.Where(p => types.Contains(p.ItemType));
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                var key = keyword.Trim();
                query.Where(p => p.Code.Contains(key) || p.Name.Contains(key));
            }
            return query.OrderBy(p => p.Code).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 给定分类层级及其所有下级层级的 Id
        /// </summary>
        public virtual List<double> GetCateLevelNodesByPtreeId(double levelId)
        {
            // Walks the level tree breadth-first: each loop fetches the levels whose parent is in
            // the current generation and keeps only Ids not yet collected. Example: levels 2 and 3
            // sit under 1, and 4 sits under 3. Starting at 1, the generations are {1}, {2,3}, {4},
            // and then {} ends the loop, giving [1,2,3,4].
            var result = new List<double> { levelId };
            var current = new List<double> { levelId };
            while (current.Count > 0)
            {
                var parents = current;
                // The check against result stops the loop on cyclic parent links, because a
                // revisited Id adds nothing to the next generation.
                current = Query<ItemCategoryLevel>().Where(p => p.TreePId != null && parents.Contains(p.TreePId.Value))
                    .ToList().Select(p => p.Id).Where(id => !result.Contains(id)).ToList();
                result.AddRange(current);
            }
            // The start Id is always included, even if no such level exists.
            return result;
        }

        /// <summary>
        /// 分类层级是否还有下级层级
        /// </summary>
        public virtual bool HasChildLevel(double? levelId)
        {
            // A null level has no children, and no query is issued.
            if (levelId == null) return false;
            return Query<ItemCategoryLevel>().Where(p => p.TreePId == levelId).Any();
        }

        #endregion

        #region 分类关系

        /// <summary>
        /// 获取物料在指定分类类型下的分类关系
        /// </summary>
        public virtual ItemCategoryRelation GetItemCategoryByItemId(double itemId, CategoryType type)
        {
            // If the item has several relations of this type, only the first one the query returns
            // is used.
            return Query<ItemCategoryRelation>().Where(p => p.ItemId == itemId && p.Type == type)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取物料在指定分类类型下的分类关系
        /// </summary>
        public virtual ItemCategoryRelation GetItemCategoryRelationData(double itemId, CategoryType type)
        {
            return this.GetItemCategoryByItemId(itemId, type);
        }

        /// <summary>
        /// 获取物料的质量分类关系（默认质量分类）；关系未指定分类时视为没有
        /// </summary>
        public virtual ItemCategoryRelation GetQualityCategory(double itemId, CategoryType type = CategoryType.Quality)
        {
            // Relations with a null category are excluded, so an item whose quality relation is
            // empty yields null.
            return Query<ItemCategoryRelation>().Where(p => p.ItemId == itemId && p.Type == type && p.ItemCategoryId != null)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取物料的质量分类关系
        /// </summary>
        public virtual ItemCategoryRelation GetQualityCategoryRelation(double itemId)
        {
            return this.GetQualityCategory(itemId, CategoryType.Quality);
        }

        /// <summary>
        /// 获取物料的质量分类关系
        /// </summary>
        public virtual ItemCategoryRelation GetItemQualityCategoryRelation(double itemId)
        {
            return this.GetQualityCategory(itemId, CategoryType.Quality);
        }

        /// <summary>
        /// 获取一组物料在指定分类类型下的分类关系
        /// </summary>
        public virtual EntityList<ItemCategoryRelation> GetQualityCategoryRelations(IEnumerable<double> itemIds, CategoryType type)
        {
            return this.GetItemCategoryRelationByCategoryTypes(itemIds, type);
        }

        /// <summary>
        /// 获取一组物料在给定分类类型下的分类关系
        /// </summary>
        public virtual EntityList<ItemCategoryRelation> GetItemCategoryRelationByCategoryTypes(IEnumerable<double> itemIds, params CategoryType[] types)
        {
            var idList = itemIds?.Distinct().ToList() ?? new List<double>();
            if (idList.Count == 0) return new EntityList<ItemCategoryRelation>();
            // No types, or a null array, means all types. GetItemCategoryRelations relies on this
            // by passing none.
            var typeList = (types ?? new CategoryType[0]).Distinct().ToList();
            var query = Query<ItemCategoryRelation>().Where(p => idList.Contains(p.ItemId));
            if (typeList.Count > 0) query.Where(p => typeList.Contains(p.Type));
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取一组物料的全部分类关系
        /// </summary>
        public virtual EntityList<ItemCategoryRelation> GetItemCategoryRelations(IEnumerable<double> itemIds)
        {
            return this.GetItemCategoryRelationByCategoryTypes(itemIds);
        }

        /// <summary>
        /// 一组物料中归入给定分类（含其下级分类）的物料个数
        /// </summary>
        public virtual int ValidateItemCateCount(IEnumerable<double> itemIds, double categoryId)
        {
            var idList = itemIds?.Distinct().ToList() ?? new List<double>();
            if (idList.Count == 0) return 0;
            // Expands the category to itself plus all descendants, so an item in a sub-category
            // also counts.
            var categoryIds = this.GetCategoryAndChildIds(categoryId);
            // Counts distinct item Ids, so an item linked to two matching categories counts once.
            // Items not in the list are never counted.
            return Query<ItemCategoryRelation>()
                .Where(p => idList.Contains(p.ItemId) && p.ItemCategoryId != null && categoryIds.Contains(p.ItemCategoryId.Value))
                .ToList().Select(p => p.ItemId).Distinct().Count();
        }

        #endregion

        #region 扩展属性

        /// <summary>
        /// 物料的扩展属性值
        /// </summary>
        public virtual List<ItemPropertyInfo> GetItemPropertys(double itemId)
        {
            // Delegates to the batch lookup with a single Id.
            return this.GetPropertyValueListByItemId(new List<double> { itemId });
        }

        /// <summary>
        /// 一组物料的扩展属性值
        /// </summary>
        /// <summary>
        /// 物料的扩展属性值，按关键字（属性值包含，为空不过滤）过滤并分页
        /// </summary>
        public virtual List<ItemPropertyInfo> GetItemPropertys(double itemId, string keyword, PagingInfo pagingInfo)
        {
            var query = Query<ItemPropertyValue>().Where(p => p.ItemId == itemId);
            // The keyword is not trimmed, and only a null or empty keyword skips the filter. A
            // space-only keyword therefore still filters on values that contain a space.
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Value.Contains(keyword));
            // DetailId is always empty. Code and group come from the loaded definition and are
            // null when Definition is null.
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty())
                .Select(p => new ItemPropertyInfo
                {
                    ItemId = p.ItemId,
                    RelationId = p.Id,
                    DetailId = string.Empty,
                    DefinitionId = p.DefinitionId,
                    DefinitionCode = p.Definition?.Code,
                    DefinitionName = p.DefinitionName,
                    Value = p.Value,
                    PropertyGroup = p.Definition?.PropertyGroup,
                }).ToList();
        }

        /// <summary>
        /// Batch form of the single-item property lookup. Ids are de-duplicated, empty input
        /// returns an empty list without querying, and rows are projected the same way.
        /// </summary>
        public virtual List<ItemPropertyInfo> GetPropertyValueListByItemId(IEnumerable<double> itemIds)
        {
            var idList = itemIds?.Distinct().ToList() ?? new List<double>();
            if (idList.Count == 0) return new List<ItemPropertyInfo>();
            return Query<ItemPropertyValue>().Where(p => idList.Contains(p.ItemId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty())
                .Select(p => new ItemPropertyInfo
                {
                    ItemId = p.ItemId,
                    RelationId = p.Id,
                    DetailId = string.Empty,
                    DefinitionId = p.DefinitionId,
                    DefinitionCode = p.Definition?.Code,
                    DefinitionName = p.DefinitionName,
                    Value = p.Value,
                    PropertyGroup = p.Definition?.PropertyGroup,
                }).ToList();
        }

        /// <summary>
        /// 解析“属性名:值”以分号连接的扩展属性文本为 属性名 → 值 的字典
        /// </summary>
        public virtual Dictionary<string, string> GetDefinitions(string itemExtProp)
        {
            var result = new Dictionary<string, string>();
            if (string.IsNullOrWhiteSpace(itemExtProp)) return result;
            // Both ASCII and full-width semicolons separate entries, and empty entries are
            // dropped.
            foreach (var part in itemExtProp.Split(new[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The first ASCII or full-width colon splits the name from the value, so later
                // colons stay in the value: "U:1:2" gives U → "1:2".
                var index = part.IndexOfAny(new[] { ':', '：' });
                // An index of -1 (no colon) or 0 (empty name) skips the entry.
                if (index <= 0) continue;
                var name = part.Substring(0, index).Trim();
                var value = part.Substring(index + 1).Trim();
                // Later entries overwrite earlier ones with the same name. For "A:1;B;:2;A:3",
                // "A:1" stores A=1, "B" and ":2" are skipped, and "A:3" overwrites, giving {A:
                // "3"}. A name of only spaces is dropped, but an empty value is kept.
                if (name.Length > 0) result[name] = value;
            }
            return result;
        }

        /// <summary>
        /// 按显示名称（或取值）找物料扩展属性值
        /// </summary>
        public virtual ItemPropertyValue GetDicPropStringPropId(string propString)
        {
            if (string.IsNullOrWhiteSpace(propString)) return null;
            var key = propString.Trim();
            // The display name is tried first. Only if nothing matches is the same key searched as
            // a value, which costs a second query.
            return Query<ItemPropertyValue>().Where(p => p.Name == key).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty())
                ?? Query<ItemPropertyValue>().Where(p => p.Value == key).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion

        #region 产品BOM

        /// <summary>
        /// 产品的默认BOM（没有默认时取最近建立的一个）
        /// </summary>
        public virtual ProductBom FindProductBom(double productId)
        {
            // A default BOM wins. Otherwise the product's BOM with the highest Id is returned, and
            // null when the product has none.
            return Query<ProductBom>().Where(p => p.ProductId == productId && p.IsDefault).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty())
                ?? Query<ProductBom>().Where(p => p.ProductId == productId).OrderByDescending(p => p.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 以给定物料为子件的BOM（取第一个）
        /// </summary>
        public virtual ProductBom GetProductBomByItemId(double itemId)
        {
            // Ordering by detail Id makes the choice deterministic when the item is a component of
            // several BOMs.
            var detail = Query<ProductBomDetail>().Where(p => p.ItemId == itemId).OrderBy(p => p.Id).FirstOrDefault();
            if (detail == null) return null;
            // Returns null if the detail points to a BOM that cannot be found.
            return Query<ProductBom>().Where(p => p.Id == detail.ProductBomId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion

        #region 工具

        private static List<string> NormalizeCodes(IEnumerable<string> codes)
        {
            // Example: [" A ", "A", "", null, "B"] becomes ["A", "B"]. Distinct is case-sensitive,
            // so "a" and "A" both remain. A null input gives an empty list.
            return codes?.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()).Distinct().ToList() ?? new List<string>();
        }

        /// <summary>
        /// 所有有下级的分类 Id
        /// </summary>
        private List<double> GetParentCategoryIds()
        {
            // Loads all categories that have a parent, across all types, and keeps their distinct
            // parent Ids.
            return Query<ItemCategory>().Where(p => p.TreePId != null).ToList()
                .Select(p => p.TreePId.Value).Distinct().ToList();
        }

        /// <summary>
        /// 分类及其所有下级分类的 Id
        /// </summary>
        private List<double> GetCategoryAndChildIds(double categoryId)
        {
            // Same breadth-first walk as GetCateLevelNodesByPtreeId, but over ItemCategory. The
            // result always starts with categoryId, and the check against result ends the loop on
            // cycles.
            var result = new List<double> { categoryId };
            var current = new List<double> { categoryId };
            while (current.Count > 0)
            {
                var parents = current;
                current = Query<ItemCategory>().Where(p => p.TreePId != null && parents.Contains(p.TreePId.Value))
                    .ToList().Select(p => p.Id).Where(id => !result.Contains(id)).ToList();
                result.AddRange(current);
            }
            return result;
        }

        #endregion
    }
}
