/*
 * Builds the data that a count screen shows. SetCountScanReturnData turns the lowest-level labels
 * of one scanned label into result rows. GetTaskDatas lists the count tasks still open for a
 * warehouse and task group. GetLotExtProp lists the extension properties that an item holds under
 * its LotDefault lot. GetTaskDatas filters tasks through a query callback handed to
 * TaskController, then joins each task to its stock count bill and item stock settings to decide
 * how the quantity is shown and what must be scanned.
 */
#region Using System Libraries
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Count.Enums;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Labels;
#endregion

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController : DomainController
    {
        #region 错误提示语
        #endregion

        /// <summary>
        /// 设置盘点扫描数据
        /// </summary>
        /// <param name="lowLabels"></param>
        /// <param name="scanNo"></param>
        /// <param name="rstDatas"></param>
        private void SetCountScanReturnData(EntityList<PackingLabelEx> lowLabels, string scanNo, List<CountScanReturnData> rstDatas)
        {
            var labelSnService = this.Service.Resolve<PackingLabelSnService>();
            // One sequence label is enough to send the whole list down the serial path. Output
            // rows then come from the serial-number records returned for the label numbers, not
            // from the labels themselves.
            if (lowLabels.Any(p => p.IsSequence))
            {
                // Label numbers are used as serial numbers here, and Distinct keeps a repeated
                // label from being looked up twice.
                var snList = lowLabels.Select(p => p.No).Distinct().ToList();

                var labelSns = labelSnService.GetLabelSnLocationDatas(snList);
                // Only serials that are on hand, allocated, shipped or waiting for return may be
                // counted. One serial in any other state rejects the whole scan, and the message
                // names the scanned label rather than the serial.
                if (labelSns.Any(p=>p.SNState!= SNState.Onhand && p.SNState != SNState.Allocated && p.SNState != SNState.Shipped && p.SNState != SNState.ToReturn))
                    throw new ValidationException("扫描标签:[{0}]的最下级条码在序列号状态表不存在,或状态不是入库、分配、出库、待退之一".L10nFormat(scanNo));
                //物料
                var itemIds = labelSns.Select(p => p.ItemId).Distinct().ToList();
                // Items and locations are fetched once for all serials and keyed by Id, so the
                // loop below does dictionary lookups instead of one query per serial.
                var itemDic = this.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id);
                //库位
                var locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
                var locDic = this.Service.Resolve<WarehouseController>().GetStorageLocations(locIds).ToDictionary(p => p.Id);
                labelSns.ForEach(p =>
                {
                    // Pairs the serial record with the label of the same number to take the unit,
                    // lot, extension property and quantity from the label.
                    var label = lowLabels.FirstOrDefault(t => t.No == p.Sn);
                    var data = new CountScanReturnData()
                    {
                        ScanNo = scanNo,

                        Sn = p.Sn,
                        ItemId = p.ItemId,
                        ItemExtProp = label.ItemExtProp,
                        ItemExtPropName = label.ItemExtPropName,
                        ItemUnit = label.ItemUnitName,
                        LotCode = label.Lot,
                        Lpn = p.Lpn,
                        StorerCode = p.StorerCode,
                        ProjectNo = p.ProjectNo,
                        TaskNo = p.TaskNo,
                        OnhandState = (int)p.OnhandState,
                        Qty = label.Qty
                    };
                    Item item;
                    // Item code and name stay empty when the item Id is not in the dictionary,
                    // rather than failing.
                    if (itemDic.TryGetValue(p.ItemId, out item))
                    {
                        data.ItemCode = item.Code;
                        data.ItemName = item.Name;
                    }
                    StorageLocation loc;
                    // Serials without a storage location, or whose location was not returned, get
                    // no location code.
                    if (p.StorageLocationId.HasValue && locDic.TryGetValue(p.StorageLocationId.Value, out loc))
                    {
                        data.LocationCode = loc.Code;
                    }
                    rstDatas.Add(data);
                });
            }
            else
            {
                // Non-sequence labels carry their own item data, so each label becomes one row
                // with no location, LPN, storer or task lookups.
                lowLabels.ForEach(p =>
                {
                    rstDatas.Add(new CountScanReturnData()
                    {
                        ScanNo = scanNo,

                        Sn = p.No,
                        ItemId = p.ItemId.Value,
                        ItemCode = p.ItemCode,
                        ItemName = p.ItemName,
                        ItemExtProp = p.ItemExtProp,
                        ItemExtPropName = p.ItemExtPropName,
                        ItemUnit = p.ItemUnitName,
                        LotCode = p.Lot,
                        Qty = p.Qty
                    });
                });
            }
        }

        /// <summary>
        /// 按任务盘点：获取盘点任务
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="taskGroupId">任务组Id</param>
        /// <param name="taskId">任务号</param>
        /// <param name="type">盘点细度</param>
        /// <param name="keywords">查询关键字</param>
        /// <param name="reCount">是否复盘</param>
        /// <returns>返回待盘点任务：CountTaskData</returns>
        [ApiService("按任务盘点：获取盘点任务")]
        [return: ApiReturn("返回待盘点任务：CountTaskData")]
        public virtual List<CountTaskData> GetTaskDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("任务组Id")] double taskGroupId, [ApiParameter("任务号")] double? taskId, [ApiParameter("盘点细度")] int type, [ApiParameter("查询关键字")] Keywords keywords, [ApiParameter("是否复盘")] bool reCount = false)
        {
            var taskController = this.Service.Resolve<TaskController>();

            var countDatas = new List<CountTaskData>();

            //根据当前登录库区、用户获取任务
            var tasks = taskController.GetTaskManagementData(OperationType.Count, warehouseId, taskGroupId, taskId, reCount, q =>
            {
                // The callback shapes the task query by joining each task to its item, suggested
                // source location and source area, so the filters below can match on item and
                // location code or name.
                var eeu = q.LeftJoin<Items.Item>((x, y) => x.ItemId == y.Id)
                    .LeftJoin<StorageLocation>((x, y) => x.SuggestFromLocId == y.Id)
                    .LeftJoin<StorageArea>((x, y) => x.FromAreaId == y.Id);

                // CountType.All applies no filter. Area counts match the source area Id exactly,
                // and location counts match a fragment of the location code or name. Any other
                // type is treated as an item count.
                if (!type.Equals((int)CountType.All))
                {
                    if (type.Equals((int)CountType.AreaCountType))
                    {
                        eeu.Where((x, y, z) => x.FromAreaId == keywords.AreaId);//区盘
                    }
                    else if (type.Equals((int)CountType.LocationCountType))
                    {
                        eeu.Where((x, y, z) => z.Code.Contains(keywords.SourceLocCode) || z.Name.Contains(keywords.SourceLocCode));//库位盘
                    }
                    else
                    {
                        // An item count always filters on the item code fragment. The location,
                        // lot, extension property and LPN filters are added only when their
                        // keyword is non-empty, and each narrows the result further. For example,
                        // ItemCode "A1" with Lpn "P9" keeps tasks whose item code or name contains
                        // "A1" and whose suggested LPN contains "P9".
                        eeu.Where((x, y, z) => y.Code.Contains(keywords.ItemCode) || y.Name.Contains(keywords.ItemCode));//品类盘点
                        if (!keywords.SourceLocCode.IsNullOrEmpty())
                        {
                            eeu.Where((x, y, z) => z.Code.Contains(keywords.SourceLocCode) || z.Name.Contains(keywords.SourceLocCode));//库位盘
                        }
                        if (!keywords.SourceLot.IsNullOrEmpty())
                        {
                            // A lot keyword matches either the suggested lot code or the suggested
                            // source lot code.
                            eeu.Where((x, y, z) => x.SuggestLotCode.Contains(keywords.SourceLot) || x.SuggestSrcLotCode.Contains(keywords.SourceLot));
                        }
                        if (!keywords.ExtProp.IsNullOrEmpty())
                        {
                            eeu.Where((x, y, z) => x.ItemExtPropName.Contains(keywords.ExtProp) || x.ItemExtProp.Contains(keywords.ExtProp));
                        }
                        if (!keywords.Lpn.IsNullOrEmpty())
                        {
                            eeu.Where((x, y, z) => x.SuggestFromLpn.Contains(keywords.Lpn));
                        }
                    }
                }
            });

            // An empty task list is reported as an error, not returned as an empty result.
            if (tasks.Count == 0)
                throw new ValidationException("查询不到任务数据,请检查输入的数据!".L10N());

            // Item stock data and stock count bills are loaded in bulk before the loop. Tasks
            // without an item Id are left out of the item lookup, and later fall back to Id 0.
            var itemIds = tasks.Where(p => p.ItemId.HasValue).Select(p => p.ItemId.Value).Distinct().ToList();
            var itemDataDict = this.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId, p => p);
            var countDict = this.Service.Resolve<StockCountController>().GetStockCounts(tasks.Select(p => p.BillId).Distinct().ToList()).ToDictionary(p => p.Id);
            foreach (var task in tasks)
            {
                StockCount count = null;
                // Every task must point at a count bill that was found. A missing bill stops the
                // whole call, and the message names its bill number.
                if (countDict.ContainsKey(task.BillId))
                    count = countDict[task.BillId];
                else
                    throw new ValidationException("盘点单[{0}]不存在".L10nFormat(task.BillNo));
                var detail = count.StockCountDetailList.FirstOrDefault(p => p.Id == task.BillDtlId);
                // A detail line that already has a second count quantity is finished, so its task
                // is not offered again.
                if (detail.SecondCountQty != null)
                    continue;
                var taskData = new CountTaskData();
                taskData.TaskId = task.Id;
                taskData.TaskNo = task.No;
                taskData.ItemId = task.ItemId ?? 0;
                taskData.ItemCode = task.ItemCode;
                taskData.ItemName = task.ItemName;
                taskData.SpecificationModel = task.ItemSpecificationModel;
                taskData.ItemManagerName = task.ItemManagerName;
                taskData.UnitCode = task.ItemUnitName;
                taskData.Qty = task.Qty;
                taskData.Lot = task.SuggestLotCode;
                taskData.FromAreaCode = task.FromAreaCode;
                taskData.FromLocCode = task.SuggestFromLocCode;
                taskData.FromLpn = task.SuggestFromLpn;
                taskData.ProjectNo = task.ProjectNo;
                taskData.StorerCode = task.StorerCode;
                taskData.Task_No = task.TaskNo;
                taskData.BillId = task.BillId;
                taskData.BillDtlId = task.BillDtlId;
                taskData.ActualCountQty = task.ActualQty;

                // Only the first range row of the bill sets the blind, dynamic, forced-scan and
                // confirm-quantity flags. With no range row, all four are false.
                var countRange = count.StockCountRangeList.FirstOrDefault();
                taskData.IsDynamicOnhand = countRange != null && countRange.IsDynamicOnhand;
                taskData.IsBlindCount = countRange != null && countRange.IsBlindCount;
                if (countRange != null)
                {
                    // Blind count is checked first, so a range that is both blind and dynamic
                    // still shows "***" and hides the quantity. A dynamic range shows the value
                    // from GetQty for the detail line. Otherwise the task quantity is shown as
                    // text, and with no range the text is empty.
                    if (countRange.IsBlindCount)
                        taskData.StrQty = "***";
                    else if (countRange.IsDynamicOnhand)
                        taskData.StrQty = GetQty(warehouseId, task.BillDtlId);
                    else
                        taskData.StrQty = task.Qty.ToString();
                }
                else
                {
                    taskData.StrQty = string.Empty;
                }
                taskData.IsForceScan = countRange != null && countRange.IsForceScan;
                taskData.IsConfirmQty = countRange != null && countRange.IsConfirmQty;

                taskData.IsLocation = false;
                ItemStockData stockData = null;
                // For non-serial items, IsSerialNumber is left unset and IsLocation stays false.
                // An item with no stock data entry is treated as non-serial.
                if (itemDataDict.TryGetValue(task.ItemId.GetValueOrDefault(), out stockData) && stockData != null && stockData.IsSerialNumber.GetValueOrDefault()) //序列号
                {
                    taskData.IsSerialNumber = stockData.IsSerialNumber;
                    //库位序列号需要先扫库位
                    if (stockData.SerialModel == SerialModel.IdSn)
                        taskData.IsLocation = true;
                }
                // A detail without an onhand state is sent as 0.
                taskData.OnhandState = detail.OnhandState.HasValue ? (int)detail.OnhandState.Value : 0;
                taskData.OnhandStateShow = detail.OnhandState.ToLabel();
                // The extension property value and name are both taken from the task.
                taskData.ItemExtProp = task.ItemExtProp;
                taskData.ItemExtPropName = task.ItemExtPropName;
                taskData.CountTaskNo = detail.TaskNo;
                countDatas.Add(taskData);
            }
            return countDatas;
        }

        /// <summary>
        /// 按任务盘点：LotDefault获取扩展属性
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="itemCode">物料编码</param>
        /// <returns>返回待盘点任务：ExtensionData</returns>
        [ApiService("按任务盘点：LotDefault获取扩展属性")]
        [return: ApiReturn("返回待盘点任务：ExtensionData")]
        public virtual List<ItemExtendPropData> GetLotExtProp([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("物料编码")] string itemCode)
        {
            // Reads the LPN on-hand rows for the given item code in the given warehouse whose lot
            // code is the literal LotDefault, with view properties loaded.
            var lpnOnhands = Query<LotLpnOnhand>().Join<Item>((x, y) => x.ItemId == y.Id && y.Code == itemCode)
                .Join<Lot>((x, y) => x.LotId == y.Id && y.Code == "LotDefault")
                .Where(p => p.WarehouseId == warehouseId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            // No such rows means the item has no LotDefault stock in this warehouse, and this is
            // reported as an error.
            if (lpnOnhands.Count == 0)
                throw new ValidationException("LotDefault不是物料{0}的批次".L10nFormat(itemCode));

            // Grouping by item, extension property and property name returns each distinct
            // combination once. For example, three on-hand rows where two share property P1 give
            // two entries.
            var datas = lpnOnhands.GroupBy(p => new { p.ItemId, p.ItemExtProp, p.ItemExtPropName })
                                    .Select(p => new ItemExtendPropData() { ItemId = p.Key.ItemId, ItemExtProp = p.Key.ItemExtProp, ItemExtPropName = p.Key.ItemExtPropName }).ToList();

            return datas;
        }
    }
}
