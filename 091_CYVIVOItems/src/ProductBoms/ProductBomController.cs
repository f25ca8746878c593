/*
 * Serves product BOM data by codes and id lists, and guards BOM saves. Each list query removes
 * duplicate ids and returns an empty list without querying when no ids are given. Otherwise it
 * filters with Contains and eager-loads view properties. GetBomDetailExtProps turns detail
 * property-value rows into the id-and-value text that ItemPropertyExtension parses, plus a
 * matching name-and-value text. ValidateSumit runs rule checks over a batch of entities and throws
 * ValidationException at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Items.ProductBoms
{
    /// <summary>
    /// 产品BOM控制器：BOM、明细、明细属性值与组合替代料的查询与提交前校验
    /// </summary>
    public class ProductBomController : DomainController
    {
        /// <summary>
        /// 按BOM编码查找BOM；Item2 为BOM的产品编码。找不到时 Item1 为 null
        /// </summary>
        public virtual Tuple<ProductBom, string> FindProductBomByCode(string code)
        {
            // A null or blank code returns (null, "") without querying.
            if (string.IsNullOrWhiteSpace(code)) return new Tuple<ProductBom, string>(null, string.Empty);
            // Trimmed into a local so that " B001 " matches a stored "B001" and the query captures
            // a plain string.
            var c = code.Trim();
            // View properties are loaded so that ProductCode is filled. When several rows share
            // the code, only the first one found is returned.
            var bom = Query<ProductBom>().Where(p => p.Code == c).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return new Tuple<ProductBom, string>(bom, bom?.ProductCode ?? string.Empty);
        }

        /// <summary>
        /// 一组产品的全部BOM
        /// </summary>
        public virtual EntityList<ProductBom> GetProductBomsByItemIds(IEnumerable<double> itemIds)
        {
            // Null input becomes an empty list and Distinct removes repeats, so {3,3,5} queries
            // for 3 and 5 only.
            var idList = itemIds?.Distinct().ToList() ?? new List<double>();
            if (idList.Count == 0) return new EntityList<ProductBom>();
            return Query<ProductBom>().Where(p => idList.Contains(p.ProductId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 一组BOM的明细
        /// </summary>
        public virtual EntityList<ProductBomDetail> GetProductBomDetails(IEnumerable<double> productBomIds, EagerLoadOptions eagerLoadOptions = null)
        {
            var idList = productBomIds?.Distinct().ToList() ?? new List<double>();
            if (idList.Count == 0) return new EntityList<ProductBomDetail>();
            // Rows come back ordered by Id. A caller-supplied EagerLoadOptions replaces the
            // default view-property loading.
            return Query<ProductBomDetail>().Where(p => idList.Contains(p.ProductBomId)).OrderBy(p => p.Id)
                .ToList(null, eagerLoadOptions ?? new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 一组BOM明细的属性值文本：(明细Id, (“定义Id:值”以分号连接, “属性名:值”以分号连接))
        /// </summary>
        public virtual List<Tuple<double, Tuple<string, string>>> GetBomDetailExtProps(IEnumerable<double> detailIds)
        {
            var idList = detailIds?.Distinct().ToList() ?? new List<double>();
            var result = new List<Tuple<double, Tuple<string, string>>>();
            if (idList.Count == 0) return result;
            var values = Query<ProductBomDetailPropertyValue>().Where(p => idList.Contains(p.DetailId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Only details with at least one value appear in the result. A detail with none is
            // absent rather than mapped to empty text.
            foreach (var group in values.GroupBy(p => p.DetailId))
            {
                // Ordering by definition id makes both texts line up entry by entry. For example,
                // values 3=red and 1=L give "1:L;3:red", with the names in the same order.
                var ordered = group.OrderBy(p => p.DefinitionId).ToList();
                var extProp = string.Join(";", ordered.Select(p => p.DefinitionId + ":" + p.Value));
                var extPropName = string.Join(";", ordered.Select(p => p.DefinitionName + ":" + p.Value));
                result.Add(new Tuple<double, Tuple<string, string>>(group.Key, new Tuple<string, string>(extProp, extPropName)));
            }
            return result;
        }

        /// <summary>
        /// 一组BOM的组合替代料
        /// </summary>
        public virtual EntityList<CombinationReplate> GetCombinationReplates(IEnumerable<double> productBomIds)
        {
            var idList = productBomIds?.Distinct().ToList() ?? new List<double>();
            if (idList.Count == 0) return new EntityList<CombinationReplate>();
            return Query<CombinationReplate>().Where(p => idList.Contains(p.ProductBomId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 一组组合替代料的属性值
        /// </summary>
        public virtual EntityList<CombinationReplatePropertyValue> GetCombinationReplatePropertyValues(IEnumerable<double> combinationReplateIds)
        {
            var idList = combinationReplateIds?.Distinct().ToList() ?? new List<double>();
            if (idList.Count == 0) return new EntityList<CombinationReplatePropertyValue>();
            return Query<CombinationReplatePropertyValue>().Where(p => idList.Contains(p.CombinationReplateId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 是否已有相同物料、主料、属性定义与取值的组合替代料
        /// </summary>
        public virtual bool ValidateCombinationReplateValue(CombinationReplatePropertyValue comReplateValue)
        {
            var comReplate = comReplateValue.CombinationReplate;
            // A value with no parent combination replacement reports no match.
            if (comReplate == null) return false;
            var definitionId = comReplateValue.DefinitionId;
            var value = comReplateValue.Value;
            var itemId = comReplate.ItemId;
            var mainMaterialId = comReplate.MainMaterialId;
            // The ids and value are copied to locals first so the query compares fixed values. The
            // join pairs each replacement with its property values, and the result is true if any
            // pair matches all four conditions.
            return Query<CombinationReplate>()
                .Join<CombinationReplatePropertyValue>((x, y) => y.CombinationReplateId == x.Id)
                .Where((x, y) => y.DefinitionId == definitionId && y.Value == value && x.MainMaterialId == mainMaterialId && x.ItemId == itemId)
                .Any();
        }

        /// <summary>
        /// 保存之前校验BOM：须有产品；明细须有物料、用量大于0且不能是产品本身；
        /// 同一产品只能有一个默认BOM；BOM编码不能重复
        /// </summary>
        public virtual void ValidateSumit(EntityList data)
        {
            // A null batch passes. Only ProductBom entries are examined, and other entity types in
            // the list are ignored.
            if (data == null) return;
            foreach (var bom in data.OfType<ProductBom>())
            {
                // BOMs marked deleted skip every rule.
                if (bom.PersistenceStatus == PersistenceStatus.Deleted) continue;
                if (bom.ProductId <= 0) throw new ValidationException("BOM的产品不能为空".L10N());
                // Details are checked in list order and the first bad one throws. Later errors
                // surface only after that one is corrected.
                foreach (var detail in bom.DetailList)
                {
                    if (detail.ItemId <= 0) throw new ValidationException("BOM明细的物料不能为空".L10N());
                    if (detail.ItemId == bom.ProductId) throw new ValidationException("BOM明细的物料不能是产品本身".L10N());
                    // The message names the item by ItemCode, or by its id text when the code is
                    // null.
                    if (detail.UnitQty <= 0) throw new ValidationException("BOM明细[{0}]的单位用量必须大于0".L10nFormat(detail.ItemCode ?? detail.ItemId.ToString()));
                }
                var bomId = bom.Id;
                var productId = bom.ProductId;
                // Only a BOM marked default is checked. The query excludes this BOM's own Id, so
                // re-saving an existing default does not fail.
                if (bom.IsDefault && Query<ProductBom>().Where(p => p.ProductId == productId && p.IsDefault && p.Id != bomId).Any())
                    throw new ValidationException("产品已有默认BOM".L10N());
                if (!string.IsNullOrWhiteSpace(bom.Code))
                {
                    var code = bom.Code;
                    // The code is compared exactly, without trimming, and the same own-Id
                    // exclusion lets an unchanged BOM save again.
                    if (Query<ProductBom>().Where(p => p.Code == code && p.Id != bomId).Any())
                        throw new ValidationException("BOM编码[{0}]已存在".L10nFormat(code));
                }
            }
        }
    }
}
