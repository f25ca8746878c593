/*
 * Implements the audit and variance-handling steps of a stock count. Auditing builds detail lines
 * from the bill's first count range, numbers them, saves them with the bill, creates the count
 * tasks and marks the counted LPNs in the pile data. For abnormal lines, HandleStockDetailData
 * adds recount lines to a difference bill, taken from current lot/LPN on-hand stock or as one
 * zero-quantity line when none is found. CreateDiffAdjustCount posts variances: lines with a lot
 * become one inventory adjust per warehouse, after serial numbers are checked against the label
 * serial-number state. Lines without a lot become receipt notices into each warehouse's staging
 * location. Back-library location codes are resolved in one batch, and an unknown code aborts with
 * a ValidationException.
 */
using Newtonsoft.Json;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Packages;
using CYVIVO.Rbac.Users;
using CYVIVO.Recheck.Common;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.Shipment;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Common.Domain;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点-1
    /// </summary>
    public partial class StockCountController : DomainController
    {
        /// <summary>
        /// 审核盘点单，生成盘点明细和盘点任务
        /// </summary>
        /// <param name="bill"></param>
        private void AuditSotckCount(StockCount bill)
        {
            var pileController = AppRuntime.Service.Resolve<PileController>();
            // Validation runs before anything on the bill changes, so a rejected bill gets no
            // generated lines, audit state or audit stamp.
            ValidateData(bill);
            // Only the first count range is used, both to generate details and to create tasks; it
            // is null when the bill has no ranges.
            var stockCountRange = bill.StockCountRangeList.FirstOrDefault();
            var dtlList = CreateStockCountDtl(bill, stockCountRange);
            bill.StockCountDetailList.AddRange(dtlList);
            bill.State = CountState.Audit;
            bill.AuditById = AppRuntime.IdentityId;
            bill.AuditDate = DateTime.Now;

            // Line numbers are reassigned from 1 over the whole detail list, including lines the
            // bill already had. With two existing lines and three generated ones, the generated
            // lines get "3", "4" and "5".
            int lineNo = 1;
            bill.StockCountDetailList.ForEach(p =>
            {
                p.LineNo = lineNo.ToString();
                // Only lines still in Create state are promoted to Audit; lines already in another
                // state keep it.
                if (p.State == CountState.Create)
                {
                    p.State = CountState.Audit;
                }
                lineNo++;
            });

            // Details are bulk-saved on their own before the bill is saved through the repository,
            // and tasks are created only after both saves.
            BulkSaver.Save(bill.StockCountDetailList);

            RepositoryFactory.Save(bill);
            CreateTask(bill, stockCountRange);

            //修改piles表数据
            var lpns = bill.StockCountDetailList.Where(p=>p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
            // Each distinct non-empty LPN on the count is passed once, tagged with the bill number
            // and the PDRW business type; lines without an LPN are skipped.
            pileController.UpdatePiles(lpns, bill.No, BusinessType.PDRW);
        }

        /// <summary>
        /// 处理盘点单汇总
        /// </summary>
        /// <param name="diffBill"></param>
        /// <param name="dtlList"></param>
        private void HandleStockDetailData(StockCount diffBill, List<StockCountDetail> dtlList)
        {
            // For each abnormal line it reads current lot/LPN on-hand stock and appends recount
            // lines to diffBill; lines with any other result, or no result, add nothing.
            InvOnhandController invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var backLibraryLocs = dtlList.Where(f => f.BackLibraryLoc.IsNotEmpty())
                                        .Select(f => f.BackLibraryLoc).Distinct().ToList();
            Dictionary<string, StorageLocation> locationsDic = new Dictionary<string, StorageLocation>();
            // The warehouse lookup runs only when some line has a back-library location. The
            // dictionary is keyed by location code, so a code that the lookup does not return
            // fails later in the loop.
            if (backLibraryLocs.Count > 0)
            {
                locationsDic = AppRuntime.Service.Resolve<WarehouseController>()
                    .GetStorageLocationByCodes(backLibraryLocs).ToDictionary(p => p.Code);
            }

            foreach (var dtl in dtlList)
            {
                if (dtl.StockCountDetailResult.HasValue && dtl.StockCountDetailResult == StockCountDetailResult.Abnormal)
                {
                    EntityList<LotLpnOnhand> lotLpnOnhands = null;
                    StorageLocation location = null;
                    // With a back-library location, stock is searched at that location with no
                    // area filter; otherwise the line's own area and location are used. The other
                    // filters (item, lot, storer, LPN, project, task, on-hand state, extended
                    // properties) are the same in both branches.
                    if (dtl.BackLibraryLoc.IsNotEmpty())
                    {
                        if (!locationsDic.ContainsKey(dtl.BackLibraryLoc))
                        {
                            throw new ValidationException("回库库位[{0}]不存在".L10nFormat(dtl.BackLibraryLoc));
                        }
                        location = locationsDic.GetValue(dtl.BackLibraryLoc);
                        lotLpnOnhands = invOnhandController.GetLotLpnOnhands(dtl.WarehouseId, null, location.Id,
                                    dtl.ItemId, dtl.LotId, dtl.StorerCode, dtl.Lpn, dtl.ProjectNo, dtl.TaskNo, false,
                                    dtl.OnhandState, dtl.ItemExtProp);
                    }
                    else
                    {
                        lotLpnOnhands = invOnhandController.GetLotLpnOnhands(dtl.WarehouseId, dtl.StorageAreaId, dtl.StorageLocationId,
                                    dtl.ItemId, dtl.LotId, dtl.StorerCode, dtl.Lpn, dtl.ProjectNo, dtl.TaskNo, false,
                                    dtl.OnhandState, dtl.ItemExtProp);
                    }
                    
                    if (lotLpnOnhands.Any())
                    {
                        // One recount line is added for each on-hand row found, carrying that
                        // row's quantity and state. The recheck remark is set only when the source
                        // line was a new inventory line.
                        var newDetails = lotLpnOnhands.Select((p, index) => new StockCountDetail
                        {
                            WarehouseId = p.WarehouseId,
                            StorageAreaId = p.StorageAreaId,
                            StorageLocationId = p.StorageLocationId,
                            ItemId = p.ItemId,
                            LotId = p.LotId,
                            StorerCode = p.StorerCode,
                            Lpn = p.Lpn,
                            ProjectNo = p.ProjectNo,
                            TaskNo = p.TaskNo,
                            Qty = p.Qty,
                            State = CountState.Audit,
                            OnhandState = p.State,
                            Remark = dtl.IsNewInventory ? "新增盘盈复核" : string.Empty,
                            CountDimension =  CountDimension.None,
                            ItemExtProp = p.ItemExtProp,
                            ItemExtPropName = p.ItemExtPropName
                        });
                        diffBill.StockCountDetailList.AddRange(newDetails);
                    }
                    else
                    {
                        // With no stock found, a single zero-quantity line is added instead, so
                        // the abnormal position is still rechecked. It points at the back-library
                        // location when one was resolved, and it always carries the recheck
                        // remark.
                        diffBill.StockCountDetailList.Add(new StockCountDetail
                        {
                            WarehouseId = dtl.WarehouseId,
                            StorageAreaId = location != null ? location.AreaId : dtl.StorageAreaId,
                            StorageLocationId = location != null ? location.Id : dtl.StorageLocationId,
                            ItemId = dtl.ItemId,
                            LotId = dtl.LotId,
                            StorerCode = dtl.StorerCode,
                            Lpn = dtl.Lpn,
                            ProjectNo = dtl.ProjectNo,
                            TaskNo = dtl.TaskNo,
                            Qty = 0m,
                            State = CountState.Audit,
                            OnhandState = dtl.OnhandState,
                            IsNewInventory = false,
                            ItemExtProp = dtl.ItemExtProp,
                            ItemExtPropName = dtl.ItemExtPropName,
                            Remark = "新增盘盈复核",
                            CountDimension =  CountDimension.None
                        });
                    }
                }
            }
        }
      
        /// <summary>
        /// 反审核or客户调整库存单
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="lotDtlList"></param>
        private void CreateInventoryAdjust(StockCount bill, List<StockCountDetail> lotDtlList, EntityList<StockCountSn> countSns)
        {
            var invAdjController = AppRuntime.Service.Resolve<InventoryAdjustController>();
            var reasonController = AppRuntime.Service.Resolve<ReasonController>();
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var backLibraryLocs = lotDtlList.Where(f => f.BackLibraryLoc.IsNotEmpty())
                                            .Select(f => f.BackLibraryLoc).Distinct().ToList();
            Dictionary<string, StorageLocation> locationsDic = new Dictionary<string, StorageLocation>();
            if (backLibraryLocs.Count>0)
            {
                locationsDic = AppRuntime.Service.Resolve<WarehouseController>()
                    .GetStorageLocationByCodes(backLibraryLocs).ToDictionary(p => p.Code);
            }

            // One adjust is built per distinct warehouse, so exactly that many document numbers
            // are requested; adjNos is indexed by groupIndex in the same order as warehouseIds.
            List<double> warehouseIds = lotDtlList.Select(p => p.WarehouseId).Distinct().ToList();
            List<string> adjNos = invAdjController.GetInventoryAdjustNos(warehouseIds.Count);

            // The first reason of type KCTZ and the first KCTZ1 transaction are shared by every
            // adjust; either is null when none exists.
            var reason = reasonController.GetReasons(ReasonType.KCTZ).FirstOrDefault();
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(OrderType.KCTZ1)
                .FirstOrDefault();
            var invAdjustList = new EntityList<InventoryAdjust>();
            var invAdjustSns = new EntityList<InventoryAdjustSn>();
            int groupIndex = 0;
            
            // Serial numbers are checked before any adjust is built, so a mismatch stops the whole
            // call with nothing saved.
            var snLabels = labelSnService.GetLabelSnLocationDatas(countSns.Select(p => p.SN).ToList());
            ValidationSnState(snLabels, countSns);
            foreach (var groupId in warehouseIds) // 按仓库分组
            {
                var invAdjust = new InventoryAdjust
                {
                    No = adjNos[groupIndex],
                    OrderType = OrderType.KCTZ1,
                    Transaction = transaction,
                    Reason = reason,
                    TransDate = DateTime.Now,
                    WarehouseId = groupId,
                    AdjustState = AdjustState.Create,
                    SourceNo = bill.No,
                    SourceType = SourceType.Collect
                };
                invAdjust.GenerateId();
                // Detail line numbers restart at 1 for each warehouse's adjust.
                var index = 0;
                lotDtlList.Where(p => p.WarehouseId == groupId).ForEach(p =>
                {
                    index++;
                    var adjustDtl = new InventoryAdjustDetail();
                    // A back-library location replaces the counted location. Otherwise
                    // StorageLocationId must be set, because .Value throws on null; the same
                    // applies to OnhandState below. LotId is set for every line the caller passes
                    // in.
                    if (p.BackLibraryLoc.IsNotEmpty())
                    {
                        if (!locationsDic.ContainsKey(p.BackLibraryLoc))
                        {
                            throw new ValidationException("回库库位[{0}]不存在".L10nFormat(p.BackLibraryLoc));
                        }
                        var storageLocation = locationsDic.GetValue(p.BackLibraryLoc);
                        adjustDtl.StorageLocationId = storageLocation.Id;
                    }
                    else
                    {
                        adjustDtl.StorageLocationId = p.StorageLocationId.Value;
                    }

                    adjustDtl.LineNo = index.ToString();
                    adjustDtl.AdjustState = AdjustState.Create;
                    adjustDtl.ItemId = p.ItemId;
                    adjustDtl.LotId = p.LotId.Value;
                    adjustDtl.Lpn = p.Lpn;
                    adjustDtl.Qty = p.Qty;
                    adjustDtl.ActualQty = p.ActualCountQty;
                    // The recount quantity takes priority over the first count. For example, with
                    // book Qty 10, ActualCountQty 8 and SecondCountQty 9, AdjustQty is -1; without
                    // a recount it would be -2.
                    adjustDtl.AdjustQty = (p.SecondCountQty ?? p.ActualCountQty) - p.Qty;
                    adjustDtl.StorerCode = p.StorerCode;
                    adjustDtl.ProjectNo = p.ProjectNo;
                    adjustDtl.TaskNo = p.TaskNo;
                    adjustDtl.OnhandState = p.OnhandState.Value;
                    adjustDtl.ItemExtProp = p.ItemExtProp;
                    adjustDtl.ItemExtPropName = p.ItemExtPropName;
                    adjustDtl.Remark = p.Remark;
                    adjustDtl.GenerateId();
                    invAdjust.InventoryAdjustDetailList.Add(adjustDtl);
                });
                invAdjustList.Add(invAdjust);
                groupIndex++;
            }
            // All adjusts from every warehouse are saved in one repository call.
            RepositoryFactory.Save(invAdjustList);

            #region 序列号表数据保存
            RepositoryFactory.Save(invAdjustSns);
            #endregion
        }

        /// <summary>
        /// 校验盘点序列号与序列号状态表的数量和状态是否一致
        /// </summary>
        /// <param name="lableSns"></param>
        /// <param name="countSns"></param>
        private void ValidationSnState(List<LabelSnLocationData> lableSns, EntityList<StockCountSn> countSns)
        {
            // Only serial numbers marked abnormal go into this lookup. ToDictionary throws if the
            // same abnormal SN appears twice.
            var abSnDic = countSns.Where(p => p.Abnormality.IsNotEmpty()).Select(p=>p.SN).ToDictionary(p=>p);
            // An abnormal serial number must be InStorage or OutStorage in the label state data,
            // or the whole check fails.
            if (lableSns.Any(p => 
                        abSnDic.ContainsKey(p.Sn) 
                        && p.SNState != SNState.InStorage 
                        && p.SNState != SNState.OutStorage)) 
                throw new ValidationException("有异常的序列号在序列号状态表状态必须是入库或出库！".L10N());

            // Label entries are matched to the first count SN with the same value; label SNs
            // absent from the count are ignored.
            lableSns.ForEach(p =>
            {
                var countSn = countSns.FirstOrDefault(f => f.SN == p.Sn);
                if (countSn != null)
                {
                    if (countSn.Qty != p.Qty)
                    {
                        throw new ValidationException("盘点序列号[{0}]的数量与序列号状态表数量不一致！".L10nFormat(p.Sn));
                    }

                    // The recount state, when present, is compared instead of the first-count
                    // state. A line with neither state set makes .Value throw.
                    if (countSn.SecondCountSnState.HasValue)
                    {
                        if (countSn.SecondCountSnState.Value != p.SNState)
                            throw new ValidationException("盘点序列号[{0}]的复盘序列号状态与序列号状态表不一致！".L10nFormat(p.Sn));
                    }
                    else
                    {
                        if (countSn.SnState.Value != p.SNState)
                        {
                            throw new ValidationException("盘点序列号[{0}]的序列号状态与序列号状态表不一致！".L10nFormat(p.Sn));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 创建送货单
        /// </summary>
        private void CreateAsn(StockCount bill, List<StockCountDetail> emptyLotDtlList, ProcessModeViewModel model)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var packCtl = AppRuntime.Service.Resolve<PackageController>();

            // Lines are grouped by warehouse, storer, project number and task number, and one
            // receipt notice is built per group. The number of groups sets how many ASN numbers
            // are requested.
            List<Group<double, string, string, string>> groups = emptyLotDtlList.GroupBy(p =>
                new Group<double, string, string, string>(p.WarehouseId, p.StorerCode, p.ProjectNo, p.TaskNo)).Select(p =>
                new Group<double, string, string, string>(p.Key.WarehouseId, p.Key.StorerCode, p.Key.ProjectNo, p.Key.TaskNo))
                .ToList();

            List<string> asnNos = asnService.GetAsnNo(groups.Count);
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(OrderType.YSKSD)
                .FirstOrDefault();
            int groupIndex = 0;
            foreach (Group<double, string, string, string> group in groups) // 按仓库、货主、批号、作业号分组            
            {
                // Every line of a group is received into the staging location of the group's
                // warehouse, not its counted location.
                var slStage = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(group.WarehouseId);

                var asn = new Asn()
                {
                    No = asnNos[groupIndex],
                    EnterpriseId = model.EnterpriseId,
                    OrderType = OrderType.YSKSD,
                    Transaction = transaction,
                    WarehouseId = group.WarehouseId,
                    ProjectNo = group.ProjectNo,
                    TaskNo = group.TaskNo
                };
                // The shipper is the storer only when the code is neither empty nor "*" and an
                // enabled customer is found for it; otherwise code and name are both "*".
                if (!string.IsNullOrEmpty(group.StorerCode) && group.StorerCode != "*")
                {
                    var customer = AppRuntime.Service.Resolve<CustomerController>().GetEnableCustomer(group.StorerCode);
                    if (customer != null)
                    {
                        asn.ShipperCode = group.StorerCode;
                        asn.ShipperName = customer.Name;
                    }
                    else
                    {
                        asn.ShipperCode = "*";
                        asn.ShipperName = "*";
                    }
                }
                else
                {
                    asn.ShipperCode = "*";
                    asn.ShipperName = "*";
                }
                
                asn.DeliveryDate = DateTime.Now;
                asn.AsnState = AsnState.Create;
                asn.AsnSource = AsnSource.Collect;
                var lineNo = 0;
                // Lines are selected again by the same four values as the group key, so each line
                // lands in exactly one ASN.
                emptyLotDtlList.Where(p => p.WarehouseId == group.WarehouseId && p.StorerCode == group.StorerCode &&
                    p.ProjectNo == group.ProjectNo && p.TaskNo == group.TaskNo)
                    .ForEach(d =>
                    {
                        var asnDtl = new AsnDetail();
                        // ASN line numbers continue after the highest numeric count line number,
                        // padded to four digits. Non-numeric values are ignored, and an empty
                        // result counts as 0. For example, with a maximum of 12 the lines become
                        // "0013", "0014" and so on; lineNo is per group, so every group restarts
                        // at the same value.
                        asnDtl.LineNo = (bill.StockCountDetailList.Max(s => s.LineNo.ToInt32OrNull()).GetValueOrDefault()
                            + (++lineNo)).ToString("0000");
                        asnDtl.Item = AppRuntime.Service.Resolve<ItemController>().GetItem(d.ItemId);
                        // On a new detail the += assignments leave both receipt and plan quantity
                        // equal to the line's Qty.
                        asnDtl.ReceiptQty += d.Qty;
                        asnDtl.PlanQty += d.Qty;
                        asnDtl.StorerCode = group.StorerCode;
                        asnDtl.RequiredArrivalDate = DateTime.Now;
                        if (d.LotId > 0)
                            asnDtl.Lot = AppRuntime.Service.Resolve<StockCountController>().GetStockLots(d.LotId);
                        asnDtl.StorageLocationId = slStage.Id;
                        asnDtl.StorageAreaId = slStage.AreaId;
                        asnDtl.OnhandState = d.OnhandState.Value;
                        asnDtl.Lpn = d.Lpn;
                        asnDtl.GrossWeight = d.NetWeight;
                        asnDtl.NetWeight = d.NetWeight;
                        asnDtl.Volumn = d.Volume;
                        asnDtl.ProjectNo = d.ProjectNo;
                        asnDtl.TaskNo = d.TaskNo;
                        asnDtl.ItemExtProp = d.ItemExtProp;
                        asnDtl.ItemExtPropName = d.ItemExtPropName;
                        // This rewrites the count line's own remark, prefixing the count number
                        // and the count round to the existing text.
                        d.Remark ="[盘点-{0},第{1}盘:{2}]".L10nFormat(d.StockCount.No, d.CountTimes, d.Remark);
                        asn.AsnDetailList.Add(asnDtl);
                    });
                groupIndex++;
                // Each ASN is saved separately; any save error is rethrown as a
                // ValidationException whose message is the localized prefix plus the original
                // message.
                try
                {
                    RepositoryFactory.Save(asn);
                }
                catch (Exception e)
                {
                    throw new ValidationException("ASN送货单创建失败，".L10N() + e.Message);
                }
            }                                                   
        }
                
        /// <summary>
        /// 反审核时创建差异调整单
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="dtlList"></param>
        private void CreateDiffAdjustCount(StockCount bill, List<StockCountDetail> dtlList, ProcessModeViewModel model, EntityList<StockCountSn> countSns)
        {
            // The split is by whether LotId has a value, so every line goes to exactly one of the
            // two paths. Serial numbers are validated only inside CreateInventoryAdjust, so they
            // are checked only when at least one line has a lot.
            var lotDtlList = dtlList.Where(p => p.LotId.HasValue).ToList();
            if (lotDtlList.Count > 0)
            {
                CreateInventoryAdjust(bill, lotDtlList, countSns);
            }

            var emptyLotDtlList = dtlList.Where(p => !p.LotId.HasValue).ToList();
            if (emptyLotDtlList.Count > 0)
            {
                CreateAsn(bill, emptyLotDtlList, model);
            }
        }
    }
}
