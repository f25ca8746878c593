/*
 * Queries, deletes and submits inventory inspection bills for inspection. The criteria overload of
 * GetInventoryInspections builds a filtered query, and the id overload loads bills in batches.
 * Inspection loads the bills and runs InspectionValidation on each, which checks bill state,
 * reinspection count, onhand availability and serial-number rows. It then creates one IQC check
 * per detail line, or per merged group, and marks the lines Inspect. Next it recomputes the bill
 * state, collects inventory transactions and updates piles. Last it updates the serial labels and
 * posts all transactions, all inside one WMS transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Inspection
{
    public partial class InspectionController : DomainController, IIqcRecheck
    {
        #region 取得数据相关方法

        /// <summary>
        /// 取得单据集
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<InventoryInspection> GetInventoryInspections(InventoryInspectionCriteria criteria)
        {
            // The query starts from InventoryInspection passed through
            // WarehouseController.ExistWarehouseEmplyee on the bill's WarehouseIdProperty. Every
            // later filter is added by calling Where or Join on this object without reassigning
            // it.
            var joinWarehouseId = AppRuntime.Service.Resolve<WarehouseController>()
                .ExistWarehouseEmplyee<InventoryInspection>(Query<InventoryInspection>(), InventoryInspection.WarehouseIdProperty);

            if (criteria.No.IsNotEmpty())
            {
                joinWarehouseId.Where(p => p.No == criteria.No);
            }
            // The detail table is joined only when an item or lot criterion is given. A NewLot
            // value goes into that detail join itself, so bills match only when some detail has
            // that new lot code.
            if (criteria.ItemCode.IsNotEmpty() || criteria.ItemName.IsNotEmpty() ||
                criteria.OldLot.IsNotEmpty() || criteria.NewLot.IsNotEmpty())
            {
                if (criteria.NewLot.IsNotEmpty())
                {
                    joinWarehouseId.Join<InventoryInspectionDetail>((x, y) => x.Id == y.InventoryInspectionId && y.NewLotCode == criteria.NewLot);
                }
                else
                {
                    joinWarehouseId.Join<InventoryInspectionDetail>((x, y) => x.Id == y.InventoryInspectionId);
                }
                // With both code and name given, one Item join matches both. With only a code, the
                // join matches the code.
                if (criteria.ItemCode.IsNotEmpty() && criteria.ItemName.IsNotEmpty())
                {
                    joinWarehouseId.Join<InventoryInspectionDetail, Item>((y, z) => y.ItemId == z.Id && z.Code == criteria.ItemCode && z.Name == criteria.ItemName);
                }
                else if (criteria.ItemCode.IsNotEmpty())
                {
                    joinWarehouseId.Join<InventoryInspectionDetail, Item>((y, z) => y.ItemId == z.Id && z.Code == criteria.ItemCode);
                }
                // This name join runs whenever ItemName is set, including when ItemCode was also
                // set above.
                if (criteria.ItemName.IsNotEmpty())
                {
                    joinWarehouseId.Join<InventoryInspectionDetail, Item>((y, z) => y.ItemId == z.Id && z.Name == criteria.ItemName);
                }
                if (criteria.OldLot.IsNotEmpty())
                {
                    // The old lot is not stored on the detail as a code, so it is matched through
                    // the detail's LotLpnOnhand record and then that onhand's Lot code.
                    joinWarehouseId.Join<InventoryInspectionDetail, LotLpnOnhand>((y, z) => y.LotLpnOnhandId == z.Id).
                         Join<LotLpnOnhand, Lot>((z, l) => z.LotId == l.Id && l.Code == criteria.OldLot);
                }
            }

            if (criteria.InspectionType.HasValue)
            {
                joinWarehouseId.Where(p => p.InspectionType == criteria.InspectionType);
            }

            if (criteria.InvInspectState.HasValue)
            {
                joinWarehouseId.Where(p => p.InvInspectState == criteria.InvInspectState);
            }

            // The begin and end dates are both inclusive bounds on CreateDate.
            if (criteria.CreateDate.BeginValue.HasValue)
            {
                joinWarehouseId.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            }

            if (criteria.CreateDate.EndValue.HasValue)
            {
                joinWarehouseId.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }

            if (criteria.CreateById.HasValue)
            {
                joinWarehouseId.Where(p => p.CreateBy == criteria.CreateById.Value);
            }

            // The results are sorted by the caller's order list, paged by PagingInfo, and loaded
            // with view properties.
            return joinWarehouseId.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// This overload loads bills by id with no warehouse or state filter and no paging.
        /// </summary>
        public virtual EntityList<InventoryInspection> GetInventoryInspections(List<double> idList)
        {
            // SplitContains hands the callback a subset of the ids each time, and the callback
            // queries those bills with view properties loaded.
            return idList.SplitContains((ids) =>
            {
                var joinWarehouseId = Query<InventoryInspection>()
                      .Where(p => ids.Contains(p.Id));
                return joinWarehouseId.ToList(null,
                    new EagerLoadOptions().LoadWithViewProperty());
            });
        }
        #endregion
        #region 删除方法
        /// <summary>
        /// Every bill is checked before saving. Any bill that is not Created, or that already has
        /// serial rows, throws before the save, so none of the bills are deleted.
        /// </summary>
        public virtual void DeleteInventoryInspections(List<double> list)
        {
            EntityList<InventoryInspection> bills = GetInventoryInspections(list);
            bills.ForEach(p =>
            {
                if (p.InvInspectState != InvInspectState.Created)
                    throw new ValidationException("单据[{0}]状态不是创建".L10nFormat(p.No));
                if (p.InventoryInspectionSnList.Count > 0)
                    throw new ValidationException("单据[{0}]已有序列号不能删除".L10nFormat(p.No));
                p.PersistenceStatus = PersistenceStatus.Delete;
            });
            RepositoryFactory.Save(bills);
        }
        #endregion
        #region 报检的方法
        /// <summary>
        /// isApi is passed on to InspectionValidation, where it enables the packing-label checks on
        /// serial numbers.
        /// </summary>
        public virtual void Inspection(List<double> invIdlist, bool isApi = false)
        {
            EntityList<InventoryInspection> invList = GetInventoryInspections(invIdlist);
            // An empty id list, or ids that match no bill, stop the call before the transaction
            // opens.
            if (invList.Count == 0)
            {
                throw new ValidationException("查询不到单据".L10N());
            }
            // Everything below runs in one WMS transaction. tran.Complete is reached only if every
            // bill passes, so one failing bill rolls back the whole batch.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {

                List<InvCollectData> collectDatas = new List<InvCollectData>();
                // Serial rows for all bills are fetched once here and then filtered per detail id
                // inside the loop.
                var snList = GetInventoryInspectionSnByBillIds(invIdlist);
                invList.ForEach(inv =>
                {
                    var details = InspectionValidation(inv, isApi);
                    if (inv.IsSameBatchMerge)
                    {
                        details.GroupBy(p => new
                        {
                            p.ItemId,
                            p.OldLotId,
                            p.ItemExtProp
                        }).ForEach(p =>
                        {
                            var _lineNo = string.Join(",", p.Select(f => f.LineNo));
                            var totalQty = p.Sum(f => f.Qty);
                            var detailIds = p.Select(f => f.Id).ToList();
                            var sns = snList.Where(f => detailIds.Contains(f.InventoryInspectionDetailId)).ToList();
                            // The old lot code and supplier for the merged check are taken from
                            // the group's first line.
                            string checkNo = InvCreateIqcCheck(inv, p.Key.OldLotId, _lineNo, totalQty, p.Key.ItemId,
                                p.Key.ItemExtProp, p.FirstOrDefault().OldLotCode, p.FirstOrDefault().SupplierId, sns);
                            //更新当前明细的报检单的IqcRecheckNo
                            p.ToList().ForEach(f =>
                            {
                                f.IqcRecheckNo = checkNo;
                                f.InventoryLineState = InventoryLineState.Inspect;
                            });
                        });
                    }
                    else
                    {
                        details.ForEach(p =>
                        {
                            var sns = snList.Where(f => p.Id == f.InventoryInspectionDetailId).ToList();
                            string checkNo = InvCreateIqcCheck(inv, p.OldLotId, p.LineNo, p.Qty, p.ItemId,
                                p.ItemExtProp, p.OldLotCode, p.SupplierId, sns);

                            //更新当前明细的报检单的IqcRecheckNo
                            p.IqcRecheckNo = checkNo;
                            p.InventoryLineState = InventoryLineState.Inspect;
                        });
                    }
                    // Details are saved before InventoryInspectionUpdateState, because that method
                    // fetches the details again by bill id instead of taking this list.
                    RepositoryFactory.Save(details);
                    //更新单据的状态
                    InventoryInspectionUpdateState(inv);
                    // SetInvTransaction appends this bill's movements to collectDatas. They are
                    // posted together after the loop.
                    SetInvTransaction(inv, details, collectDatas, TransactionType.Inspection);

                    RepositoryFactory.Save(inv);
                    UpdateInspectionLpn(inv, details);
                });
                //序列号已报检
                AppRuntime.Service.Resolve<PackingLabelSnService>()
                       .UpdatePackingLabelSns(snList.Select(p => p.SN).ToList(), string.Empty, string.Empty,
                       string.Empty, OnhandState.Normal);

                // Posting happens once, after all bills are processed and after the serial labels
                // are updated to Normal state with empty string fields.
                AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(collectDatas);
                tran.Complete();
            }
        }
        /// <summary>
        /// Only LPNs from this bill's lines are used, skipping empty values and "*". Duplicates are
        /// removed, and UpdatePiles is called with the bill number as an inspection operation.
        /// </summary>
        private void UpdateInspectionLpn(InventoryInspection bill, EntityList<InventoryInspectionDetail> details)
        {
            var pileController = AppRuntime.Service.Resolve<PileController>();
            //收集明细里面非空非*的lpn
            List<string> lpnList = details.Where(p => p.InventoryInspectionId == bill.Id)
                    .Where(p => p.Lpn.IsNotEmpty() && p.Lpn != "*")
                    .Select(p => p.Lpn)
                    .Distinct()
                    .ToList();
            pileController.UpdatePiles(lpnList, bill.No, BusinessType.InspectionOperation);
        }

        /// <summary>
        /// 校验数据，并返回明细
        /// </summary>
        private EntityList<InventoryInspectionDetail> InspectionValidation(InventoryInspection inv, bool isApi = false)
        {
            // Only bills still in Created state can be submitted. A bill that was already
            // submitted fails here.
            if (inv.InvInspectState != InvInspectState.Created)
                throw new ValidationException("单据[{0}]状态不是创建".L10nFormat(inv.No));
            EntityList<InventoryInspectionDetail> detail = GetInventoryInspectionDetails(inv.Id);

            // A reinspection bill is rejected if any of its lines has a maximum reinspect count of
            // 0.
            if ((inv.InspectionType == InspectionType.Reinspection) &&
                detail.Any(p => p.MaxReinspectCount == 0))
            {
                throw new ValidationException("单据[{0}]明细最大复检次数为0，不能报检!".L10nFormat(inv.No));
            }
            //按库存集合汇总操作数量，再比较
            detail.GroupBy(d => d.LotLpnOnhandId).ForEach(f =>
            {
                decimal availableQty = f.FirstOrDefault().LotLpnOnhand.AvailableQty;
                var lineNo = string.Join(",", f.Select(p => p.LineNo));
                var totalQty = f.Sum(p => p.Qty);
                if (totalQty > availableQty)
                {
                    throw new ValidationException("单据[{0}]报检明细[行号{1}]合计操作数量{2}超过关联库存的可用数{3}"
                        .L10nFormat(inv.No, lineNo, totalQty, availableQty));
                }
            });

            EntityList<InventoryInspectionSn> invSnlist = GetInvInspectionSnDatas(inv.Id);
            List<string> snList = invSnlist.Select(p => p.SN).ToList();
            List<double> itemIdList = detail.Select(p => p.ItemId).Distinct().ToList();
            // When the IQC/QMS rule is on, every item on the bill must have an item category
            // relation with a category set.
            if (GetIqcQmsRule())
            {
                // 判断物料是否设置检验类别
                var relationList = AppRuntime.Service.Resolve<ItemController>()
                    .GetItemCategoryRelations(itemIdList);
                if (relationList.Any(p => !p.ItemCategoryId.HasValue))
                {
                    throw new ValidationException("物料没有维护质量类别编码，无法报检".L10N());
                }
            }
            EntityList<ItemStockData> itemInv = AppRuntime.Service.Resolve<ItemExtController>()
                .GetItemStockData(itemIdList, null);
            // Serial-managed items are those whose stock data has IsSerialNumber set to true.
            var serialItemIdList = itemInv.Where(p => p.IsSerialNumber.HasValue && p.IsSerialNumber.Value).ToList();
            // 先校验有序列号数据时存在不是序列号物料的情况
            if (snList.Count > 0)
            {
                if (serialItemIdList.Count == 0)
                {
                    throw new ValidationException("单据[{0}]明细物料不是序列号物料序列号页签不能有数据!".L10nFormat(inv.No));
                }
                List<double> serialItem = serialItemIdList.Select(p => p.ItemId).ToList();
                var noSnItemIds = itemIdList.Where(p => !serialItem.Contains(p)).ToList();


                // InspectionCheckSn looks for inspection serial rows whose detail item is one of
                // the non-serial items. It queries all such rows, not only this bill's rows.
                if (InspectionCheckSn(noSnItemIds))
                {
                    throw new ValidationException("单据[{0}]明细物料不是序列号物料序列号页签不能有数据!".L10nFormat(inv.No));
                }
                if (isApi)
                {
                    // For API calls, each serial must match a packing label in SNState.None. A
                    // count mismatch means some serial had no such label.
                    var packingLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelsBySnState(snList, SNState.None);
                    if (packingLabels.Count != snList.Count)
                    {
                        throw new ValidationException("单据[{0}]存在作废或不是入库状态的序列号!".L10nFormat(inv.No));
                    }
                    //校验物料，序列号
                    packingLabels.ForEach(p =>
                    {
                        // Each label is matched to its inspection serial row by SN. The row's
                        // item, lot code and extension property must equal the label's values.
                        var sn = invSnlist.FirstOrDefault(f => f.SN == p.No);
                        if (sn.ItemId != p.ItemId)
                        {
                            throw new ValidationException("单据[{0}]序列号{1}对应明细物料编码跟序列号代表的物料编码不一致!".L10nFormat(inv.No, sn.SN));
                        }
                        if (sn.LotCode != p.Lot)
                        {
                            throw new ValidationException("单据[{0}]序列号{1}对应明细原物料批次号跟序列号代表的物料批次号不一致!".L10nFormat(inv.No, sn.SN));
                        }
                        if (sn.ItemExtProp != p.ItemExtProp)
                        {
                            throw new ValidationException("单据[{0}]序列号{1}对应明细物料扩展属性跟序列号代表的物料扩展属性不一致!".L10nFormat(inv.No, sn.SN));
                        }
                    });
                }
                // Every line of a serial-managed item needs at least one serial row.
                detail.Where(p => serialItem.Contains(p.ItemId)).ForEach(p =>
                {
                    if (invSnlist.FirstOrDefault(f => f.InventoryInspectionDetailId == p.Id) == null)
                    {
                        throw new ValidationException("单据[{0}]明细[行号{1}]物料是序列号管理物料,序列号页签需要有对应序列号数据".L10nFormat(inv.No, p.LineNo));
                    }
                });
                // Serial quantities are summed per detail line and must equal that line's qty. For
                // example, a line with qty 3 needs its serial rows to total 3.
                invSnlist.GroupBy(p => p.InventoryInspectionDetailId).ForEach(p =>
                {
                    //按明细比对数量
                    decimal invSnQty = p.Sum(f => f.Qty);
                    var ivsd = detail.FirstOrDefault(f => f.Id == p.Key);
                    if (ivsd.Qty != invSnQty)
                    {
                        throw new ValidationException("单据[{0}]明细行号{1}的操作数量和对应序列号表汇总数量不一致!".L10nFormat(inv.No, ivsd.LineNo));
                    }
                });
            }
            else
            {
                // If a bill has no serial rows, it must contain no serial-managed items.
                if (serialItemIdList.Count > 0)
                {
                    throw new ValidationException("序列号管理物料在序列号页签需要有序列号数据".L10N());
                }
            }

            return detail;
        }
        /// <summary>
        /// Finished lines take priority. All Finished gives Finished, and some Finished gives
        /// PartFinished. Otherwise, all Inspect gives Inspect, and a mix with Inspect gives
        /// Created. All Closed gives Canceled, and any other mix leaves the state unchanged. For
        /// example, lines Inspect, Inspect and Closed give Created, and a bill with no lines gives
        /// Canceled.
        /// </summary>
        private void InventoryInspectionUpdateState(InventoryInspection inventoryInspection)
        {
            EntityList<InventoryInspectionDetail> detail = GetInventoryInspectionDetails(inventoryInspection.Id);
            if (detail.Any(p => p.InventoryLineState == InventoryLineState.Finished))
            {
                if (detail.All(p => p.InventoryLineState == InventoryLineState.Finished))
                {
                    // 单据的状态 为完成
                    inventoryInspection.InvInspectState = InvInspectState.Finished;
                }
                else
                {
                    // 单据的状态 为部分完成
                    inventoryInspection.InvInspectState = InvInspectState.PartFinished;
                }
            }
            else if (detail.Any(p => p.InventoryLineState == InventoryLineState.Inspect))    //单据下有明细行是报检状态
            {
                if (detail.All(p => p.InventoryLineState == InventoryLineState.Inspect))
                {    //单据的状态 为报检
                    inventoryInspection.InvInspectState = InvInspectState.Inspect;
                }
                else
                {
                    inventoryInspection.InvInspectState = InvInspectState.Created;
                }
            }
            else if (detail.All(p => p.InventoryLineState == InventoryLineState.Closed))
            {
                // 单据的状态 为关闭
                inventoryInspection.InvInspectState = InvInspectState.Canceled;
            }
        }
        /// <summary>
        /// Returns true when any inspection serial row joins to a detail line whose item id is in
        /// the list.
        /// </summary>
        public virtual bool InspectionCheckSn(List<double> itemIds)
        {
            return Query<InventoryInspectionSn>()
             .Join<InventoryInspectionDetail>((x, y) => x.InventoryInspectionDetailId == y.Id && itemIds.Contains(y.ItemId)).Count() > 0;
        }
        #endregion
    }
}
