/*
 * Turns purchase suggestions from two MRP runs into PurchaseAdviceCompare rows and writes the
 * whole version compare. CompareNewPurchaseAdvice takes the rows of each run not yet flagged
 * IsCompared, groups them by demand key, and hands each group to CreatePurchaseAdviceVersion
 * without a partner. CreatePurchaseAdviceVersion either diffs two lists field by field through
 * GenerateChangeString or builds one-sided "value ChangeKey empty" strings. In both cases it
 * appends the result to PurchaseAdviceCompareList. The methods share NewVersionCompare,
 * DicItemInfo, ChangeKey and the compare lists. SaveData must run after all compare steps, because
 * it writes whatever the lists hold at that moment.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.EventMessages.APS.ProductOrders;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    public partial class CompareMrpReportHandle
    {
        /// <summary>
        /// Records every purchase suggestion that found no partner in the other run. Rows are
        /// grouped by demand key so each group yields one compare row, from list 1 (earlier run) as
        /// cancelled and from list 2 (later run) as new.
        /// </summary>
        protected virtual void CompareNewPurchaseAdvice()
        {
            var purchNotCompares = PurchaseAdviceList1.Where(p => !p.IsCompared).ToList();
            // The anonymous-type key compares by value, so rows sharing all seven fields fall into
            // one group. Two rows differing only in Code give one compare row whose Code lists
            // both codes, comma-joined.
            var purchNotCompareDic =   purchNotCompares.GroupBy(p =>
                                            new { p.SaleOrder, p.ProductOrderCode
                                                , p.WoNo, p.DemandSourceType
                                                , p.ProposedArrivalDate
                                                , p.ItemId, p.ItemExtProp }).ToDictionary(p => p.Key, p => p.ToList());

            foreach (var notCompares in purchNotCompareDic)
            {
                var purchLst = notCompares.Value.ToList();
                // A null partner selects the one-sided branch, and the group's first row supplies
                // every field except Code.
                CreatePurchaseAdviceVersion(purchLst, null);
            }

            var purchNotCompares2 = PurchaseAdviceList2.Where(p => !p.IsCompared).ToList();
            var purchNotCompareDic2 = purchNotCompares2.GroupBy(p =>
                                            new {p.SaleOrder,p.ProductOrderCode
                                                , p.WoNo, p.DemandSourceType
                                            ,p.ProposedArrivalDate
                                            , p.ItemId, p.ItemExtProp}).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var notCompares in purchNotCompareDic2)
            {
                var purchLst = notCompares.Value.ToList();
                // isReverse puts the empty side first, because these rows exist only in the later
                // run.
                CreatePurchaseAdviceVersion(purchLst, null, true);
            }
        }

        protected virtual void CreatePurchaseAdviceVersion(
            List<PurchaseHistoryAdviceModel> purchaseAdvice1
            , List<PurchaseHistoryAdviceModel> purchaseAdvice2
            , bool isReverse = false
            )
        {
            // The list must hold at least one row; GroupBy never yields an empty group.
            var purp = purchaseAdvice1[0];
            var pc = new PurchaseAdviceCompare();
            // Every compare row gets its own new id and is tied to the compare header being built.
            pc.Id = GenerateIdHelper.GetNewId<PurchaseAdviceCompare>();
            pc.MrpVersionCompareId = NewVersionCompare.Id;
            pc.ProjectType = purp.ProjectType;
            pc.DemandSourceType = purp.DemandSourceType;
            pc.SaleOrder = purp.SaleOrder;
            pc.ItemId = purp.ItemId;
            pc.ItemExtProp = purp.ItemExtProp;
            pc.ItemExtPropName = purp.ItemExtPropName;
            pc.CreateType = CreateType.MRP;
            // InProcessAssignQty is always left empty here; the on-way quantity goes into
            // OnWayAssignQty instead.
            pc.InProcessAssignQty = string.Empty;

            // Both runs have rows, so fields are diffed from the first row of each list.
            if (purchaseAdvice2.IsNotEmpty())
            {
                bool isChange = false;
                bool changed;
                var purp2 = purchaseAdvice2[0];
                var purCodes1 = purchaseAdvice1.Select(a => a.Code).Distinct();
                var purCodes2 = purchaseAdvice2.Select(a => a.Code).Distinct();
                pc.Code = GenerateChangeString(string.Join(",", purCodes1), string.Join(",", purCodes2), out changed);
                pc.MrpAssignProject = GenerateChangeString(purp.AssignName, purp2.AssignName, out changed);
                // Keeps isChange sticky: once any field differs it stays true, whatever later
                // fields report.
                isChange = changed ? changed : isChange;
                // Quantities are compared as their ToString text, so only values that print the
                // same count as equal.
                pc.DemandQty = GenerateChangeString(purp.DemandQty.ToString(), purp2.DemandQty.ToString(), out changed);
                isChange = changed ? changed : isChange;
                pc.StockAssignQty = GenerateChangeString(purp.StockAssignQty.ToString(), purp2.StockAssignQty.ToString(), out changed);
                isChange = changed ? changed : isChange;
                pc.OnWayAssignQty = GenerateChangeString(purp.OnWayAssignQty.ToString(), purp2.OnWayAssignQty.ToString(), out changed);
                isChange = changed ? changed : isChange;
                // The earlier run's supply item is shown. The later run's item is appended after
                // ChangeKey only when the ids differ.
                pc.SupplyItemCode = DicItemInfo[purp.SupplyItemId].ItemCode;
                pc.SupplyItemName = DicItemInfo[purp.SupplyItemId].ItemName;
                if (purp.SupplyItemId != purp2.SupplyItemId)
                {
                    isChange = true;
                    pc.SupplyItemCode = pc.SupplyItemCode + ChangeKey + DicItemInfo[purp2.SupplyItemId].ItemCode;
                    pc.SupplyItemName = pc.SupplyItemName + ChangeKey + DicItemInfo[purp2.SupplyItemId].ItemName;
                }

                pc.SupplyItemExtProp = purp.SupplyItemExtProp;
                pc.SupplyItemExtPropName = purp.SupplyItemExtPropName;
                if (purp.SupplyItemExtProp != purp2.SupplyItemExtProp)
                {
                    isChange = true;
                    pc.SupplyItemExtProp = pc.SupplyItemExtProp + ChangeKey + purp2.SupplyItemExtProp;
                    pc.SupplyItemExtPropName = pc.SupplyItemExtPropName + ChangeKey + purp2.SupplyItemExtPropName;
                }

                // Change when any tracked field differed, otherwise Equal.
                pc.CompareType = isChange ? CompareType.Change : CompareType.Equal;
            }
            else
            {
                // In the one-sided branch the shown supply item code and name come from ItemId,
                // the demand item, not from SupplyItemId.
                var itemCode = DicItemInfo[purp.ItemId].ItemCode;
                var itemName = DicItemInfo[purp.ItemId].ItemName;
                var purProp = string.Join(",", purchaseAdvice1.Select(a => a.Code).Distinct());
                // Each field is a three-part list [value, ChangeKey, empty], which Reverse later
                // turns into [empty, ChangeKey, value]. For codes P1 and P2 that yields
                // "P1,P2"+ChangeKey for the earlier run and ChangeKey+"P1,P2" for the later one.
                var purCode = new List<object> { purProp, ChangeKey, string.Empty };
                var assignProject = new List<object> { purp.AssignName, ChangeKey, string.Empty };
                var demandQty = new List<object>();
                // A quantity of 0 or less leaves its list empty, so the field becomes "" rather
                // than "0"+ChangeKey+"0". For example, DemandQty 12.5 gives "12.5"+ChangeKey+"0".
                if (purp.DemandQty > 0)
                {
                    demandQty.AddRange(new List<object> { purp.DemandQty, ChangeKey, 0 });
                }
                var StockAssignQty = new List<object>();
                if (purp.StockAssignQty > 0)
                {
                    StockAssignQty.AddRange(new List<object> { purp.StockAssignQty, ChangeKey, 0 });
                }
                var inProcessAssignQty = new List<object>();
                if (purp.OnWayAssignQty > 0)
                {
                    inProcessAssignQty.AddRange(new List<object> { purp.OnWayAssignQty, ChangeKey, 0 });
                }

                var supplyItemCode = new List<object> { itemCode, ChangeKey, string.Empty };
                var supplyItemName = new List<object> { itemName, ChangeKey, string.Empty };
                var supplyExtProp = new List<object>();
                var supplyExtPropName = new List<object>();
                // With no extension property the lists stay empty, and SupplyItemExtProp and
                // SupplyItemExtPropName are not assigned below.
                if (purp.ItemExtProp.IsNotEmpty())
                {
                    supplyExtProp.AddRange(new List<object> { purp.ItemExtProp, ChangeKey, string.Empty });
                    supplyExtPropName.AddRange(new List<object> { purp.ItemExtPropName, ChangeKey, string.Empty });
                }
                // Reversing all lists together keeps every field in the same old-then-new
                // orientation. Reversing an empty list leaves it empty.
                if (isReverse)
                {
                    purCode.Reverse();
                    assignProject.Reverse();
                    demandQty.Reverse();
                    StockAssignQty.Reverse();
                    inProcessAssignQty.Reverse();
                    supplyItemCode.Reverse();
                    supplyItemName.Reverse();
                    supplyExtProp.Reverse();
                    supplyExtPropName.Reverse();
                }
                // string.Concat converts each element to text and joins the parts without a
                // separator.
                pc.Code = string.Concat(purCode);
                pc.MrpAssignProject = string.Concat(assignProject);
                pc.DemandQty = string.Concat(demandQty);
                pc.StockAssignQty = string.Concat(StockAssignQty);
                pc.OnWayAssignQty = string.Concat(inProcessAssignQty);
                pc.SupplyItemCode = string.Concat(supplyItemCode);
                pc.SupplyItemName = string.Concat(supplyItemName);
                if (supplyExtProp.Any())
                {
                    pc.SupplyItemExtProp = string.Concat(supplyExtProp);
                }
                if (supplyExtPropName.Any())
                {
                    pc.SupplyItemExtPropName = string.Concat(supplyExtPropName);
                }
                // Reversed rows exist only in the second (later) run and are typed NewAdd. Rows
                // that exist only in the first run are typed NotExit.
                pc.CompareType = isReverse ? CompareType.NewAdd : CompareType.NotExit;
            }
            // Every path, diffed or one-sided, adds exactly one row per call.
            PurchaseAdviceCompareList.Add(pc);
        }

        /// <summary>
        /// Returns firstValue when the strings are equal. Otherwise it returns both strings joined by
        /// ChangeKey and sets isChange. The comparison is ordinal, so "1.0" and "1" count as
        /// different.
        /// </summary>
        protected string GenerateChangeString(string firstValue, string secondValue, out bool isChange)
        {
            if (firstValue != secondValue)
            {
                isChange = true;
                var ret = firstValue + ChangeKey + secondValue;
                return ret;
            }
            else
            {
                isChange = false;
                return firstValue;
            }
        }

        public virtual void SaveData()
        {
            // Codes longer than 400 characters are cut to their first 400 before any write.
            ProductAdviceCompareList.Where(p => p.Code.Length > 400).ForEach(p => p.Code = p.Code.Substring(0, 400));
            PurchaseAdviceCompareList.Where(p => p.Code.Length > 400).ForEach(p => p.Code = p.Code.Substring(0, 400));
            // The header and all detail lists are written in one transaction on the ApsCore
            // connection. Complete is reached only after every write, so a failure part-way
            // commits nothing.
            using (var txtScop = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                // The header is saved first; detail rows carry its Id as MrpVersionCompareId.
                RepositoryFactory.Save(NewVersionCompare);
                // Empty lists are skipped, and callOnSave: false is passed to every batch insert.
                if (MrpVersionCompareDetailList.Any()) _CommonController.BatchInsertSave(MrpVersionCompareDetailList, callOnSave: false);
                if (ProductAdviceCompareList.Any()) _CommonController.BatchInsertSave(ProductAdviceCompareList, callOnSave: false);
                if (PurchaseAdviceCompareList.Any()) _CommonController.BatchInsertSave(PurchaseAdviceCompareList, callOnSave: false);
                txtScop.Complete();
            }
        }
    }
}
