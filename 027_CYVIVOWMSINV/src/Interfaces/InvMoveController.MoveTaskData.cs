/*
 * Serves the handheld move-by-task screens with four read endpoints. One lists pending move tasks
 * a page at a time, with keyword, label and date filters. One loads a single task after checking
 * its state against the current user, and one returns on-hand rows to move. The last checks a
 * scanned package label against a source location and an on-hand record, then expands the label
 * into its lowest-level labels. Each endpoint reads from task, label, item and stock services and
 * copies the results into transfer objects; the ownership checks use AppRuntime.IdentityId.
 */
namespace CYVIVO.WMS.INV.Interfaces
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Newtonsoft.Json;

	using CYVIVO;
	using CYVIVO.Core;
	using CYVIVO.Api;
	using CYVIVO.Domain;
	using CYVIVO.Domain.Validation;
	using CYVIVO.Services;

	using CYVIVO.Warehouses;
	using CYVIVO.Items;
	using CYVIVO.Packages;
	using CYVIVO.Rbac;
	using CYVIVO.ShipPlan;
	
	using CYVIVO.Inventory.Task;
	using CYVIVO.Inventory.Onhands;
	using CYVIVO.Inventory.Commom;

	using CYVIVO.WMS;
	using CYVIVO.WMS.Common;
	using CYVIVO.WMS.Labels;
	using CYVIVO.WMS.WorkFlow;

	using CYVIVO.WMS.INV.Move;
	using CYVIVO.WMS.INV.Interfaces.Datas;
    using CYVIVO.EventMessages.WMS.Inv;
using AppRuntime = CYVIVO.AppRuntime;

    public partial class InvMoveController : DomainController, IInvMove
    {
		[ApiService("按任务移动：获取移动任务")]
		[return: ApiReturn("返回待移动任务集合：List<MoveTaskData>")]
		public virtual List<MoveTaskData> GetInvMoveTaskDatas([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("查询关键字")]string keyword, [ApiParameter("日期")]string queryDate, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            var taskService = this.Service.Resolve<TaskController>();
            var itemExtService = this.Service.Resolve<ItemExtController>();

            PackingLabelEx label = null;
            // A non-empty keyword is first tried as a packing label; when that lookup yields a
            // label, the task query filters on the label's item, extension property and lot
            // instead of searching text.
            if (keyword.IsNotEmpty()) label = this.Service.Resolve<PackingLabelExService>().GetPackingLabel(keyword);

            var results = new List<MoveTaskData>();
            var likulist = Query<StorageLocation>().Where(p => p.Area.IsAllowManualGrounding == false && p.WarehouseId == warehouseId).ToList();
            var likuIds= new List<double?>();
            likulist.Select(f => f.Id).ForEach(p => { likuIds.Add(p); });

            var taskManagements = taskService.GetTaskManagements(OperationType.Move, warehouseId, query =>
            {

                if (label == null)
                {
                    // The joins let one keyword match the task number, the bill number, the item
                    // code or name, or the suggested source location's code or name.
                    query.LeftJoin<Item>((x, y) => x.ItemId == y.Id)
                      .LeftJoin<StorageLocation>((t, s) => t.SuggestFromLocId == s.Id); ;
                    // Reassigns the keyword parameter that the lambda captured; if the converted
                    // keyword is empty, no text filter is added.
                    keyword = CYVIVO.WMS.Common.ToolController.ConvertKeyword(keyword);
                    if (!keyword.IsNullOrEmpty())
                        query.Where<Item, StorageLocation>((p, m, s) =>
                            p.No.Contains(keyword) || p.BillNo.Contains(keyword) ||
                            m.Code.Contains(keyword) || m.Name.Contains(keyword) ||
                            s.Code.Contains(keyword) || s.Name.Contains(keyword));
                }
                else
                {
                    // Label branch: the task must have exactly the label's item and extension
                    // property, and its suggested lot must have the label's lot code.
                    query.Where(p => p.ItemId == label.ItemId && p.ItemExtProp == label.ItemExtProp);
                    query.LeftJoin<Lot>((x, l) => x.SuggestLotId == l.Id).Where((x, l) => l.Code == label.Lot);
                }

                if (!queryDate.IsNullOrEmpty())
                {
                    DateTime reqDate;
                    // A date that does not parse is rejected with a validation error rather than
                    // being ignored.
                    if (!DateTime.TryParse(queryDate, out reqDate))
                        throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));

                    // Half-open day window: a queryDate with any time of day keeps tasks released
                    // from that day's midnight up to, but not including, the next midnight.
                    query.Where(p => p.ReleaseDate >= reqDate.Date && p.ReleaseDate < reqDate.Date.AddDays(1));
                }

                // Released and assigned tasks are listed for everyone, but a task in execution
                // only for the user who claimed it. The assigned operator list is not checked
                // here, though GetMoveTaskData checks it.
                query.Where(p => p.State == TaskState.Release || p.State == TaskState.Assign || (p.State == TaskState.Execute && p.GetById == AppRuntime.IdentityId));
                query.Where(p => !likuIds.Contains(p.SuggestFromLocId)&&!likuIds.Contains(p.SuggestToLocId));

            }, new PagingInfo(pageNumber, pageSize));

            // Stock settings for the page's distinct items, keyed by ItemId, decide the serial
            // flags below; this reads e.Item.Id, so every task's Item must be loaded.
            var itemStockDic = itemExtService.GetItemStockData(taskManagements.Select(p => p.Item.Id).Distinct().ToList()).ToDictionary(p => p.ItemId);
            taskManagements.OrderBy(p => p.Level).ThenBy(p => p.State).ThenBy(p => p.ReleaseDate).ForEach(e =>
            {
                MoveTaskData taskss = new MoveTaskData();
                taskss.TaskId = e.Id;
                taskss.TaskNo = e.No;
                taskss.BillId = e.BillId;
                taskss.BillDtlId = e.BillDtlId;
                taskss.BillNo = e.BillNo;
                // Expects each task to have a release date; .Value throws if it is null.
                taskss.ReleaseDate = e.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
                taskss.ItemCode = e.ItemCode;
                taskss.ItemName = e.ItemName;
                taskss.SpecificationModel = e.ItemSpecificationModel;
                taskss.UnitCode = e.ItemUnitName;
                taskss.Qty = e.Qty;
                taskss.Lot = e.SuggestLot?.Code;
                taskss.FromLocCode = e.SuggestFromLocCode;
                taskss.FromLpn = e.SuggestFromLpn;
                taskss.ToLocCode = e.SuggestToLocCode;
                taskss.ToLpn = e.SuggestToLpn;
                taskss.Level = (int)e.Level;
                taskss.IsLocation = false;
                taskss.ItemExtProp = e.ItemExtProp;
                taskss.ItemExtPropName = e.ItemExtPropName;
                taskss.StorerCode = e.StorerCode;
                taskss.ProjectNo=e.ProjectNo;
                taskss.Task_No = e.TaskNo;
                taskss.OnhandState = e.OnhandState;
                // An item with no stock record, or with an unset IsSerialNumber, is reported as
                // not serial. When IsSerialNumber is set to false and the model is DeviceType,
                // IsLocation still becomes true.
                if (itemStockDic.ContainsKey(e.ItemId.Value) && itemStockDic[e.ItemId.Value].IsSerialNumber.HasValue)
                {
                    if (itemStockDic[e.ItemId.Value].SerialModel == CYVIVO.WMS.Common.SerialModel.DeviceType)
                    {
                        taskss.IsLocation = true;
                    }
                    taskss.IsSerialNumber = itemStockDic[e.ItemId.Value].IsSerialNumber.Value;
                }
                else
                    taskss.IsSerialNumber = false;
                results.Add(taskss);
            });
            return results;
        }

		[ApiService("按任务移动：获取移动任务")]
		[return: ApiReturn("返回按任务移动数据：MoveTaskData")]
		public virtual MoveTaskData GetMoveTaskData([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("任务Id")]double taskId)
        {
            // Loaded with view properties, so the code, name and unit fields read below are
            // filled.
            var taskManagement = RF.GetById<TaskManagement>(taskId, new EagerLoadOptions().LoadWithViewProperty());
            if (taskManagement == null) throw new ValidationException("任务不存在".L10N());
            // Only Release, Assign and Execute tasks can be opened; any other state is rejected.
            if (taskManagement.State != TaskState.Release && taskManagement.State != TaskState.Assign && taskManagement.State != TaskState.Execute)
                throw new ValidationException("任务:[{0}]状态不是释放、指定、执行中".L10nFormat(taskManagement.No));
            // An assigned task must list the current user among its operators.
            if (taskManagement.State == TaskState.Assign && !taskManagement.OperatorList.Any(p => p.EmployeeId == AppRuntime.IdentityId))
                throw new ValidationException("任务:[{0}]状态是指定,但指定操作人清单不包含当前登录账户".L10nFormat(taskManagement.No));
            // A task in execution must have been claimed by the current user.
            if (taskManagement.State == TaskState.Execute && taskManagement.GetById != AppRuntime.IdentityId)
                throw new ValidationException("任务:[{0}]状态是执行中,但任务领取人不是当前登录账户".L10nFormat(taskManagement.No));

            var result = new MoveTaskData();
            result.TaskId = taskManagement.Id;
            result.TaskNo = taskManagement.No;
            result.ReleaseDate = taskManagement.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
            result.ItemId = taskManagement.ItemId.Value;
            result.ItemCode = taskManagement.ItemCode;
            result.ItemName = taskManagement.ItemName;
            result.SpecificationModel = taskManagement.ItemSpecificationModel;
            result.UnitCode = taskManagement.ItemUnitName;
            result.Lot = taskManagement.SuggestLotCode;
            result.FromLocCode = taskManagement.SuggestFromLocCode;
            result.FromLpn = taskManagement.SuggestFromLpn;
            result.ToLocCode = taskManagement.SuggestToLocCode;
            result.ToLpn = taskManagement.SuggestToLpn;
            result.Level = (int)taskManagement.Level;
            result.BillId = taskManagement.BillId;
            result.BillNo = taskManagement.BillNo;
            result.BillDtlId = taskManagement.BillDtlId;
            result.BillDtlLineNo = taskManagement.BillDtlNo;
            result.SecondBillDtlNo = taskManagement.SecondBillDtlNo;
            result.ItemExtProp = taskManagement.ItemExtProp;
            result.ItemExtPropName = taskManagement.ItemExtPropName;
            result.FromLpn = taskManagement.SuggestFromLpn;
            result.Task_No = taskManagement.No;
            result.ProjectNo = taskManagement.ProjectNo;
            result.StorerCode = taskManagement.StorerCode;
            result.OnhandState = taskManagement.OnhandState;
            result.OnhandStateStr = taskManagement.OnhandState.ToLabel();
            result.Qty = taskManagement.Qty;
            result.ActualFromLoc = taskManagement.ActualFromLocCode;
            result.ActualFromLpn = taskManagement.ActualFromLpn;
            // The move bill detail supplies the on-hand record to move from; the task's BillDtlId
            // is expected to point to an existing InventoryMoveDetail.
            var billdetail = RF.GetById<InventoryMoveDetail>(taskManagement.BillDtlId);
            result.LotLpnOnhandId = billdetail.LotLpnOnhandId;
            return result;
        }

		[ApiService("按任务移动：获取待库存移动的数据")]
		[return: ApiReturn("返回待库存移动数据集合：List<InvMoveAndAllocateData>")]
		public virtual List<InvMoveAndAllocateData> GetInvOnhandMoveDatas([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("关键查询")]KeyWordData keyword, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            // Overwrites whatever QtyType the caller sent, so this endpoint always queries on-hand
            // quantity. The caller's KeyWordData object is changed too.
            keyword.QtyType = (int)QtyType.OnhandQty;
            var results = GetInventoryDatas(warehouseId, keyword, pageNumber, pageSize);
            return results;
        }

		[ApiService("按任务移动：扫描标签")]
		[return: ApiReturn("返回标签数据：List<ScanLabelData>")]
		public virtual List<ScanInvLabelData> GetScanMoveLabelNoData([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("标签条码")]string scanNo, [ApiParameter("来源库位")]double locId, [ApiParameter("库存Id")]double onhandId)
        {
            var labelService = this.Service.Resolve<PackingLabelSnService>();
            var labelExService = this.Service.Resolve<PackingLabelExService>();


            // The scanned code must resolve to a label base record.
            var labelData = labelExService.GetLabelBaseData(scanNo);
            if (labelData == null)
                throw new ValidationException("扫描标签:[{0}]不存在或已作废".L10nFormat(scanNo));

            // A label with a parent package number is nested inside another package and is
            // refused; only outermost labels can be scanned here.
            if (labelData.PackageNo.IsNotEmpty())
                throw new ValidationException("扫描标签:[{0}]上级条码:[{1}]不为空".L10nFormat(scanNo, labelData.PackageNo));

            // The label must carry a single item; labels with no item or with mixed packing are
            // refused.
            if (labelData.ItemId.HasValue == false || labelData.IsMixPacking) //如果为混包条码
                throw new ValidationException("扫描标签:[{0}]不能是混包条码".L10nFormat(scanNo));


            // Expands the scan to its lowest-level labels; their numbers key the serial location
            // lookup.
            var labelLowestDatas = labelExService.GetLowestLabelBaseDataExts(scanNo);
            var scanNos = labelLowestDatas.Select(p => p.No).Distinct().ToList();

            var snLocationDatas = labelService.GetLabelSnLocationDatas(scanNos);

            var itemService = this.Service.Resolve<ItemExtController>();
            var itemstock = itemService.GetItemStockData(labelData.ItemId.Value);
            // A missing stock record counts as not serial-managed.
            bool isSerialNumber = itemstock?.IsSerialNumber ?? false;

            if (isSerialNumber)
            {
                // For DeviceType serial items, every lowest label needs serial location rows, all
                // in Finished state and all at the given source location, and the scanned label
                // must not already appear in the packing assignment table.
                if (itemstock.SerialModel == WMS.Common.SerialModel.DeviceType)
                {
                    if (!snLocationDatas.Any())
                        throw new ValidationException("扫描标签:[{0}]的最下级条码不存在序列号状态表".L10nFormat(scanNo));
                    if (snLocationDatas.Any(p => p.SNState != SNState.Finished))
                        throw new ValidationException("扫描标签:[{0}]的最下级条码在序列号状态表不是入库状态".L10nFormat(scanNo));
                    if (snLocationDatas.Any(p => p.StorageLocationId != locId))
                        throw new ValidationException("扫描标签:[{0}]的最下级条码的库位和前端所传的来源库位不一致".L10nFormat(scanNo));

                    var packingLabelAssign = this.Service.Resolve<PackingLabelAssignController>().GetPackingAssign(scanNo);
                    if (packingLabelAssign != null)
                        throw new ValidationException("扫描标签:[{0}]不能在包装分配表存在".L10nFormat(scanNo));
                }
            }

            var datas = new List<ScanInvLabelData>();
            // These distinct lists filter the on-hand lookup. Items, lots and extension properties
            // come from the labels; storer, on-hand state, project, task number and LPN come from
            // the serial location rows.
            var itemIDs = labelLowestDatas.Select(p => p.ItemId.Value).Distinct().ToList();
            var lotCodes = labelLowestDatas.Select(p => p.Lot).Distinct().ToList();
            var itemExtProps = labelLowestDatas.Where(p => p.ItemExtProp.IsNotEmpty()).Select(p => p.ItemExtProp).Distinct().ToList();
            var storerCodes = snLocationDatas.Select(p => p.StorerCode).Distinct().ToList();
            var onhandStates = snLocationDatas.Select(p => p.OnhandState).Distinct().ToList();
            var projects = snLocationDatas.Select(p => p.ProjectNo).Distinct().ToList();
            var taskNos = snLocationDatas.Select(p => p.TaskNo).Distinct().ToList();
            var lpns = snLocationDatas.Select(p => p.Lpn).Distinct().ToList();

            // The lookup is limited to the single source location locId.
            EntityList<LotLpnOnhand> lotLpnOnhands = this.Service.Resolve<InvOnhandController>().GetLotLpnOnhandByItemIds(warehouseId, itemIDs, storerCodes, new List<double> { locId }, lpns, onhandStates, projects, taskNos, itemExtProps, lotCodes);
            // The onhandId sent by the client must be one of the matching on-hand rows, otherwise
            // the scan is rejected.
            if (!lotLpnOnhands.Any(p => p.Id == onhandId))
                throw new ValidationException("未找到库存".L10N());

            // Item master records give the code and name; only positive item ids are looked up,
            // and an item that is not found leaves ItemCode and ItemName null.
            var itemDic = this.Service.Resolve<ItemController>().GetItemList(labelLowestDatas.Where(a => a.ItemId > 0).Select(p => p.ItemId.Value).Distinct().ToList()).ToDictionary(p => p.Id, p => p);
            labelLowestDatas.ForEach(p =>
            {
                Item item = itemDic.GetValue(p.ItemId);
                // One row for each lowest-level label; a missing package rule or packing type
                // becomes 0.
                datas.Add(new ScanInvLabelData()
                {
                    ScanNo = scanNo,
                    Sn=p.No,
                    ItemId = p.ItemId.Value,
                    ItemCode = item?.Code,
                    ItemExtProp = p.ItemExtProp,
                    ItemName= item?.Name,
                    ItemExtPropName = p.ItemExtPropName,
                    LotCode = p.Lot,
                    Qty = p.Qty,
                    ItemPkgRuleId = p.ItemPackageRuleId ?? 0,
                    ItemTypeId = p.PackingTypeId ?? 0
                });
            });
            return datas;

        }
    }
}
