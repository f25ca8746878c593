/*
 * Converts between the semicolon-joined "definitionId:value" extension-property text kept on BOM
 * headers and details and lists of ItemPropertyInfo, and compares two such lists.
 * ItemExtPropToList parses the text and ToItemExtProp formats it back. Both comparison overloads
 * first reduce each list to a definition-id lookup through ToValueLookup, so a repeated definition
 * counts once and a null value compares equal to an empty one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.Items.ProductBoms
{
    /// <summary>
    /// 物料扩展属性文本与属性列表的转换、比较
    /// </summary>
    public static class ItemPropertyExtension
    {
        /// <summary>
        /// 把“定义Id:值”以分号连接的扩展属性文本解析为属性列表；文本为空时返回空列表，无法解析的段跳过
        /// </summary>
        public static List<ItemPropertyInfo> ItemExtPropToList(this string itemExtProp, double itemId)
        {
            var result = new List<ItemPropertyInfo>();
            if (string.IsNullOrWhiteSpace(itemExtProp)) return result;
            // Both ASCII and full-width semicolons separate entries, and empty entries are
            // dropped, so "1:a;;2:b" yields two parts.
            foreach (var part in itemExtProp.Split(new[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var index = part.IndexOfAny(new[] { ':', '：' });
                // The split is at the first ASCII or full-width colon, so a value may itself
                // contain colons. An index of 0 (no id) or -1 (no colon) skips the part.
                if (index <= 0) continue;
                double definitionId;
                // The id is parsed with invariant culture and NumberStyles.Any, so " 12 : red"
                // gives definition 12 and value "red". A non-numeric id drops the part.
                if (!double.TryParse(part.Substring(0, index).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out definitionId)) continue;
                result.Add(new ItemPropertyInfo
                {
                    ItemId = itemId,
                    DefinitionId = definitionId,
                    Value = part.Substring(index + 1).Trim(),
                    DetailId = string.Empty,
                    PropertyGroup = string.Empty,
                });
            }
            return result;
        }

        /// <summary>
        /// 把属性列表连接为“定义Id:值”以分号连接的文本（按定义Id排序）
        /// </summary>
        public static string ToItemExtProp(this IEnumerable<ItemPropertyInfo> propertyInfos)
        {
            if (propertyInfos == null) return string.Empty;
            // Entries are sorted by definition id and formatted with invariant culture, so {5,"b"}
            // and {2,"a"} give "2:a;5:b". Duplicate definitions are kept, and a null Value gives
            // "id:".
            return string.Join(";", propertyInfos.OrderBy(p => p.DefinitionId).Select(p => p.DefinitionId.ToString(CultureInfo.InvariantCulture) + ":" + p.Value));
        }

        /// <summary>
        /// 两组属性是否相交：至少有一个共同的属性定义，且所有共同定义的取值都相同；两组都没有属性时视为相同
        /// </summary>
        public static bool IntersectPropertyGroup(this List<ItemPropertyInfo> source, List<ItemPropertyInfo> target)
        {
            // When either side is null or empty, the result is true only if both are empty; for
            // example, an empty list against a one-property list gives false.
            if (source == null || target == null || source.Count == 0 || target.Count == 0) return (source?.Count ?? 0) == 0 && (target?.Count ?? 0) == 0;
            var targetValues = ToValueLookup(target);
            var common = 0;
            foreach (var pair in ToValueLookup(source))
            {
                string value;
                if (!targetValues.TryGetValue(pair.Key, out value)) continue;
                // Values compare ordinally and case-sensitively. One shared definition with a
                // different value fails at once, so {1:a,2:b} against {2:B} is false, while
                // against {2:b,3:c} it is true with one common definition.
                if (!string.Equals(pair.Value, value, StringComparison.Ordinal)) return false;
                common++;
            }
            return common > 0;
        }

        /// <summary>
        /// 两组属性取值相同的属性定义个数是否不少于 matchCount（两组都为空且 matchCount 为 0 时为真）
        /// </summary>
        public static bool IntersectPropertyGroup(this List<ItemPropertyInfo> source, List<ItemPropertyInfo> target, int matchCount)
        {
            var sourceValues = ToValueLookup(source ?? new List<ItemPropertyInfo>());
            var targetValues = ToValueLookup(target ?? new List<ItemPropertyInfo>());
            // Counts the shared definitions whose values are equal, treating null lists as empty.
            // A matchCount of 0 or less is therefore always met, and {1:a,2:b} against {1:a,2:c}
            // gives 1.
            var same = sourceValues.Count(p => targetValues.TryGetValue(p.Key, out var value) && string.Equals(p.Value, value, StringComparison.Ordinal));
            return same >= matchCount;
        }

        private static Dictionary<double, string> ToValueLookup(IEnumerable<ItemPropertyInfo> list)
        {
            var result = new Dictionary<double, string>();
            foreach (var p in list)
            {
                // The first entry for a definition id wins, and a null value is stored as empty
                // text.
                if (!result.ContainsKey(p.DefinitionId)) result.Add(p.DefinitionId, p.Value ?? string.Empty);
            }
            return result;
        }
    }
}
