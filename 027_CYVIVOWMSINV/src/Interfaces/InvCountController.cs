using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.INV.Dtos;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Services;
using CYVIVO.Api;
using CYVIVO.WMS.INV.Count;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.WMS.Inbound;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Count.PakageBalance;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Core.Packages;
using CYVIVO.ShipmentOrders;
using CYVIVO.CSM;
using CYVIVO.Rbac;
using CYVIVO.Common;
using CYVIVO.WMS.Controllers;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Labels;
using CYVIVO.RecheckingPreparation.Controllers;
using CYVIVO.WMS.INV.Count.Dtos;
using CYVIVO.WMS.INV.MoveInputSystem.Interface;
using CYVIVO.WMS.Outbound;
using CYVIVO.LES.Interface;
using CYVIVO.LES.Datas.InputObject.Shipping;
using CYVIVO.WMS.Outbound.Labels;
using CYVIVO.Inventory.ToolKit.Reporting;
using CYVIVO.Services;
using CYVIVO.JSON;
using CYVIVO.LES.Datas.ResultObject;
using CYVIVO.Core.Common;
using System.Net.Http;
using CYVIVO.Inventory.Result;
using CYVIVO.Inventory.Result.OutboundTally;
using CYVIVO.Inventory.Result.Counting;
using CYVIVO.WMS.CrossDock.CrossDockTask;
using CYVIVO.Inventory.Lock;
using CYVIVO.Core;
using CYVIVO.Base;
using CYVIVO.Resources;
using CYVIVO.Configurations;
using CYVIVO.WMS.Inbound.Enums;
using CYVIVO.Report;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Outbound.Interfaces.Dtos;
using CYVIVO.WMS.Outbound.Interfaces.Datas;
using CYVIVO.Recheck.Common;
using CYVIVO.Data.RandomCheck;
using CYVIVO.RecheckTask;
using CYVIVO.Inventory.Plans;
using CYVIVO.WMS.Outbound.Interfaces;
namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController: DomainController
    { 
        private const string NoExistUniqueTaskMsg = "匹配不到唯一的盘点任务！";

        /// <summary>
        /// 设置盘点扫描的返回值
        /// </summary>
        private void SetCountScanReturnData(EntityList<PackingLabelEx> lowLabels, string scanNo, List<CountScanReturnData> rstDatas)
        {
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            // If any label is serial-tracked, every row comes from serial-number location data,
            // one row per serial record. Otherwise there is one row per label.
            if (lowLabels.Any(p => p.IsSequence))
            {
                List<string> sns = lowLabels.Select(p => p.No).Distinct().ToList();
                List<LabelSnLocationData> labelSnLocDatas = packingLabelSnService.GetLabelSnLocationDatas(sns, null);

                // One serial in a state other than in stock, distribution, out stock or
                // to-returned rejects the whole scan.
                if (labelSnLocDatas.Any(p => p.SNState != SNState.InStock && p.SNState != SNState.Distribution 
                            && p.SNState != SNState.OutStock && p.SNState != SNState.ToReturned))
                    throw new ValidationException("扫描标签:[{0}]的最下级条码在序列号状态表不存在,或状态不是入库、分配、出库、待退之一".L10nFormat(scanNo));

                List<double> itemIds = labelSnLocDatas.Select(p => p.ItemId).Distinct().ToList();
                Dictionary<double, Item> itemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id);
                List<double> locIds = labelSnLocDatas.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
                Dictionary<double, StorageLocation> locDic = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(locIds).ToDictionary(p => p.Id);

                labelSnLocDatas.ForEach(p =>
                {
                    // Rows are matched to labels by serial number equal to label No. If several
                    // labels share a No, the first one's extended property, lot and quantity are
                    // used.
                    PackingLabelEx packingLabel = lowLabels.FirstOrDefault(t => t.No == p.Sn);
                    CountScanReturnData data = new CountScanReturnData
                    {
                        ScanNo = scanNo,
                        Sn = p.Sn,
                        ItemId = p.ItemId,
                        ItemExtProp = packingLabel.ItemExtProp,
                        ItemExtPropName = packingLabel.ItemExtPropName,
                        ItemUnit = packingLabel.ItemUnitName,
                        LotCode = packingLabel.Lot,
                        Lpn = p.Lpn,
                        StorerCode = p.StorerCode,
                        ProjectNo = p.ProjectNo,
                        TaskNo = p.TaskNo,
                        OnhandState = (int)p.OnhandState,
                        Qty = packingLabel.Qty
                    };

                    // A missing item or location leaves its code and name fields unset and does
                    // not fail the scan.
                    Item item;
                    if (itemDic.TryGetValue(p.ItemId, out item))
                    {
                        data.ItemCode = item.Code;
                        data.ItemName = item.Name;
                    }

                    StorageLocation loc;
                    if (p.StorageLocationId.HasValue && locDic.TryGetValue(p.StorageLocationId.Value, out loc))
                    {
                        data.LocationCode = loc.Code;
                    }
                    rstDatas.Add(data);
                });
            }
            else
            {
                lowLabels.ForEach(p =>
                {
                    rstDatas.Add(new CountScanReturnData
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

        [ApiService("按任务盘点：获取任务组数据")]
        [return: ApiReturn("返回任务组集合：List<TaskGroupData>")]
        public virtual List<TaskGroupData> GetTaskGroupDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("查询关键字")] string keyword, [ApiParameter("日期")] string queryDate, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize)
        {
            TaskGroupController taskGroupController = AppRuntime.Service.Resolve<TaskGroupController>();
            TaskController taskController = AppRuntime.Service.Resolve<TaskController>();
            StockCountController stockCountController = AppRuntime.Service.Resolve<StockCountController>();
            keyword = ToolController.ConvertKeyword(keyword);
            List<TaskGroupData> results = new List<TaskGroupData>();
            List<TaskManagement> effectTasks = new List<TaskManagement>();
            GetEffectTaskManagers(warehouseId, effectTasks);
            // No effective tasks means no group can qualify, so the group query is skipped.
            if (effectTasks.Count == 0)
                return results;
            // Only tasks with a positive group id limit the group query to their groups.
            List<double> effectTaskGroupids = effectTasks.Where(p => p.TaskGroupId > 0).Select(p => p.TaskGroupId.Value).Distinct().ToList();
            System.Linq.Expressions.Expression<Func<TaskGroup, bool>> effectTaskGroupIdexp = ExpressionEx.CreateContainsExpression<TaskGroup>(effectTaskGroupids, "x", "Id");
            EntityList<TaskGroup> taskGroups = taskGroupController.GetTaskGroupDatas(warehouseId, (p) =>
            {
                // Groups whose count bill is finished or closed are dropped here, before paging;
                // the check at 213 also drops groups with no open tasks after paging, so a page
                // can hold fewer than pageSize groups.
                p.LeftJoin<StockCount>((x, y) => x.BillId == y.Id && x.BillNo == y.No).Where<StockCount>((x, y) => y.State != CountState.Finished && y.State != CountState.Close);
                if (!keyword.IsNullOrEmpty())
                {
                    p.Where(p2 =>
                        p2.No.Contains(keyword)
                        || p2.BillNo.Contains(keyword)
                        || p2.StorageArea.Code.Contains(keyword)
                        || p2.StorageArea.Name.Contains(keyword)
                        || p2.StorageLocation.Code.Contains(keyword)
                        || p2.StorageLocation.Name.Contains(keyword)
                    );
                }
                if (!queryDate.IsNullOrEmpty())
                {
                    DateTime date;
                    // Parsed with the current culture. Any time part is dropped below, so the
                    // filter covers the whole day, from midnight inclusive to the next midnight
                    // exclusive.
                    if (!DateTime.TryParse(queryDate, out date))
                    {
                        throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                    }
                    p.Where(p2 => p2.ReleaseDate >= date.Date && p2.ReleaseDate < date.Date.AddDays(1));
                }

                p.Where(effectTaskGroupIdexp);
            }, new PagingInfo(pageNumber, pageSize));
            List<double> taskGroupIds = taskGroups.Select(p => p.Id).Distinct().ToList();
            EntityList<TaskManagement> tasks = taskController.GetTaskByGroupIds(warehouseId, taskGroupIds);
            List<string> billNos = taskGroups.Select(p => p.BillNo).Distinct().ToList();
            // ToDictionary throws if two stock counts share a No.
            var countDataDict = stockCountController.GetStockCounts(billNos).ToDictionary(p => p.No);

            taskGroups.ForEach(data =>
            {
                TaskGroupData item = new TaskGroupData();
                item.TaskGroupId = data.Id;
                item.No = data.No;
                item.BillNo = data.BillNo;
                // Every returned group must have a ReleaseDate; Value throws otherwise.
                item.ReleasDate = data.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
                item.CountTypeValue = data.OrderType;
                item.CountType = data.OrderType.ToLabel();
                item.CountDimensionValue = data.CountDimension;
                item.CountDimension = data.CountDimension.ToLabel();
                item.AreaId = data.StorageAreaId;
                item.AreaCode = data.StorageAreaId.HasValue ? data.StorageAreaCode : string.Empty;
                item.LocCode = data.StorageLocationId.HasValue ? data.StorageLocationCode : string.Empty;
                // Counts only tasks of this group and bill. For example, 5 tasks with 3 finished
                // or closed give CountQty 5 and NoCountQty 2. A group with NoCountQty 0 is not
                // returned.
                item.CountQty = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id).ToList().Count();
                var finishTasks = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id && (p.State == TaskState.Finished || p.State == TaskState.Close)).ToList();
                item.NoCountQty = item.CountQty - finishTasks.Count();

                StockCount countData;
                countDataDict.TryGetValue(data.BillNo, out countData);
                // One group whose bill is missing fails the whole listing, not just that group.
                if (countData == null) throw new ValidationException("盘点单[{0}]不存在".L10nFormat(data.BillNo));
                if (countData.State != CountState.Finished && countData.State != CountState.Close &&  item.NoCountQty > 0)
                    results.Add(item);
            });

            return results;
        }

        [ApiService("按任务盘点：获取盘点任务")]
        [return: ApiReturn("返回待盘点任务：CountTaskData")]
        public virtual List<CountTaskData> GetTaskDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("任务组Id")] double taskGroupId, [ApiParameter("任务号")] double? taskId,[ApiParameter("盘点细度")] int type, [ApiParameter("查询关键字")] Keywords keywords, [ApiParameter("是否复盘")]bool reCount = false)
        {
            List<CountTaskData> rstData = new List<CountTaskData>();

            List<TaskManagement> countTasks = AppRuntime.Service.Resolve<TaskController>().GetTaskManagementData(OperationType.PDPD, warehouseId, taskGroupId, taskId, reCount, (p) =>
            {
                if (type != 0)
                    p.Where(x => (int)x.CountType == type);

                //查询条件
                if (!keywords.Keyword.IsNullOrEmpty())
                {
                    p.Where(x =>
                        x.TaskNo.Contains(keywords.Keyword) ||
                        x.ItemCode.Contains(keywords.Keyword) ||
                        x.ItemName.Contains(keywords.Keyword));
                }
            });

            // Unlike the group listing, an empty result here is an error rather than an empty
            // list.
            if (countTasks.Count == 0)
                throw new ValidationException("查询不到任务数据,请检查输入的数据!".L10N());

            List<double> itemIds = countTasks.Where(p => p.ItemId.HasValue).Select(p=>p.ItemId.Value).Distinct().ToList();
            var itemDict = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId, p => p);
            var countBillDict = AppRuntime.Service.Resolve<StockCountController>().GetStockCounts(countTasks.Select(p => p.BillId).Distinct().ToList()).ToDictionary(p => p.Id);

            foreach (var task in countTasks)
            {
                StockCount countBill = null;
                if (countBillDict.ContainsKey(task.BillId))
                    countBill = countBillDict[task.BillId];
                else
                    throw new ValidationException("盘点单[{0}]不存在".L10nFormat(task.BillNo));

                // Details that already have a second count quantity are skipped, so such tasks are
                // not offered for counting again.
                var countBillDtl = countBill.StockCountDetailList.FirstOrDefault(p => p.Id == task.BillDtlId);
                if (countBillDtl.SecondCountQty.HasValue)
                    continue;
                CountTaskData data = new CountTaskData();
                data.TaskId = task.Id;
                data.TaskNo = task.No;
                data.ItemId = task.ItemId;
                data.ItemCode = task.ItemCode;
                data.ItemName = task.ItemName;
                data.SpecificationModel = task.ItemSpecificationModel;
                data.ItemManagerName = task.ItemManagerName;
                data.UnitCode = task.ItemUnitName;
                data.Qty = task.Qty;
                data.Lot = task.SuggestLotCode;
                data.FromAreaCode = task.FromAreaCode;
                data.FromLocCode = task.SuggestFromLocCode;
                data.FromLpn = task.SuggestFromLpn;
                data.ProjectNo = task.ProjectNo;
                data.StorerCode = task.StorerCode;
                data.Task_No = task.TaskNo;
                data.BillId = task.BillId;
                data.BillDtlId = task.BillDtlId;
                data.ActualCountQty = task.ActualQty;
                // Only the first count range of the bill decides the blind, dynamic, force-scan
                // and confirm flags. With no range all of them are false.
                var countRange = countBill.StockCountRangeList.FirstOrDefault();
                data.IsDynamicOnhand = countRange == null ? false : countRange.IsDynamicOnhand;
                data.IsBlindCount = countRange == null ? false : countRange.IsBlindCount;
                if (countRange != null)
                {
                    // Blind count wins over dynamic on-hand, so a range with both flags still
                    // shows "***". With no range at all the quantity text is empty.
                    if (countRange.IsBlindCount)
                        data.StrQty = "***";
                    else if (countRange.IsDynamicOnhand)
                        data.StrQty = this.GetQty(warehouseId, task.BillDtlId);
                    else
                        data.StrQty = task.Qty.ToString();
                }
                else
                {
                    data.StrQty = string.Empty;
                }
                data.IsForceScan = countRange == null ? false : countRange.IsForceScan;
                data.IsConfirmQty = countRange == null ? false : countRange.IsConfirmQty;
                data.IsLocation = false;
                ItemStockData item = null;
                // A task without an item looks up id 0. IsSerialNumber is only set for serial
                // items, and IsLocation is true only when the serial model is Lpn.
                if(itemDict.TryGetValue(task.ItemId.GetValueOrDefault(),out item)&&item!=null&& item.IsSerialNumber.GetValueOrDefault())
                {
                    data.IsSerialNumber = item.IsSerialNumber;
                    if (item.SerialModel == SerialModel.Lpn)
                        data.IsLocation = true;
                }
                // A null on-hand state is sent as 0.
                data.OnhandState = countBillDtl.OnhandState.HasValue? (int)countBillDtl.OnhandState.Value:0;
                data.OnhandStateShow = countBillDtl.OnhandState.ToLabel();
                data.ItemExtProp = task.ItemExtPropName;
                data.ItemExtPropName = task.ItemExtPropName;
                data.CountTaskNo = countBillDtl.TaskNo;
                rstData.Add(data);
            }

            return rstData;
        }

        [ApiService("按任务盘点：LotDefault获取扩展属性")]
        [return: ApiReturn("返回待盘点任务：ExtensionData")]
        public virtual List<ItemExtendPropData> GetLotExtProp([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("物料编码")] string itemCode)
        {
            // Only on-hand rows in this warehouse for this item code and the lot coded
            // "LotDefault" are considered.
            var onhands = Query<LotLpnOnhand>().Join<Item>((lo, i) => lo.ItemId == i.Id&&i.Code== itemCode).Join<Lot>((lo,l)=>lo.LotId==l.Id&&l.Code== "LotDefault").Where(p => p.WarehouseId == warehouseId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // No such rows means the lot is not one of this item's lots, and that is reported as
            // an error.
            if (onhands.Count <= 0)
                throw new ValidationException("LotDefault不是物料{0}的批次".L10nFormat(itemCode));
            // Returns each distinct item and extended property pair once, however many LPN rows
            // hold it.
            return onhands.GroupBy(p => new { p.ItemId, p.ItemExtProp, p.ItemExtPropName }).Select(p => new ItemExtendPropData() { ItemId = p.Key.ItemId, ItemExtProp = p.Key.ItemExtProp, ItemExtPropName = p.Key.ItemExtPropName }).ToList();
        }
    }
}
