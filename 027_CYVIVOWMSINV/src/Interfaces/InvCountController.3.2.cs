using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO;
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Api;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;

namespace CYVIVO.WMS.INV.Interfaces
{
  public partial class InvCountController : DomainController
  {

    #region 按任务盘点

    [ApiService("按任务盘点：获取任务组数据")]
    [return: ApiReturn("返回任务组数据：List<TaskGroupInfo>")]
    public virtual List<TaskGroupInfo> GetCountTaskGroupInfo(
    [ApiParameter("单据Id")] double billId,
    [ApiParameter("仓库Id")] double warehouseId,
    [ApiParameter("查询关键字")] string keyword,
    [ApiParameter("日期")] string queryDate,
    [ApiParameter("页号")] int pageNumber,
    [ApiParameter("页码")] int pageSize)
    {
      var result = new List<TaskGroupInfo>();
      var taskGroupController = AppRuntime.Service.Resolve<TaskGroupController>();
      keyword = ToolController.ConvertKeyword(keyword);
      var taskGroups = taskGroupController.GetTaskGroupDatas(warehouseId, p =>
      {
        // These filters run inside the paged query, so paging applies to the filtered groups.
        p.Where(v => v.BillId == billId);
        if (!keyword.IsNullOrEmpty())
        {
          p.Where(v => v.No.Contains(keyword) || v.StorageLocation.Code.Contains(keyword) || v.StorageLocation.Name.Contains(keyword));
        }
        if (!queryDate.IsNullOrEmpty())
        {
          DateTime tmpDate;
          if (DateTime.TryParse(queryDate, out tmpDate) == false)
          {
            throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
          }
          // Only the calendar day of the parsed date is used. It is a half-open range from
          // midnight up to the next midnight, so "2024-03-05 15:00" matches every group released
          // on that day.
          p.Where(v => v.ReleaseDate >= tmpDate.Date && v.ReleaseDate < tmpDate.Date.AddDays(1));
        }
      }, new PagingInfo(pageNumber, pageSize));
      // Task counts are loaded for the groups on this page only, in one call.
      var taskGroupIds = taskGroups.Select(p => p.Id).Distinct().ToList();
      var tasks = AppRuntime.Service.Resolve<TaskController>().GetTaskByGroupIds(warehouseId, taskGroupIds);
      taskGroups.ForEach(data =>
      {
        var info = new TaskGroupInfo();
        info.TaskGroupId = data.Id;
        info.TaskGroupNo = data.No;
        // Cancelled tasks count as done. CountQty and NoCountQty together cover every task of the
        // group on this bill.
        info.CountQty = tasks.Where(p => p.BillNo == data.BillNo &&
                                    p.TaskGroupId == data.Id && (p.State == TaskState.Completed || p.State == TaskState.Canceled)).ToList().Count;
        info.NoCountQty = tasks.Where(p => p.BillNo == data.BillNo &&
                                    p.TaskGroupId == data.Id && p.State != TaskState.Completed && p.State != TaskState.Canceled).ToList().Count;

        // Area groups show the area code and, if an enabled area exists, the code of its first
        // enabled location. Warehouse and storer groups show the warehouse code, and all others
        // show the location code.
        if (data.CountDimension == CountDimension.Area)
        {
          info.CountDimension = data.StorageAreaCode;
          var storageAreas = AppRuntime.Service.Resolve<WarehouseController>().GetAreaList(codes: new List<string> { data.StorageAreaCode });
          if (storageAreas.Any())
          {
            var storageArea = storageAreas.FirstOrDefault(t => t.State == Domain.State.Enabled);
            if (storageArea != null)
            {
              var storageLocations = AppRuntime.Service.Resolve<WarehouseController>().GetEnableAreaStorageLocations(storageArea.Id);
              info.LocCode = storageLocations.FirstOrDefault()?.Code;
            }
          }
        }
        else if (data.CountDimension == CountDimension.Warehouse || data.CountDimension == CountDimension.Storer)
        {
          info.CountDimension = data.WarehouseCode;
        }
        else
        {
          info.CountDimension = data.StorageLocationCode;
        }


        result.Add(info);
      });
      return result;
    }

    [ApiService("按任务盘点：获取任务列表数据")]
    [return: ApiReturn("返回任务组数据：List<InvCountDtlInfo>")]
    public virtual List<InvCountDtlInfo> GetInvCountDtlInfo(
    [ApiParameter("任务组Id")] double taskGroupId,
    [ApiParameter("扫描标签")] string scanNo,
    [ApiParameter("是否复盘")] bool isReCount = false)
    {
      var data = new List<InvCountDtlInfo>();
      var taskGroup = taskGroupId.GetById<TaskGroup>();
      if (taskGroup == null)
        throw new ValidationException("任务组数据不存在".L10N());
      var itemIds = new List<double>();
      // The scanned text is first tried as an item code. If no item matches, it is treated as a
      // label and resolved to the items of its lowest-level labels. A scan that resolves to no
      // item returns an empty list instead of every task.
      if (scanNo.IsNotEmpty())
      {
        var item = AppRuntime.Service.Resolve<ItemController>().GetItem(scanNo);
        if (item != null)
          itemIds.Add(item.Id);
        else
        {
          var lowestLabelBaseDataExt = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(scanNo);
          itemIds = lowestLabelBaseDataExt.Select(p => p.ItemId.Value).Distinct().ToList();
        }
        if (!itemIds.Any())
          return data;
      }
      var bill = taskGroup.BillId.GetById<StockCount>(new EagerLoadOptions().LoadWithViewProperty());
      var tasks = AppRuntime.Service.Resolve<TaskController>().GetBillTaskManagements(bill.OrderType, taskGroup.BillId, p =>
      {
        p.Where(t => t.TaskGroupId == taskGroupId);
        if (itemIds.Any())
          p.Where(v => itemIds.Contains(v.ItemId.Value));
        if (isReCount)
        {
          p.Where(t => t.State == TaskState.Completed);
        }
        else
        {
          // In a first count, a task is listed if it is not started, already started, or hung up
          // by the current user; hung tasks of other users stay hidden. A recount lists only
          // completed tasks.
          p.Where(t => t.State == TaskState.NoStart || t.State == TaskState.HasStarted || (t.State == TaskState.Hanging && t.GetById == AppRuntime.IdentityId));
        }
      });
      var range = bill.StockCountRangeList.FirstOrDefault();
      var invCountDtls = bill.StockCountDetailList.ToList();
      foreach (var task in tasks)
      {
        // The task group's count dimension decides which task field must match the group:
        // warehouse for warehouse or storer counts, area for area counts, and suggested location
        // for location, custom and goods counts. Other dimensions apply no scope check.
        if (taskGroup.CountDimension == CountDimension.Warehouse || taskGroup.CountDimension == CountDimension.Storer)
        {
          if (task.FromWarehouseId != taskGroup.WarehouseId)
            continue;
        }
        else if (taskGroup.CountDimension == CountDimension.Area)
        {
          if (task.FromAreaId != taskGroup.StorageAreaId)
            continue;
        }
        else if (taskGroup.CountDimension == CountDimension.Location ||
          taskGroup.CountDimension == CountDimension.Custom ||
          taskGroup.CountDimension == CountDimension.Goods)
        {
          if (task.SuggestFromLocId != taskGroup.StorageLocationId)
            continue;
        }
        // Started tasks are shown only to employees in their operator list, so two handhelds do
        // not work the same task.
        if (task.State == TaskState.HasStarted)
        {
          if (!task.OperatorList.Any(t => t.EmployeeId == AppRuntime.IdentityId))
            continue;
        }
        var invCountDtl = new InvCountDtlInfo();
        SetCountTaskData(invCountDtl, task, bill, range, isReCount, taskGroup, invCountDtls);
        data.Add(invCountDtl);
      }
      return data;
    }

    private void SetCountTaskData(InvCountDtlInfo data, TaskManagement task, StockCount bill, StockCountRange range,
                                 bool isReCount, TaskGroup taskGroup, List<StockCountDetail> invCountDtls)
    {
      data.BillNo = bill.No;
      data.LineNo = task.BillDtlNo;
      data.TaskNo = task.No;
      data.LotCode = task.SuggestLotCode;
      if (range != null)
      {
        // A blind count hides the expected quantity with "***". A dynamic on-hand count reads the
        // current quantity instead of the task quantity. With no range the quantity is left empty.
        if (range.IsBlindCount)
        {
          data.Qty = "***";
        }
        else if (range.IsDynamicOnhand)
        {
          data.Qty = GetQty(taskGroup.WarehouseId, task.BillDtlId);
        }
        else
        {
          data.Qty = task.Qty.ToString();
        }
      }
      else
      {
        data.Qty = string.Empty;
      }
      data.ActQty = task.ActualQty ?? 0;
      // On a recount, a line counts as done once its detail has a second count quantity. On a
      // first count it is done once the task is completed.
      if (isReCount)
      {
        var invCountDtl = invCountDtls.FirstOrDefault(t => t.Id == task.BillDtlId);
        if (invCountDtl == null)
        {
          data.IsCount = false;
        }
        else
        {
          data.IsCount = invCountDtl.SecondCountQty.HasValue;
        }
      }
      else
      {
        data.IsCount = task.State == TaskState.Completed;
      }
      data.ItemCode = task.ItemCode;
      data.ItemName = task.ItemName;
    }


    [ApiService("按任务盘点：获取扫描标签最底层数据")]
    [return: ApiReturn("返回扫描标签最底层数据：List<CountScanReturnData>")]
    public virtual List<CountScanReturnData> GetCountScanLabelData(
    [ApiParameter("扫描标签")] string scanNo,
    [ApiParameter("是否新增盘盈")] bool isNewAdd,
    [ApiParameter("扫码点数")] bool isScanQty = false)
    {
      // A label must be scanned, and it must exist and not be void, before its contents are
      // resolved.
      if (!scanNo.IsNotEmpty())
      {
        throw new ValidationException("扫描标签不能为空".L10N());
      }
      var labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(scanNo);
      if (labelBaseData == null)
      {
        throw new ValidationException("扫描标签:[{0}]不存在或已作废".L10nFormat(scanNo));
      }
      var result = new List<CountScanReturnData>();
      var packingLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(scanNo, new EagerLoadOptions().LoadWithViewProperty());

      // New surplus entries without quantity scanning return only the first lowest-level label.
      // With quantity scanning, mixed packing is rejected at the scanned label.
      if (isNewAdd && !isScanQty)
      {
        var packingLabel = packingLabels.FirstOrDefault();
        result.Add(new CountScanReturnData
        {
          ScanNo = scanNo,
          Sn = packingLabel.No,
          ItemId = packingLabel.ItemId ?? 0,
          ItemCode = packingLabel.ItemCode,
          ItemName = packingLabel.ItemName,
          ItemExtProp = packingLabel.ItemExtProp,
          ItemExtPropName = packingLabel.ItemExtPropName,
          ItemUnit = packingLabel.ItemUnitName,
          LotCode = packingLabel.Lot,
          Qty = packingLabel.Qty,
        });
      }

      if (isNewAdd && isScanQty)
      {
        if (labelBaseData.IsMixPacking)
        {
          throw new ValidationException("扫描标签:[{0}]不能是混包".L10nFormat(scanNo));
        }
        SetCountScanReturnData(packingLabels, scanNo, result);

      }

      // For existing tasks with quantity scanning, scrapped lowest-level labels are dropped. Every
      // remaining one must be single-item and have an item, otherwise the whole scan is rejected.
      if (!isNewAdd && isScanQty)
      {
        var list = packingLabels.Where(p => !p.IsScrapped).AsEntityList();
        if (!list.Any())
        {
          throw new ValidationException("扫描标签:[{0}]的最下级条码都已作废".L10nFormat(scanNo));
        }
        if (list.Any(p => (p.IsMixPacking) || p.ItemId == null || p.ItemId <= 0))
        {
          throw new ValidationException("扫描标签:[{0}]的最下级条码不能是混包，并且要有物料".L10nFormat(scanNo));
        }
        SetCountScanReturnData(list, scanNo, result);

      }
      return result;
    }

    [ApiService("按任务盘点：获取盘点任务")]
    [return: ApiReturn("返回待盘点任务：CountTaskData")]
    public virtual CountTaskData GetCountTaskDataByScanNo(
    [ApiParameter("仓库Id")] double warehouseId,
    [ApiParameter("任务组Id")] double taskGroupId,
    [ApiParameter("扫描标签")] string scanNo,
    [ApiParameter("是否复盘")] bool isRecount)
    {
      if (!scanNo.IsNotEmpty())
      {
        throw new ValidationException("扫描标签不能为空".L10N());
      }
      var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
      var labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(scanNo);
      if (labelBaseData == null)
      {
        throw new ValidationException("扫描标签:[{0}]不存在或已作废".L10nFormat(scanNo));
      }
      var lowestLabelBaseDataExt = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(scanNo);
      var lowLabel = lowestLabelBaseDataExt.FirstOrDefault();
      var labelSn = packingLabelSnService.GetLabelSnLocationData(lowLabel.No);
      var taskController = AppRuntime.Service.Resolve<TaskController>();
      var taskGroup = taskGroupId.GetById<TaskGroup>(new EagerLoadOptions().LoadWithViewProperty());
      var countDimension = taskGroup.CountDimension;
      var tasks = taskController.GetTaskManagementData(OperationType.StorageCount, warehouseId, taskGroupId, isRecount: isRecount, predicate: p =>
      {
        // For labels managed by plot, the task may match on either the loading code or the lot.
        // Other labels with a location record must match the loading code. Without a location
        // record, the label's own lot is used if it has one.
        if (labelSn != null && labelSn.StorageManage == StorageManage.ByPlot)
          p.Where(t => t.SuggestFromLpn == labelSn.LoadingCode || t.SuggestLotCode == labelSn.Lot);
        else if (labelSn != null)
          p.Where(t => t.SuggestFromLpn == labelSn.LoadingCode);
        else if (lowLabel.Lot.IsNotEmpty())
          p.Where(t => t.SuggestLotCode == lowLabel.Lot);
        // Goods-dimension groups are not narrowed by item here.
        if (lowLabel.ItemId != null && countDimension != CountDimension.Goods)
          p.Where(t => t.ItemId == lowLabel.ItemId);

        if (lowLabel != null && lowLabel.Lot.IsNotEmpty())
          p.Where(t => t.SuggestLotCode == lowLabel.Lot);
        // The redundant fields are compared with the label's zone, type and local code. The deeper
        // the count dimension, the more of them must match. Goods and other dimensions add no
        // location filter.
        switch (countDimension)
        {
          case CountDimension.Goods:
            break;
          case CountDimension.Warehouse:
            if (labelSn != null)
              p.Where(t => t.RedundantField2 == labelSn.Zone);
            break;
          case CountDimension.Area:
            if (labelSn != null)
              p.Where(t => t.RedundantField2 == labelSn.Zone && t.RedundantField3 == labelSn.Type);
            break;
          case CountDimension.Location:
            if (labelSn != null)
            {
              p.Where(t => t.RedundantField2 == labelSn.Zone);
              p.Where(t => t.RedundantField3 == labelSn.Type);
              p.Where(t => t.RedundantField5 == labelSn.LocalCode);
            }

            break;
          default:
            break;
        }
      });
      if (tasks.Count == 0)
      {
        throw new ValidationException("查询不到任务数据,请检查输入的数据!".L10N());
      }
      // Several tasks can match one label; the one with the lowest Id is returned, so repeated
      // scans resolve in a fixed order.
      var task = tasks.OrderBy(p => p.Id).FirstOrDefault();
      var result = new CountTaskData();
      SetScanCountTaskData(result, task);
      return result;
    }

    private void SetScanCountTaskData(CountTaskData data, TaskManagement task)
    {
      var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
      var bill = task.BillId.GetById<StockCount>(new EagerLoadOptions().LoadWithViewProperty());
      var invCountDtl = task.BillDtlId.GetById<StockCountDetail>(new EagerLoadOptions().LoadWithViewProperty());
      var itemStockData = itemExtController.GetItemStockData(task.ItemId.Value);

      data.TaskId = task.Id;
      data.TaskNo = task.No;
      data.ItemId = task.ItemId ?? 0;
      data.ItemCode = task.ItemCode;
      data.ItemName = task.ItemName;
      data.SpecificationModel = task.ItemSpecificationModel;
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
      //从单据获取信息
      var range = bill.StockCountRangeList.FirstOrDefault();
      // These flags come from the bill's first count range. With no range they default to false,
      // so the handheld neither hides the quantity nor forces scanning.
      data.IsDynamicOnhand = range != null ? range.IsDynamicOnhand : false;
      data.IsBlindCount = range != null ? range.IsBlindCount : false;
      if (range != null)
      {
        if (range.IsBlindCount)
        {
          data.StrQty = "***";
        }
        else if (range.IsDynamicOnhand)
        {
          data.StrQty = string.Empty;
        }
        else
        {
          data.StrQty = task.Qty.ToString();
        }
      }
      else
      {
        data.StrQty = string.Empty;
      }
      data.IsForceScan = range != null && range.IsForceScan;
      data.IsConfirmQty = range != null && range.IsConfirmQty;
      data.IsSerialNumber = itemExtController.CheckIsSerialNumber(itemStockData);
      data.IsLocation = itemExtController.CheckIsLocation(itemStockData);

      // When the detail has no on-hand state, 0 is sent.
      data.OnhandState = (int)(invCountDtl.OnhandState ?? 0);
      data.OnhandStateShow = invCountDtl.OnhandState.ToLabel();
      data.ItemExtProp = task.ItemExtPropName;
      // Both properties are given the extended property name.
      data.ItemExtPropName = task.ItemExtPropName;

      data.CountTaskNo = invCountDtl.TaskNo;
    }

    #endregion




  }
}
