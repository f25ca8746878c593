/*
 * Finds the storage-count task to work on when a label is scanned during task-based counting. The
 * scanned label is looked up, its lowest-level label is taken, and that label's location data is
 * read. These values and the task group's count dimension build the conditions for the task query.
 * If several tasks match, the one with the lowest Id is copied into a CountTaskData and returned.
 */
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


    [ApiService("按任务盘点：获取盘点任务")]
    [return: ApiReturn("返回待盘点任务：CountTaskData")]
    public virtual CountTaskData GetCountTaskDataByScanNo(
    [ApiParameter("仓库Id")] double warehouseId,
    [ApiParameter("任务组Id")] double taskGroupId,
    [ApiParameter("扫描标签")] string scanNo,
    [ApiParameter("是否复盘")] bool isRecount)
    {
      // An empty scan is rejected before any label lookup runs.
      if (!scanNo.IsNotEmpty())
      {
        throw new ValidationException("扫描标签不能为空".L10N());
      }
      var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
      var labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(scanNo);
      // A label that does not exist or has been voided stops the scan here.
      if (labelBaseData == null)
      {
        throw new ValidationException("扫描标签:[{0}]不存在或已作废".L10nFormat(scanNo));
      }
      var lowestLabelBaseDataExt = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(scanNo);
      // Only the first of the lowest-level label records is used.
      var lowLabel = lowestLabelBaseDataExt.FirstOrDefault();
      // The location data can be null; the predicate then falls back to matching the label's lot.
      var labelSn = packingLabelSnService.GetLabelSnLocationData(lowLabel.No);
      var taskController = AppRuntime.Service.Resolve<TaskController>();
      // View properties are loaded with the task group so that its count dimension can be read.
      var taskGroup = taskGroupId.GetById<TaskGroup>(new EagerLoadOptions().LoadWithViewProperty());
      var countDimension = taskGroup.CountDimension;
      var tasks = taskController.GetTaskManagementData(OperationType.StorageCount, warehouseId, taskGroupId, isRecount: isRecount, predicate: p =>
      {
        // Lot-managed storage matches either the suggested pallet code or the lot; other storage
        // matches only the pallet code.
        if (labelSn != null && labelSn.StorageManage == StorageManage.ByPlot)
          p.Where(t => t.SuggestFromLpn == labelSn.LoadingCode || t.SuggestLotCode == labelSn.Lot);
        else if (labelSn != null)
          p.Where(t => t.SuggestFromLpn == labelSn.LoadingCode);
        else if (lowLabel.Lot.IsNotEmpty())
          p.Where(t => t.SuggestLotCode == lowLabel.Lot);
        // The Goods dimension skips the item condition.
        if (lowLabel.ItemId != null && countDimension != CountDimension.Goods)
          p.Where(t => t.ItemId == lowLabel.ItemId);

        if (lowLabel != null && lowLabel.Lot.IsNotEmpty())
          p.Where(t => t.SuggestLotCode == lowLabel.Lot);
        // Each dimension adds more location conditions: Warehouse adds zone, Area adds zone and
        // type, and Location adds zone, type and local code. None apply when the location data is
        // null.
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
      // With matches of Id 12 and 7, task 7 is chosen.
      var task = tasks.OrderBy(p => p.Id).FirstOrDefault();
      var result = new CountTaskData();
      SetScanCountTaskData(result, task);
      return result;
    }

    #endregion




  }
}
