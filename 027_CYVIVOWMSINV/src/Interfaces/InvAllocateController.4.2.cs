using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Core.Objects;
using CYVIVO.Core.Labels;
using CYVIVO.Resources;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.Message.WMS;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Receipt.Labels;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController : DomainController
    {
        /// <summary>
        /// Confirms one transfer-out task against a single source stock. Every write, from the line
        /// lock through the transfer and the optional label unbinding, runs in one transaction, so
        /// any validation failure rolls back the task change too.
        /// </summary>
        [ApiService("按任务调拨(出库)：确认任务")]
        public virtual void SubmitAllocateOutTask([ApiParameter("确认任务信息")] SubmitAllocateTaskData data, [ApiParameter("自动解绑")] Boolean isAutoUnBind)
        {
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var allocateController = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var pileController = AppRuntime.Service.Resolve<PileController>();


            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            warehouseController.ValidateTargetLocationNotNull(data.ToLocCode);

            pileController.ValidatePileData(data.ToLpn);

            var locDic = new Dictionary<string, StorageLocation>();
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //锁 
                DB.Update<InventoryAllocateDetail>().Where(l => l.Id == data.BillDtlId)
                    .Execute();

                // The task is loaded after the detail-line lock is taken, so its status is checked
                // against data that another confirmation on the same line cannot change in the
                // meantime.
                var task = RF.GetById<TaskManagement>(data.TaskId, new EagerLoadOptions().LoadWithViewProperty());
                //任务状态验证
                taskController.ValidateTask(task);

                // The detail and the order come from the task's own ids, not from data.BillDtlId.
                // Only the row named in data is locked.
                var dtl = RF.GetById<InventoryAllocateDetail>(task.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());

                var app = RF.GetById<InventoryAllocate>(task.BillId, new EagerLoadOptions().LoadWithViewProperty());

                // The warehouse the target location is looked up in depends on the order type. An
                // Allocate order uses the source warehouse, and any other type uses the target
                // warehouse.
                var whid = app.OrderType == OrderType.Allocate ? app.SourceWHId : app.TargetWHId;

                if (!locDic.ContainsKey(data.ToLocCode))
                {
                    var loc = warehouseController.GetEffectiveLocation(whid, data.ToLocCode, true);
                    warehouseController.ValidateTargetLocationNotNull(loc, data.ToLocCode);
                    locDic.Add(data.ToLocCode, loc);
                }

                LotLpnOnhand LotLpnOnhand = RF.GetById<LotLpnOnhand>(data.LotLpnOnhandId, new EagerLoadOptions().LoadWithViewProperty());

                if (LotLpnOnhand == null)
                {
                    throw new ValidationException("来源库存不存在".L10N());
                }

                #region 序列号验证
                //判断选择的库存料号是否为序列号管理的料号

                ItemStockData itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData((double)task.ItemId, null);

                if (itemStockData != null && itemStockData.IsSerialNumber == true)
                {
                    ValidateSerialNumberDatas(app, dtl, LotLpnOnhand, data, itemStockData, isAutoUnBind);
                }


                #endregion

                //task的来源库存跟data（调拨域）不同意
                if (data.LotLpnOnhandId != dtl.LotLpnOnhandId)
                {
                    // The stock picked differs from the task's own stock, so none of the task
                    // quantity is held on it yet. The full quantity must fit in what is available.
                    if (data.Qty > LotLpnOnhand.AvailableQty)
                    {
                        throw new ValidationException("调拨数量:[{0}]大于来源库存的可用数:[{1}]".L10nFormat(data.Qty, LotLpnOnhand.AvailableQty));
                    }

                }
                else
                {
                    //data.Qty没有包含原任务数，所以要减去任务数的数量再对比
                    if (data.Qty - task.Qty > LotLpnOnhand.AvailableQty)
                    {
                        // Same stock as the task: the task quantity is already reserved there.
                        // Example: task 10, available 5, data.Qty 15 gives 15 - 10 = 5, which
                        // passes; 16 fails.
                        throw new ValidationException("调拨数量 - 任务数:[{0}]大于来源库存的可用数:[{1}]".L10nFormat(data.Qty - task.Qty, LotLpnOnhand.AvailableQty));
                    }

                }

                //修改任务
                HandleAllotTaskData(data, task, app, dtl, LotLpnOnhand, itemStockData, locDic[data.ToLocCode].Id);

                //执行替换
                allocateController.ExecuteAllocateDetail(new List<double> { dtl.Id }, app, isAutoUnBind);

                // Only labels that carry a package number and a positive packing type are unbound.
                // Loose labels in BarcodeList are left alone.
                if (isAutoUnBind)
                {
                    var snNos = data.BarcodeList;
                    var LabelExs = this.Query<PackingLabelEx>().Where(w => snNos.Contains(w.No) && w.PackageNo != String.Empty && w.PackageNo != null && w.PackingTypeId > ((double?)0)).ToList();
                    // Each label id maps to its item ids, and the unbinding is called once per
                    // label. With no matching labels nothing is unbound.
                    var labelExDic = new Dictionary<double, List<double>>();
                    LabelExs.ForEach(lex =>
                    {
                        labelExDic.FetchNewAdd(lex.Id, () => new List<double>()).Add(lex.ItemId);


                    });

                    foreach (var id in labelExDic.Keys)
                    {
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelExDic[id], false);
                    }
                }


                //提交事务
                ts.Complete();
            }

        }



        //-------------------------------------------------------------------------------------------------------


        [ApiService("按任务调拨(出库)：确认任务(新)")]
        public virtual void NewSubmitAllocateOutTask([ApiParameter("确认任务信息")] SubmitAllocateTaskData_New data, [ApiParameter("自动解绑")] Boolean isAutoUnBind)
        {
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var allocateController = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var pileController = AppRuntime.Service.Resolve<PileController>();


            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            warehouseController.ValidateTargetLocationNotNull(data.ToLocCode);

            pileController.ValidatePileData(data.ToLpn);

            var locDic = new Dictionary<string, StorageLocation>();
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //锁 
                DB.Update<InventoryAllocateDetail>().Where(l => l.Id == data.BillDtlId)
                    .Execute();

                var task = RF.GetById<TaskManagement>(data.TaskId, new EagerLoadOptions().LoadWithViewProperty());
                //任务状态验证
                taskController.ValidateTask(task);

                var dtl = RF.GetById<InventoryAllocateDetail>(task.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());

                var app = RF.GetById<InventoryAllocate>(task.BillId, new EagerLoadOptions().LoadWithViewProperty());

                var whid = app.OrderType == OrderType.Allocate ? app.SourceWHId : app.TargetWHId;

                if (!locDic.ContainsKey(data.ToLocCode))
                {
                    var loc = warehouseController.GetEffectiveLocation(whid, data.ToLocCode, true);
                    warehouseController.ValidateTargetLocationNotNull(loc, data.ToLocCode);
                    locDic.Add(data.ToLocCode, loc);
                }

                // Duplicate stock ids are removed so that the count check below compares distinct
                // ids with the stocks found.
                var onhandIds = data.ScanNoOnhandIdDatas.Select(p => p.OnhandId).Distinct().ToList();
                var LotLpnOnhands = AppRuntime.Service.Resolve<InvOnhandController>().GetOnhandsByIds(onhandIds);

                var scanNos = data.ScanNoOnhandIdDatas.Select(p => p.ScanNo).ToList();
                var labelSns = AppRuntime.Service.Resolve<LabelController>().GetPackingLabels(scanNos, new EagerLoadOptions().LoadWithViewProperty());

                if (LotLpnOnhands.Count == 0)
                {
                    throw new ValidationException("来源库存不存在".L10N());
                }

                // Fewer stocks than distinct ids means at least one scanned stock no longer
                // exists. The whole confirmation is rejected.
                if (LotLpnOnhands.Count != onhandIds.Count)
                {
                    throw new ValidationException("来源库位存在缺失".L10N());
                }

                // Every scanned number must resolve to a packing label. A duplicate scan number
                // can make this count differ and fail.
                if (labelSns.Count != scanNos.Count)
                {
                    throw new ValidationException("标签序列号存在缺失".L10N());
                }

                #region 序列号验证
                //判断选择的库存料号是否为序列号管理的料号
                //根据料号判断是否序列号管理
                ItemStockData itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData((double)task.ItemId, null);

                if (itemStockData != null && itemStockData.IsSerialNumber == true)
                {
                    ValidateSerialNumberDatas_New(app, dtl, LotLpnOnhands, data, itemStockData, isAutoUnBind);
                }

                #endregion

                LotLpnOnhands.ForEach(onhand =>
                {
                    // Labels are matched to a stock by warehouse, location and lot, not by the
                    // stock id in the scan data. Two stocks that share these three values would
                    // each count the same labels.
                    var pLabelSns = labelSns.Where(p => p.WarehouseId == onhand.WarehouseId && p.StorageLocationId == onhand.StorageLocationId && p.Lot == onhand.LotCode).ToList();
                    var qty = pLabelSns.Sum(p => p.Qty);

                    // On the task's own stock, the quantity already reserved for the task is added
                    // back before comparing. Example: available 3, task 7, scanned total 10
                    // passes; 11 fails.
                    if (onhand.Id == dtl.LotLpnOnhandId && qty > onhand.AvailableQty + task.Qty)//本库位的转移+外库位的转入不能超过可用量
                        throw new ValidationException("扫描标签【{0}】累计数量【{1}】不能大于其对应库存的可用量【{2}】与任务数【{3}】之和".L10nFormat(String.Join("、", labelSns), qty, onhand.AvailableQty, task.Qty));
                    // Other stocks have nothing reserved for this task, so the scanned total must
                    // fit in their available quantity alone.
                    if (onhand.Id != dtl.LotLpnOnhandId && qty > onhand.AvailableQty)
                        throw new ValidationException("扫描标签【{0}】累计数量【{1}】不能大于其对应库存的可用量【{2}】".L10nFormat(String.Join("、", labelSns), qty, onhand.AvailableQty));
                });

                //修改任务
                var dtls = HandleAllotTaskData_New(data, task, app, dtl, LotLpnOnhands, labelSns, itemStockData, locDic[data.ToLocCode].Id);
                var dtlIds = dtls.Select(w => w.Id).ToList();

                //执行替换
                allocateController.ExecuteAllocateDetail(dtlIds, app, isAutoUnBind);

                // Unbinding uses data.BarcodeList rather than the scan numbers checked above, so
                // labels not in that list stay bound.
                if (isAutoUnBind)
                {
                    var snNos = data.BarcodeList;
                    var LabelExs = this.Query<PackingLabelEx>().Where(w => snNos.Contains(w.No) && w.PackageNo != String.Empty && w.PackageNo != null && w.PackingTypeId > ((double?)0)).ToList();
                    var labelExDic = new Dictionary<double, List<double>>();
                    LabelExs.ForEach(lex =>
                    {
                        labelExDic.FetchNewAdd(lex.Id, () => new List<double>()).Add(lex.ItemId);
                    });

                    foreach (var id in labelExDic.Keys)
                    {
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelExDic[id], false);
                    }
                }

                //提交事务
                ts.Complete();
            }

        }
    }
}
