/*
 * Resolves warehouse assignment and packing labels for incoming ASN details on the ASN controller.
 * SetAssignWarehouseRule checks that every item in the remote details exists, then requires all of
 * them to map to one warehouse rule. GetPackingLabel gathers item labels and packing relations
 * reachable from the details' SN and package numbers. It requires every serial found to be in the
 * 出库 state, then unbinds those labels and rebuilds them through UpdatePcbPackingLabel. Details
 * whose SN had no item label get packing labels looked up or inserted, and all of these are
 * recorded through InsertAsnSn.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Instances;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.WMS;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.Warehouses;
using CYVIVO.WMS;

using CYVIVO.WMS.Common;

using CYVIVO.WMS.Labels;


using CYVIVO.Items.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Rbac.Users;
using CYVIVO.ShipPlan;
using CYVIVO.Util;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {
        /// <summary>
        /// Rules are keyed by their Id, so items sharing a rule add only one entry. Items with no
        /// rule are skipped. For example, three items mapping to rules 5, 5 and none give a single
        /// entry and pass, while rules 5 and 7 give two entries and throw.
        /// </summary>
        private AssignWarehouseRule SetAssignWarehouseRule(List<RemoteAsnDTLEvent> remoteAsnDtls, Asn asn)
        {
            var dicAssignRule = new Dictionary<double, AssignWarehouseRule>();
            var listItemIds = new List<double>();
            listItemIds.AddRange(remoteAsnDtls.Select(q => q.ItemId).Distinct());
            listItemIds = listItemIds.Distinct().ToList();
            var itemList = this.Service.Resolve<ItemController>().GetItemList(listItemIds, null);
            // Any requested id that GetItemList does not return fails the call before any rule
            // lookup happens.
            if (listItemIds.Any(p => !itemList.Any(q => q.Id == p)))
            {
                throw new ValidationException("请传入正确的物料信息".L10N());
            }

            itemList.ForEach(item =>
            {
                var dtlAssign = this.Service.Resolve<AssignWarehouseRuleController>().GetAssignWarehouseRuleData(asn.OrderType, item, asn.CustomerId, asn.SupplierId, asn.EnterpriseId, null);
                if (dtlAssign != null && !dicAssignRule.ContainsKey(dtlAssign.Id))
                    dicAssignRule.Add(dtlAssign.Id, dtlAssign);
            });
            // Both zero matching rules and several distinct rules are rejected with the order type
            // in the message.
            if (dicAssignRule.Count == 0 || dicAssignRule.Count > 1)
                throw new ValidationException("没有设置分配的仓库或分配不了唯一的仓库[单据类型{0}，请在'分配仓库规则'里面配置相关数据]".L10nFormat(asn.OrderType.ToLabel()));

            // The count is exactly one at this point, so this yields that single rule.
            var assignWarehouse = dicAssignRule.FirstOrDefault().Value;

            return assignWarehouse;
        }

        #region ValidateRemoteAsnDTLEventData 验证段

        #endregion

        /// <summary>
        /// 检查系统是否插入已经存在的LPN
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDtl"></param>
        /// <param name="detailList"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelEx> GetPackingLabel(Asn asn, AsnDetail asnDtl, List<RemoteAsnDTLEvent> detailList)
        {
            var itemLabelController = this.Service.Resolve<ItemLabelController>();
            var packingRelationController = this.Service.Resolve<PackingRelationController>();

            var packingLabelList = new EntityList<PackingLabelEx>();
            var eop = new EagerLoadOptions();
            eop.LoadWithViewProperty();
            var itemLabelEop = new EagerLoadOptions();
            itemLabelEop.LoadWith(ItemLabel.RelationProperty);
            itemLabelEop.LoadWithViewProperty();

            // The lookup numbers are each detail's SN plus the distinct non-empty package numbers.
            var noList = detailList.Select(p => p.SN).ToList();
            var packageNos = detailList.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.PackageNo).Distinct().ToList();
            noList.AddRange(packageNos);
            var itemLabels = new List<ItemLabel>();
            var packingRelations = new List<PackingRelation>();
            if (noList.Any())
            {
                // Relations rooted at those numbers are kept, and the item labels attached to them
                // are loaded by relation id.
                var relationList = packingRelationController.GetRelationByRootNo(noList, eop);
                if (relationList.Any())
                {

                    packingRelations.AddRange(relationList);
                    var relationIds = relationList.Select(p => p.Id).Distinct().ToList();
                    var itemLabelList = itemLabelController.GetItemLabelByRelationId(relationIds);
                    if (itemLabelList.Any())
                    {
                        itemLabels.AddRange(itemLabelList);
                    }

                }
                // A second lookup by number catches item labels not reached through a relation.
                // Labels whose Id is already collected are filtered out so none is added twice.
                var itemLabelsAll = itemLabelController.GetItemLabelDatas(noList);
                if (itemLabelsAll.Any())
                {
                    var itemLabelsTemp = itemLabelsAll.Where(f => !itemLabels.Select(a => a.Id).Contains(f.Id)).ToList();
                    itemLabels.AddRange(itemLabelsTemp);
                }
            }

            var addNos = new List<string>();
            // addNos is the candidate set used for the state check, the label tree and the
            // unbinding. It holds item label texts plus relation package numbers.
            if (itemLabels.Any()) addNos.AddRange(itemLabels.Select(p => p.Label).Distinct().ToList());
            if (packingRelations.Any()) addNos.AddRange(packingRelations.Select(p => p.PackageNo).Distinct().ToList());

            var labelDatas = this.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(addNos, null);
            if (labelDatas.Count > 0)
            {
                // Every candidate serial must be in the 出库 state. The first failing batch aborts
                // with all offending serials listed, before anything is unbound.
                if (labelDatas.Any(p => p.SNState != SNState.出库))
                {
                    List<string> exceptionSns = new List<string>();
                    exceptionSns.AddRange(labelDatas.Where(p => p.SNState != SNState.出库).Select(p => p.Sn).Distinct().ToList());
                    throw new ValidationException("条码[{0}]序列号状态不是出库状态".L10nFormat(string.Join(",", exceptionSns)));
                }
            }
            var packingLabelExController = this.Service.Resolve<PackingLabelExService>();
            var treeDatas = packingLabelExController.GetPackingLabelDatasTree(addNos);
            // Existing bindings for the candidate numbers are released, using the tree just
            // loaded, before labels are rebuilt.
            packingLabelExController.UnBindingPackingLabels(addNos, treeDatas, false, true);
            var itemLabelDic = new Dictionary<string, ItemLabel>();
            if (itemLabels.Count > 0)
            {
                packingLabelList.AddRange(UpdatePcbPackingLabel(asnDtl, treeDatas, packingRelations.ToList(), itemLabels));
                // ToDictionary throws if two collected item labels share the same Label text.
                itemLabelDic = itemLabels.ToDictionary(p => p.Label);
            }

            // Details whose SN matched an item label were handled by UpdatePcbPackingLabel. Only
            // the rest that carry an SN go through the existing-label lookup below.
            var remoteAsnDtls = detailList.Where(p => p.SN != null && !itemLabelDic.ContainsKey(p.SN)).ToList();

            var noArray = remoteAsnDtls.Select(f => f.SN).ToList();
            // SNs that already have a packing label are reused, and only the rest (tempAdd) are
            // inserted.
            var exsitPackingLabel = this.Service.Resolve<PackingLabelExService>().GetPackingLabels(noArray, null);
            var existNos = exsitPackingLabel.Select(f => f.No).ToList();
            var tempAdd = remoteAsnDtls.Where(f => !existNos.Contains(f.SN)).ToList();

            var itemIds = detailList.Select(TempN => TempN.ItemId).ToList();
            // Stock data is keyed by item id, and only the first record for each item is kept.
            var itemStockDatas = this.Service.Resolve<ItemExtController>().GetItemStockData(itemIds, null).GroupBy(TempN => TempN.ItemId).ToDictionary(TempN => TempN.Key, TempN => TempN.FirstOrDefault());
            if (tempAdd.Count > 0)
            {
                // Newly inserted labels are appended, so the list now holds both existing and new
                // labels for these SNs.
                exsitPackingLabel.AddRange(InsertPackingLabel(asn, asnDtl, packingRelations, tempAdd));


            }
            // InsertAsnSn receives the existing and inserted labels, but the method returns only
            // the labels produced by UpdatePcbPackingLabel.
            InsertAsnSn(asn, asnDtl, exsitPackingLabel, itemStockDatas);

            return packingLabelList;
        }


    }
}
