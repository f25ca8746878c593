/*
 * Caches extended-property values per item and the definitions they use, so repeated lookups avoid
 * extra queries. Load fills the per-item map and then fetches only the definitions not yet cached.
 * SetPropertyGroup fetches any missing definitions and copies their code, name and group onto
 * property info objects. Both methods share the private LoadDefinitions helper, and the two
 * dictionaries only grow, except that a null Load clears the value map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料扩展属性池：一次载入一组物料的属性定义，再为属性列表补上定义名称、编码与属性组
    /// </summary>
    public class ItemPropertyValuePool
    {
        /// <summary>
        /// 属性定义 Id → 属性定义
        /// </summary>
        public Dictionary<double, ItemPropertyDefinition> DicDefinition { get; private set; } = new Dictionary<double, ItemPropertyDefinition>();

        /// <summary>
        /// 物料 Id → 物料的属性值
        /// </summary>
        public Dictionary<double, List<ItemPropertyValue>> DicItemPropertyValue { get; private set; } = new Dictionary<double, List<ItemPropertyValue>>();

        /// <summary>
        /// 载入一组物料的属性值与它们用到的属性定义（可多次调用，累加）；物料集合为 null 时载入全部物料的属性值
        /// </summary>
        public virtual void Load(IEnumerable<double> itemIds)
        {
            List<ItemPropertyValue> values;
            // A null id set loads every value row and clears the per-item map first. The
            // definition cache is kept.
            if (itemIds == null)
            {
                values = DB.Query<ItemPropertyValue>().ToList().ToList();
                DicItemPropertyValue.Clear();
            }
            else
            {
                // Only ids not already in the map are queried. For example, after Load([1, 2]), a
                // call to Load([2, 3]) queries item 3 alone, and an empty remainder skips the
                // query.
                var idList = itemIds.Distinct().Where(id => !DicItemPropertyValue.ContainsKey(id)).ToList();
                values = idList.Count == 0 ? new List<ItemPropertyValue>() : DB.Query<ItemPropertyValue>().Where(p => idList.Contains(p.ItemId)).ToList().ToList();
                // Every requested id gets an entry, even one with no values. An item with nothing
                // stored is then remembered as loaded and is not queried again.
                foreach (var id in idList) DicItemPropertyValue[id] = new List<ItemPropertyValue>();
            }
            foreach (var v in values)
            {
                List<ItemPropertyValue> list;
                if (!DicItemPropertyValue.TryGetValue(v.ItemId, out list)) DicItemPropertyValue[v.ItemId] = list = new List<ItemPropertyValue>();
                list.Add(v);
            }
            // Definition ids are gathered from every cached value, not just the new ones, then
            // filtered to those missing from DicDefinition.
            var definitionIds = DicItemPropertyValue.Values.SelectMany(p => p).Select(p => p.DefinitionId)
                .Distinct().Where(id => !DicDefinition.ContainsKey(id)).ToList();
            this.LoadDefinitions(definitionIds);
        }

        /// <summary>
        /// 为属性列表补上定义编码、名称与属性组（未载入的定义按需查询），返回同一列表
        /// </summary>
        public virtual List<ItemPropertyInfo> SetPropertyGroup(List<ItemPropertyInfo> propertyInfos)
        {
            // A null input yields a new empty list, not null, so callers can iterate the result.
            if (propertyInfos == null) return new List<ItemPropertyInfo>();
            this.LoadDefinitions(propertyInfos.Select(p => p.DefinitionId).Distinct().Where(id => !DicDefinition.ContainsKey(id)).ToList());
            foreach (var info in propertyInfos)
            {
                ItemPropertyDefinition definition;
                // An info whose definition id matches no row keeps its existing code, name and
                // group.
                if (!DicDefinition.TryGetValue(info.DefinitionId, out definition)) continue;
                info.DefinitionCode = definition.Code;
                info.DefinitionName = definition.Name;
                // A null group becomes an empty string, so grouping by PropertyGroup never meets a
                // null key.
                info.PropertyGroup = definition.PropertyGroup ?? string.Empty;
            }
            return propertyInfos;
        }

        private void LoadDefinitions(List<double> definitionIds)
        {
            // An empty id list returns before querying, so callers can pass the filtered list
            // unchecked; fetched rows overwrite entries by Id.
            if (definitionIds == null || definitionIds.Count == 0) return;
            foreach (var d in DB.Query<ItemPropertyDefinition>().Where(p => definitionIds.Contains(p.Id)).ToList())
            {
                DicDefinition[d.Id] = d;
            }
        }
    }
}
