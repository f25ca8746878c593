/*
 * Turns a scanned packing-label barcode into inspection rows, one for each matching lot/LPN
 * on-hand record. GetScanInspLabelDatas first checks the label and its lowest-level child labels.
 * It then loads item stock settings and, for sequence labels, serial-number location records, and
 * asks GetInspLotLpnOnhands for candidate on-hand rows. When type is 1 each row is filtered, and
 * every kept row goes to one of two builders that append a ScanInspLabelData to the shared result
 * list. The non-serial builder takes its detail lines from the lowest labels, while the serial
 * builder takes them from serial-number records and resolves item and location names through
 * lookup dictionaries.
 */
using System;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Core.Common;
using CYVIVO.Rbac;
using CYVIVO.WMS.INV.Inspection;
using CYVIVO.ShipPlan;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CYVIVO.Inventory;
using CYVIVO.Common;
using System.Resources;
using System.Data;
using CYVIVO.WorkFlow.Base;
using CYVIVO.EventMessages;
using CYVIVO.LES;
using CYVIVO.Recheck.Common.ItemRecheck;
using CYVIVO.Packages;

namespace CYVIVO.WMS.INV.Inspection
{
    public partial class InspectionController : DomainController,IIqcRecheck
    {

        #region 获取扫描标签

        /// <summary>
        /// 扫描报检：扫描标签
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="scanNo">标签条码</param>
        /// <param name="locId">来源库位</param>
        /// <param name="type">操作类型</param>
        /// <returns>返回扫描标签数据：List<ScanInspLabelData></returns>
        [ApiService("扫描报检：扫描标签")]
        [return: ApiReturn("返回扫描标签数据：List<ScanInspLabelData>")]
        public virtual List<ScanInspLabelData> GetScanInspLabelDatas([ApiParameter("仓库Id")] double warehouseId,
            [ApiParameter("标签条码")] string scanNo,
            [ApiParameter("来源库位")] double locId,
            [ApiParameter("操作类型")] int type)
        {
            var labelSnService = Service.Resolve<PackingLabelSnService>();
            var labelExService = Service.Resolve<PackingLabelExService>();
            var itemExtController = Service.Resolve<ItemExtController>();

            LabelBaseData label = labelExService.GetLabelBaseData(scanNo);
            if (label == null)
            {
                throw new ValidationException("扫描标签条码:[{0}]不存在或已作废".L10nFormat(scanNo));
            }
            // Only a top-level label is accepted; a label that already belongs to a parent package
            // is rejected.
            if (label.PackageNo.IsNotEmpty())
            {
                throw new ValidationException("扫描标签条码:[{0}]存在上级条码:[{1}]".L10nFormat(scanNo, label.PackageNo));
            }
            List<LabelEagerData> lowLabels = labelExService.GetLowestLabelEagerDatas(scanNo);
            // A lowest label with a null or non-positive item id is allowed only when it is marked
            // as mixed packing; any other empty label stops the scan.
            if (lowLabels.Any(p => p.ItemId is null or <= 0 && !p.IsMixPacking))
            {
                throw new ValidationException("扫描标签条码:[{0}]存在最下级标签是空标签(物料=空，是否混包=False)".L10nFormat(scanNo));
            }
            // Labels with a null item id are left out and duplicates are removed, so stock data is
            // fetched once per item.
            var itemIds = lowLabels.Where(p => p.ItemId != null).Select(p => p.ItemId.Value).Distinct().ToList();

            // These per-item settings (serial model, batch and serial flags, warning period,
            // recheck program) drive the location check, the type 1 filter and the choice of
            // builder below.
            var stocks = itemExtController.GetItemStockData(itemIds);
            var labelSns = new List<LabelSnLocationData>();
            // Serial-number records are loaded only when at least one lowest label is a sequence
            // label; otherwise labelSns stays empty and the serial builder finds no detail lines.
            if (lowLabels.Any(p => p.IsSequence))
            {
                var noList = lowLabels.Select(p => p.No).ToList();
                // The lookup uses every lowest label number, not only those of the sequence
                // labels.
                labelSns.AddRange(labelSnService.GetLabelSnLocationDatas(noList));
                if (!labelSns.Any())
                {
                    throw new ValidationException("扫描标签条码:[{0}]关联的最下级包装不存在序列号状态表中".L10nFormat(scanNo));
                }
                // One record in any state other than In rejects the whole scan.
                if (labelSns.Any(p => p.SNState != SNState.In))
                {
                    throw new ValidationException("扫描标签条码:[{0}]关联的最下级包装不是入库状态".L10nFormat(scanNo));
                }
            }
            // A source location is required as soon as any item's serial model is not
            // SerialModel.Location; locId may be zero or negative only when every item uses that
            // model.
            if (stocks.Any(p => p.SerialModel != SerialModel.Location) && locId <= 0)
            {
                throw new ValidationException("来源库位不能为空".L10N());
            }

            // Candidate on-hand rows are chosen from the labels, serial records, stock settings,
            // warehouse, source location and operation type.
            EntityList<LotLpnOnhand> inspLotLpnOnhands = GetInspLotLpnOnhands(lowLabels, labelSns, stocks, warehouseId,
                itemIds, locId, type);

            if (!inspLotLpnOnhands.Any())
            {
                throw new ValidationException("扫描标签条码:[{0}]关联的最下级包装未找到库存".L10nFormat(scanNo));
            }

            var result = new List<ScanInspLabelData>();
            foreach (LotLpnOnhand onhand in inspLotLpnOnhands)
            {
                // stock is null when no stock data was returned for the on-hand item.
                var stock = stocks.FirstOrDefault(t => t.ItemId == onhand.ItemId);
                #region 判断最大复检次数和最大提前期预警时间
                // For type 1, with EarlyWarnPeriod 30, a row whose LotAtt02 is 45 days ahead is
                // skipped because it is later than now plus 30 days. A row with LotAtt05 of 4 and
                // MaxRecheckCount 3 is skipped, while 3 is kept.
                if (type == 1)
                {
                    if (onhand.LotAtt02.HasValue && onhand.LotAtt02.Value > DateTime.Now.AddDays((double)stock.EarlyWarnPeriod.GetValueOrDefault()))
                        continue;
                    var itemRecheckProgram = stock.ItemRecheckProgram;
                    // Without a recheck program the limit stays 0, so any row with a positive
                    // LotAtt05 is skipped.
                    decimal maxcount = 0;
                    if (itemRecheckProgram != null)
                        maxcount = itemRecheckProgram.MaxRecheckCount;
                    if (onhand.LotAtt05.GetValueOrDefault() > maxcount)
                        continue;
                }
                #endregion

                // Only a missing stock entry or an unset IsSerialNumber uses label details; a set
                // value, whether true or false, goes to the serial builder.
                if (stock == null || stock.IsSerialNumber == null)
                {
                    GetNoSerialInspLabelData(scanNo, locId, lowLabels, onhand, stock, result);
                }
                else
                {
                    GetSerialInspLabelData(scanNo, locId, labelSns, onhand, stock, result);
                }
            }

            // Every on-hand row can be skipped by the type 1 filter even though rows were found,
            // so this separate check reports that nothing met the conditions.
            if (!result.Any())
            {
                throw new ValidationException("扫描标签条码:[{0}]未找到符合条件的数据".L10nFormat(scanNo));
            }

            return result;
        }

        /// <summary>
        /// Appends one inspection row for an on-hand record whose detail lines come from the lowest
        /// labels that match its item, extended property and lot.
        /// </summary>
        private void GetNoSerialInspLabelData(string scanNo, double locId, List<LabelEagerData> lowLabels, LotLpnOnhand onhand, ItemStockData stock,
            List<ScanInspLabelData> datas)
        {
            // The location test compares the on-hand row with locId, not with the label. When the
            // row sits at another location the list is empty, and the row is still added with no
            // detail lines.
            List<LabelEagerData> labels = lowLabels.Where(p => p.ItemId == onhand.ItemId &&
                                                               p.ItemExtProp == onhand.ItemExtProp &&
                                                               p.Lot == onhand.LotCode &&
                                                               onhand.StorageLocationId == locId
            ).ToList();

            // Header fields are copied from the on-hand row. Each detail line uses the label
            // number as Sn, and its flags come from the stock settings, all false when stock is
            // null.
            var data = new ScanInspLabelData {
                ScanNo = scanNo,
                LotLpnOnhandId = onhand.Id,
                ItemCode = onhand.ItemCode,
                ItemName = onhand.ItemName,
                ItemExtProp = onhand.ItemExtProp,
                ItemExtPropName = onhand.ItemExtPropName,
                ItemSpecificationModel = onhand.ItemSpecificationModel,
                ItemUnitName = onhand.UnitName,
                LocationId = onhand.StorageLocationId,
                LocationCode = onhand.StorageLocationCode,
                LotCode = onhand.LotCode,

                AvailableQty = onhand.AvailableQty,
                AllottedQty = onhand.AllottedQty,
                Lpn = onhand.Lpn,
                Qty = onhand.Qty,
                OnhandState = onhand.State.ToLabel(),
                ProjectNo = onhand.ProjectNo,
                StorerCode = onhand.StorerCode,
                TaskNo = onhand.TaskNo,
                SnDataList = labels.Select(t => new SnDataBaseContainsPro {
                    IsBatch = stock?.IsBatch ?? false,
                    IsSerialNumber = stock?.IsSerialNumber ?? false,
                    IsLocation = stock != null && stock.IsSerialNumber == true &&
                                 stock.SerialModel == SerialModel.Location,
                    ItemCode = t.ItemCode,
                    ItemExtProp = t.ItemExtProp,
                    ItemExtPropName = t.ItemExtPropName,
                    ItemName = t.ItemName,
                    LotCode = t.Lot,
                    Qty = t.Qty,
                    Sn = t.No
                }).ToList()
            };

            datas.Add(data);
        }

        /// <summary>
        /// Appends one inspection row for an on-hand record whose detail lines are the
        /// serial-number records that match it.
        /// </summary>
        private void GetSerialInspLabelData(string scanNo, double locId, IList<LabelSnLocationData> labelSns, LotLpnOnhand onhand,
            ItemStockData stock, List<ScanInspLabelData> datas)
        {
            List<LabelSnLocationData> labels = new();
            // For items using SerialModel.Location each record must match the on-hand row on every
            // key, including its own location and LPN.
            if (stock != null && stock.IsSerialNumber == true && stock.SerialModel == SerialModel.Location)
            {
                labels.AddRange(labelSns.Where(p => p.ItemId == onhand.ItemId &&
                                                    p.ItemExtProp == onhand.ItemExtProp &&
                                                    p.Lot == onhand.LotCode &&
                                                    p.StorageLocationId == onhand.StorageLocationId &&
                                                    p.Lpn == onhand.Lpn &&
                                                    p.StorerCode == onhand.StorerCode &&
                                                    p.ProjectNo == onhand.ProjectNo &&
                                                    p.TaskNo == onhand.TaskNo &&
                                                    p.OnhandState == onhand.State
                ).ToList());
            }
            else
            {
                // In this branch LPN is not compared, and location is checked as locId against the
                // on-hand row. An on-hand row outside the scanned location therefore gets no
                // detail lines.
                labels.AddRange(labelSns.Where(p => p.ItemId == onhand.ItemId
                                                    && p.ItemExtProp == onhand.ItemExtProp
                                                    && p.Lot == onhand.LotCode
                                                    && locId == onhand.StorageLocationId
                                                    && p.StorerCode == onhand.StorerCode
                                                    && p.ProjectNo == onhand.ProjectNo
                                                    && p.TaskNo == onhand.TaskNo
                                                    && p.OnhandState == onhand.State
                ).ToList());
            }

            // Only positive location ids are looked up, and the dictionary stays empty when there
            // are none, so no lookup call is made for an empty list.
            var locIds = labels.Where(p => p.StorageLocationId > 0)
                .Select(p => p.StorageLocationId!.Value).Distinct().ToList();
            var locDic = new Dictionary<double, EntityBaseData>();
            if (locIds.Any())
            {
                locDic = Service.Resolve<WarehouseController>().GetLocationBaseDataDic(locIds);
            }

            var itemids = labels.Select(p => p.ItemId).Distinct().ToList();
            // Detail-line item code, name and unit come from this dictionary keyed by each
            // record's item id, not from the on-hand row.
            var itemDic = Service.Resolve<ItemController>().GetItemBaseDataDic(itemids);
            // The header is filled as in the non-serial builder. Each detail line also carries the
            // record's LPN, warehouse, owner, project, task, state label and the location code
            // taken from locDic.
            var data = new ScanInspLabelData {
                ScanNo = scanNo,
                LotLpnOnhandId = onhand.Id,
                ItemCode = onhand.ItemCode,
                ItemName = onhand.ItemName,
                ItemExtProp = onhand.ItemExtProp,
                ItemExtPropName = onhand.ItemExtPropName,
                ItemSpecificationModel = onhand.ItemSpecificationModel,
                ItemUnitName = onhand.UnitName,
                LocationId = onhand.StorageLocationId,
                LocationCode = onhand.StorageLocationCode,
                LotCode = onhand.LotCode,

                AvailableQty = onhand.AvailableQty,
                AllottedQty = onhand.AllottedQty,
                Lpn = onhand.Lpn,
                Qty = onhand.Qty,
                OnhandState = onhand.State.ToLabel(),
                ProjectNo = onhand.ProjectNo,
                StorerCode = onhand.StorerCode,
                TaskNo = onhand.TaskNo,
                SnDataList = labels.Select(t => new SnDataBaseContainsPro {
                    IsBatch = stock?.IsBatch ?? false,
                    IsSerialNumber = stock?.IsSerialNumber ?? false,
                    IsLocation = stock != null && stock.IsSerialNumber == true &&
                                 stock.SerialModel == SerialModel.Location,
                    ItemCode = itemDic[t.ItemId].Code,
                    ItemExtProp = t.ItemExtProp,
                    ItemExtPropName = t.ItemExtPropName,

                    ItemName = itemDic[t.ItemId].Name,
                    LotCode = t.Lot,
                    Qty = t.Qty,
                    Lpn = t.Lpn,
                    Sn = t.Sn,
                    StorageLocationCode = t.StorageLocationId == null ? null : locDic[t.StorageLocationId.Value].Code,
                    UnitName = itemDic[t.ItemId].UnitName,
                    WarehouseId = t.WarehouseId,
                    StorerCode = t.StorerCode,
                    ProjectNo = t.ProjectNo,
                    TaskNo = t.TaskNo,
                    Status = t.OnhandState.ToLabel()
                }).ToList()
            };

            // The row is added even when no serial record matched, leaving SnDataList empty.
            datas.Add(data);
        }

        #endregion
    }
}
