/*
 * Builds, saves and formats per-item extension property values attached to packing labels, each
 * row keyed by label (FId), item and property definition. SetItemExtProData flattens stored rows
 * into one record per label and item. The SavePackingLabelItemExtPropValue overloads insert a row
 * when none exists for that key and otherwise update its value in place. Values come either from a
 * "definitionId:value;" string or from OtherItemExtProp entries.
 * GetPackingLabelItemExtPropValueToString turns rows into a "name:value;" string using definition
 * names resolved through ItemExtController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Labels;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Recheck.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.Services;
using CYVIVO.CSM;
using CYVIVO.EventMessages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Core.Common;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController : DomainController, IPackingLabel
    {

        #region 包件扩展属性
        //设置单据明细扩展属性值dataList
        private void SetItemExtProData(EntityList<PackingLabelItemExtProp> labelItemExtProps, List<ItemExtPropData> rst)
        {
            // Groups first by label and then by item, so each label/item pair adds one
            // ItemExtPropData to rst; rst is appended to and never cleared here.
            labelItemExtProps.GroupBy(p => p.FId).ForEach(f =>
            {
                var dataList = f.ToList();
                dataList.GroupBy(q => q.ItemId).ForEach(p =>
                {
                    var itemExtPropData = p.ToList();
                    var proName = string.Empty;
                    var definitionName = string.Empty;
                    // Sorting by DefinitionId keeps the name string and the ID string in the same
                    // order. Example: definition 3 "Color"=Red and definition 1 "Size"=L give
                    // "Size:L;Color:Red;" and "1:L;3:Red;".
                    itemExtPropData.OrderBy(v => v.DefinitionId).ForEach(v =>
                    {
                        proName = proName + v.DefinitionName + ":" + v.Value + ";";
                        definitionName = definitionName + v.DefinitionId.ToString() + ":" + v.Value + ";";
                    });
                    if (proName != string.Empty)
                    {
                        // Remove drops the trailing semicolon added by the loop, so the example
                        // above is stored as "Size:L;Color:Red" and "1:L;3:Red".
                        ItemExtPropData data = new ItemExtPropData()
                        {
                            Fid = f.Key,
                            ItemId = p.Key,
                            PropName = proName.Remove(proName.Length - 1, 1),
                            DefinitionValue = definitionName.Remove(definitionName.Length - 1, 1),
                        };
                        rst.Add(data);
                    }
                });
            });
        }

        /// <summary>
        /// 保存包件扩展属性值
        /// </summary>
        /// <param name="packlabelIds"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtPropValueStr"></param>
        public virtual void SavePackingLabelItemExtPropValue(List<double> packlabelIds, double itemId, string itemExtPropValueStr)
        {
            // Each label gets its own list of new rows. Rows that already exist are updated at
            // once, while new rows are saved together after the whole string is processed.
            packlabelIds.ForEach(packlabelId =>
            {
                var itemExtPropList = new EntityList<PackingLabelItemExtProp>();
                if (!itemExtPropValueStr.IsNullOrEmpty())
                {
                    //定义属性ID:属性值

                    var propstr = itemExtPropValueStr.Split(';').ToList();
                    // The empty check skips the blank segment left by a trailing separator:
                    // "5:Red;7:XL;" yields "5:Red" and "7:XL".
                    propstr.Where(p => p != "").ForEach(p =>
                    {
                        var strs = p.Split(':');
                        // A non-numeric ID makes double.Parse throw, and a segment with no colon
                        // makes strs[1] throw. A value containing a colon keeps only its text up
                        // to that colon.
                        var dfId = double.Parse(strs[0].Trim());
                        // The lookup by label, item and definition decides between insert and
                        // update, so repeating a call does not add duplicate rows for the same
                        // key.
                        var item = GetPackingLabelItemExtProp(packlabelId, itemId, dfId);
                        if (item == null)
                        {
                            itemExtPropList.Add(new PackingLabelItemExtProp()
                            {
                                FId = packlabelId,
                                ItemId = itemId,
                                Value = strs[1].Trim(),
                                DefinitionId = dfId,
                            });
                        }
                        else
                        {
                            UpdatePackingLabelItemExtPropValue(packlabelId, itemId, dfId, strs[1].Trim());
                        }
                    });

                    RepositoryFactory.Save(itemExtPropList);
                }
            });

        }

        /// <summary>
        /// Applies every entry to every label. An empty entry list writes nothing, and each new row
        /// is saved on its own rather than in a batch.
        /// </summary>
        public virtual void SavePackingLabelItemExtPropValue(List<double> packlabelIds, EntityList<OtherItemExtProp> baseItemExtPropDatas)
        {
            if (baseItemExtPropDatas.Count > 0)
            {
                packlabelIds.ForEach(packlabelId =>
                {
                    baseItemExtPropDatas.ForEach(data =>
                    {
                        var itemExt = GetPackingLabelItemExtProp(packlabelId, data.ItemId, data.DefinitionId);
                        if (itemExt == null)
                        {
                            itemExt = new PackingLabelItemExtProp()
                            {
                                FId = packlabelId,
                                ItemId = data.ItemId,
                                Value = data.Value,
                                DefinitionId = data.DefinitionId,
                            };
                            RepositoryFactory.Save(itemExt);
                        }
                        else
                        {
                            UpdatePackingLabelItemExtPropValue(packlabelId, data.ItemId, data.DefinitionId, data.Value);
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Single-label form of the overload above, with the same insert-or-update rule per entry.
        /// </summary>
        public virtual void SavePackingLabelItemExtPropValue(double packlabelId, EntityList<OtherItemExtProp> baseItemExtPropDatas)
        {
            if (baseItemExtPropDatas.Count > 0)
            {
                baseItemExtPropDatas.ForEach(data =>
                {
                    var itemExt = GetPackingLabelItemExtProp(packlabelId, data.ItemId, data.DefinitionId);
                    if (itemExt == null)
                    {
                        itemExt = new PackingLabelItemExtProp()
                        {
                            FId = packlabelId,
                            ItemId = data.ItemId,
                            Value = data.Value,
                            DefinitionId = data.DefinitionId,
                        };
                        RepositoryFactory.Save(itemExt);
                    }
                    else
                    {
                        UpdatePackingLabelItemExtPropValue(packlabelId, data.ItemId, data.DefinitionId, data.Value);
                    }
                });
            }
        }

        /// <summary>
        /// 更新物品扩展属性
        /// </summary>
        /// <param name="packlabelId"></param>
        /// <param name="itemId"></param>
        /// <param name="definitionId"></param>
        /// <param name="value"></param>
        private void UpdatePackingLabelItemExtPropValue(double packlabelId, double itemId, double definitionId, string value)
        {
            // Changes only Value, and does so on every row that matches the label, item and
            // definition.
            DB.Update<PackingLabelItemExtProp>()
                .Set<string>(p => p.Value, value)
                .Where(p => p.FId == packlabelId && p.ItemId == itemId && p.DefinitionId == definitionId)
                .Execute();
        }
       
        //根据包件获得包件属性值的字符串
        public virtual string GetPackingLabelItemExtPropValueToString(List<PackingLabelItemExtProp> itemExtPropDatas)
        {
            var rtStr = string.Empty;
            // Rows that share label, item and definition form one group, and their values are
            // later joined together under one name.
            var group = itemExtPropDatas.GroupBy(p => new { p.FId, p.ItemId, p.DefinitionId });
            var dfIds = (from p in @group
                         select p.Key.DefinitionId).Distinct().ToList();
            // Distinct definition IDs are resolved to names in a single call rather than one call
            // per group.
            var itemPropDefDict = CYVIVO.AppRuntime.Service.Resolve<ItemExtController>().GetItemPropertyDefinitionDict(dfIds);

            // Groups are ordered by definition only, so the same definition under different labels
            // or items appears as separate entries with the same name.
            var sortDatas = group.OrderBy(p => p.Key.DefinitionId)
                .Select(x => new { Name = itemPropDefDict[x.Key.DefinitionId], Value = x.Select(s => s.Value).ToList() }).ToList();

            sortDatas.ForEach(p =>
            {
                // Values within a group are joined by ";". Example: Size [L] and Color [Red, Blue]
                // give "Size:L;Color:Red;Blue;", and the trailing semicolon is kept.
                rtStr = rtStr + p.Name + ":" + string.Join(";", p.Value) + ";";
            });

            return rtStr;
        }
        #endregion
    }
};
