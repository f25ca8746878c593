/*
 * Confirms warehouse stock moves along two paths. In the task path, each submitted task line sets
 * its move-detail line to finished and records the target location and LPN on it. That path also
 * gathers inventory-transaction and task-finish data and checks or updates serial-number labels.
 * All of this runs inside one "WMS" transaction scope, which closes by finishing tasks,
 * recomputing the move document's state, saving it and posting the inventory transactions. In the
 * direct path, the target location, quantity and available on-hand are checked first, and only the
 * creation of the move document and its task runs inside a transaction.
 */
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Services;
using CYVIVO.WMS.Labels;
using System.Data;
using CYVIVO.Data;
using System.Collections.Generic;
using System.Linq;
using System;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 仓储内部服务
    /// </summary>
    public partial class InvMoveController : DomainController, IInvMove
    {
        #region 按任务移动

        private void SubmitTask(List<SubmitMoveTaskData> datas)
        {
            // Controllers and services are resolved once per call and shared by every submitted
            // line in the loop below.
            var taskCtl = CYVIVO.AppRuntime.Service.Resolve<TaskController>();
            var transactionCtl = CYVIVO.AppRuntime.Service.Resolve<InvTransactionController>();
            var moveCtl = CYVIVO.AppRuntime.Service.Resolve<InventoryMoveController>();
            var whCtl = CYVIVO.AppRuntime.Service.Resolve<WarehouseController>();
            var labelSnService = CYVIVO.AppRuntime.Service.Resolve<PackingLabelSnService>();
            // Caches resolved target locations by code so that lines sharing a target code trigger
            // only one lookup and validation.
            Dictionary<string, StorageLocation> locDic = new Dictionary<string, StorageLocation>();
            using (var tr = DbAccesserFactory.TransactionScope("WMS"))
            {
                //任务信息
                var tasks = taskCtl.GetTaskManagements(datas.Select(f => f.TaskId).ToList());
                //明细
                var moveDtls = moveCtl.GetInventoryMoveDetails(datas.Select(f => f.BillDtlId).ToList());
                //物料信息
                var itemStockDatas = CYVIVO.AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(moveDtls.Select(f => f.ItemId).ToList());
                //单据信息
                var inventoryMove = moveDtls.FirstOrDefault().InventoryMove;
                //出库单号序列号集合  
                var snLabelsAll = CYVIVO.AppRuntime.Service.Resolve<InventoryMoveController>().GetInventoryMoveSns(inventoryMove.Id);
                //序列号条码集合
                var packLabelsAll = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(snLabelsAll.Select(p => p.SN).Distinct().ToList());
                //条码明细序列号
                var barCodeSns = datas.SelectMany(f => f.BarcodeList).ToList();
                // Merges the scanned barcodes with the serial numbers already recorded on the move
                // document, so that one label lookup serves both the scanned and the pre-assigned
                // branches below.
                barCodeSns.AddRange(snLabelsAll.Select(p => p.SN).Distinct().ToList());
                var packLabelsns = labelSnService.GetLabelSnLocationDatas(barCodeSns.Distinct().ToList(), null);
                //添加库存事务
                List<InvCollectData> invCollectDatas = new List<InvCollectData>();
                //添加任务完成信息
                List<TaskFinishData> taskFinishDataList = new List<TaskFinishData>();
                //修改行状态
                List<double> dtlIds = datas.Select(f => f.BillDtlId).ToList();
                DB.Update<InventoryMoveDetail>().Where(l => dtlIds.Contains(l.Id)).Execute();
                //检查序列号
                CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>().CheckCollectSns(packLabelsns.Select(p => p.Sn).Distinct().ToList());
                // Lines are handled one at a time. A ValidationException on any line leaves the
                // scope before tr.Complete is reached, so the finishing steps after the loop never
                // run.
                datas.ForEach(data =>
                {
                    var task = tasks.FirstOrDefault(f => f.Id == data.TaskId);
                    var dtl = moveDtls.FirstOrDefault(f => f.Id == data.BillDtlId);
                    // Only lines in Audit state may be confirmed, and confirmation moves them to
                    // Finish. A line submitted twice therefore fails on the second attempt once
                    // its first save is visible.
                    if (dtl.InvState != InvState.Audit)
                    {
                        throw new ValidationException("库存明细行:{0}状态不是审核状态,不能进行操作".L10nFormat(dtl.LineNo));
                    }
                    //校验移动任务能否移动
                    taskCtl.ValidateTask(task);
                    //查询库位
                    if (!locDic.ContainsKey(data.ToLocCode))
                    {
                        // The target location is resolved in the task's source warehouse, so the
                        // destination must be in the same warehouse as the source. FromWarehouseId
                        // must have a value.
                        var loc = whCtl.GetEffectiveLocation(task.FromWarehouseId.Value, data.ToLocCode, true);
                        //检查目标库位不为空
                        whCtl.ValidateTargetLocationNotNull(loc, data.ToLocCode);
                        locDic.Add(data.ToLocCode, loc);
                    }
                    #region 更新明细状态
                    dtl.InvState = InvState.Finish;
                    dtl.TargetLocationId = locDic[data.ToLocCode].Id;
                    dtl.TargetLpn = data.ToLpn;
                    RepositoryFactory.Save(dtl);
                    #endregion
                    //库存信息数量
                    GetInvAndTaskDatas(task, dtl, data, locDic[data.ToLocCode].Id, invCollectDatas, taskFinishDataList);
                    var itemStockData = itemStockDatas.FirstOrDefault(f => f.ItemId == dtl.ItemId);
                    //序列号处理
                    if (itemStockData?.IsSerialNumber == true)
                    {
                        //扫码的处理
                        if (data.BarcodeList.Count > 0)
                        {
                            // Scanned path: the label quantities of the scanned serial numbers
                            // must add up exactly to the line quantity. For example, two labels of
                            // qty 1 pass against a line qty of 2 and throw against a line qty of
                            // 3.
                            var packLabels = packLabelsns.Where(f => data.BarcodeList.Contains(f.Sn)).ToList();
                            if (packLabels.Sum(f => f.Qty) != dtl.Qty)
                            {
                                throw new ValidationException("行号[{0}]序列号汇总数量跟明细移动数量不一致".L10nFormat(dtl.LineNo));
                            }
                            //移动序列号是否可以移动
                            CYVIVO.AppRuntime.Service.Resolve<InventoryMoveController>().ValitationSnOnhand(dtl, packLabels);
                            //序列号在库
                            if (itemStockData.SerialModel == SerialModel.Warehouse)
                            {
                                labelSnService.ValidateLabelSnInStorage(packLabels);
                                // For warehouse-tracked serials, records the scanned serials
                                // against this move and line, then marks their labels HadCollect
                                // at the new location and LPN.
                                var labels = CreateSn(data.BarcodeList, inventoryMove, dtl);
                                labelSnService.UpdatePackingLabelSns(labels.Select(p => p.Id).ToList(), SNState.HadCollect, null, locDic[data.ToLocCode].Id, data.ToLpn, true);
                            }
                        }
                        else
                        {
                            // Unscanned path: uses the serial numbers already recorded for this
                            // detail line on the move document, together with their label records
                            // and location data.
                            var snLabels = snLabelsAll.Where(f => f.InventoryMoveDetailId == data.BillDtlId);
                            var packLabels = packLabelsAll.Where(f => snLabels.Select(p => p.SN).Contains(f.No));
                            var packqLabelsns = packLabelsns.Where(f => packLabels.Select(p => p.No).ToList().Contains(f.Sn)).ToList();
                            //移动序列号是否可以移动
                            CYVIVO.AppRuntime.Service.Resolve<InventoryMoveController>().ValitationSnOnhand(dtl, packqLabelsns);
                            //序列号在库
                            if (itemStockData.SerialModel == SerialModel.Warehouse)
                            {
                                //序列状态校验
                                if (packqLabelsns.Any(p => p.SNState != SNState.Collect))
                                {
                                    // Pre-recorded serials must still be in Collect state before
                                    // being moved to HadCollect.
                                    throw new ValidationException("明细行【{0}】存在不是分配状态序列号".L10nFormat(dtl.LineNo));
                                }
                                labelSnService.UpdatePackingLabelSns(packLabels.Select(p => p.Id).ToList(), SNState.HadCollect, null, locDic[data.ToLocCode].Id, data.ToLpn, true);

                                // The quantity and scrapped-label checks run after the label
                                // update. When either check throws, the update is still inside the
                                // uncompleted scope.
                                if (dtl.Qty != snLabels.Sum(p => p.Qty))
                                    throw new ValidationException("明细行【{0}】序列号数量与行移动数量不一致".L10nFormat(dtl.LineNo));
                                if (packLabels.Any(p => p.IsScrapped))
                                {
                                    var scransNo = packLabels.Where(p => p.IsScrapped).Select(p => p.No).ToList();
                                    throw new ValidationException("明细行【{0}】存在已报废序列号条码:{1}".L10nFormat(dtl.LineNo, string.Join(",", scransNo)));
                                }
                            }
                        }
                    }
                });

                // FinishTask is called only when at least one task-finish entry was collected.
                if (taskFinishDataList.Count > 0)
                    taskCtl.FinishTask(taskFinishDataList);
                //单据状态判断
                moveCtl.UpdateInventoryMoveState(inventoryMove);
                RepositoryFactory.Save(inventoryMove);
                transactionCtl.InvTransaction(invCollectDatas);
                // Completing the scope is the last step, so the detail, task, label and
                // transaction changes take effect together.
                tr.Complete();
            }
        }
        #region 任务移动

        [ApiService("按任务移动：确认任务")]
        public virtual void SubmitMoveTasks([ApiParameter("确认任务信息")] SubmitMoveTaskData data)
        {
            // A null submission is rejected before any service is resolved.
            if (data == null)
            {
                throw new ValidationException("提交信息为空".L10N());
            }
            var whCtl = CYVIVO.AppRuntime.Service.Resolve<WarehouseController>();
            // Checks the target code up front, before the transaction opens. The location lookup
            // in SubmitTask checks it again against the warehouse.
            whCtl.ValidateTargetLocationNotNull(data.ToLocCode);
            // The single task is wrapped in a list because SubmitTask processes batches.
            SubmitTask(new List<SubmitMoveTaskData>() { data });
        }

        #endregion
        #endregion

        #region 标准移动
        [ApiService("标准移动：确认移动")]
        public virtual void SubmitMoveDatas([ApiParameter("确认移动信息")] SubmitInvMoveData data)
        {

            var datas = new List<SubmitInvMoveData>() { data };
            if (datas.Count == 0)
            {
                throw new ValidationException("提交信息为空".L10N());
            }
            // A null or empty target location code is rejected before SubmitMove is called.
            if (datas.Any(p => String.IsNullOrEmpty(p.TargetLocCode)))
                throw new ValidationException("目标库位不能为空".L10N());
            SubmitMove(data);
        }

        #region 直接移动
        /// <summary>
        /// Every check below runs before the transaction opens, so invalid input fails without
        /// writing anything.
        /// </summary>
        public virtual void SubmitMove(SubmitInvMoveData data)
        {
            var wareHouseCtl = CYVIVO.AppRuntime.Service.Resolve<WarehouseController>();
            List<double> identityIds = new List<double>();
            // The current runtime identity is the only entry passed to the document-creation step.
            identityIds.Add(CYVIVO.AppRuntime.IdentityId);

            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWith(BaseOnhand.StorageLocationProperty);
            loadOptions.LoadWith(BaseOnhand.ItemProperty);

            Dictionary<string, StorageLocation> locDic = new Dictionary<string, StorageLocation>();

            #region 变量声明
            LotLpnOnhand lotLpnOnhand;
            Dictionary<double, StockTrans> lotAndStockTransRelations;
            #endregion

            if (!locDic.ContainsKey(data.TargetLocCode))
            {
                // The target must be an effective location in the submitted warehouse. A null
                // result is reported as not in the current warehouse, frozen or disabled.
                var loc = wareHouseCtl.GetEffectiveLocation(data.WarehouseId, data.TargetLocCode, true);
                if (loc == null)
                {
                    throw new ValidationException("目标库位:[{0}]不在当前登录仓库下、或已冻结、或已禁用".L10nFormat(data.TargetLocCode));
                }
                locDic.Add(data.TargetLocCode, loc);
            }

            // Zero and negative quantities are rejected.
            if (data.Qty <= 0)
            {
                throw new ValidationException("移动数量必须大于0".L10N());
            }
            lotLpnOnhand = RF.GetById<LotLpnOnhand>(data.LotLpnOnhandId);
            // The quantity may not exceed the on-hand record's available quantity. For example,
            // with 10 available, 10 passes and 12 throws.
            if (data.Qty > lotLpnOnhand.AvailableQty)
            {
                throw new ValidationException("移动数量:[{0}]大于移动库存的可用数:[{1}]".L10nFormat(data.Qty, lotLpnOnhand.AvailableQty));
            }


            // Starts empty and is handed to the creation step together with the on-hand record,
            // the location cache and the identity list.
            lotAndStockTransRelations = new Dictionary<double, StockTrans>();
            using (var tr = DbAccesserFactory.TransactionScope("WMS"))
            {
                //创建单据 库存移动单
                CreateInvMoveAndTask(lotLpnOnhand, data, locDic, lotAndStockTransRelations, identityIds);
                // The move document and task persist only when creation returns without an
                // exception.
                tr.Complete();
            }
        }
        #endregion

        #endregion
    }
}
