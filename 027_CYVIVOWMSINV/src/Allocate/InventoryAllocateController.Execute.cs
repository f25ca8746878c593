/*
 * Executes confirmed inventory allocation orders and keeps their serial-number labels in step.
 * ExecuteInvAllocates loads the orders, rejects the batch on any finished order or any confirmed
 * line without a target location, then calls ExecuteAllocateData once per order.
 * ExecuteAllocateData works inside one WMS transaction scope: it rereads and checks the order and
 * picks its confirmed lines. For same-organization orders it also updates lines and serials, posts
 * inventory transactions, and updates tasks, requirements and the order state. For every order it
 * then releases source-location outbound locks and updates pile data. The ERP upload runs only
 * after the scope ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using CYVIVO.Services;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Trans;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.INV.Interfaces;
using CYVIVO.Core.Enums;
using CYVIVO.Threading;


namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController : DomainController
    {
        #region 序列号管控相关逻辑

        #region 状态改变时验证序列号相关信息

        /// <summary>
        /// Does nothing unless the item is serial-numbered; a null itemStockData also skips all
        /// checks. It first validates quantities, scrapped labels and on-hand data, then moves the
        /// labels to a new state, warehouse, location or LPN chosen by order type and warehouse
        /// library type.
        /// </summary>
        private void ValitationSn(InventoryAllocate inventoryAllocate, InventoryAllocateDetail dtl, ItemStockData itemStockData, List<InventoryAllocateSn> dtlSns, List<LabelBaseData> dtlLabels)
        {
            var labelService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var warehouseRl = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            var wms = warehouseRl.GetWarehouses(new List<double> { inventoryAllocate.SourceWHId, inventoryAllocate.TargetWHId});
            var wmsIdDic = wms.ToDictionary(p => p.Id);
            wmsIdDic.TryGetValue(inventoryAllocate.SourceWHId, out var sourceWh);
            wmsIdDic.TryGetValue(inventoryAllocate.TargetWHId, out var targetWh);
             //序列号物料
            if (itemStockData?.IsSerialNumber == true)
            {
                //验证库存状态变更
                var labelSnLocationDatas = labelService.GetLabelSnLocationDatasByLabelIds(dtlLabels.Select(p => p.Id).ToList());
                // Ids come from the location data rather than from dtlLabels, so only labels that
                // returned location data are updated at the end.
                var labelIds = labelSnLocationDatas.Select(p => p.PackingLabelId).ToList();

                //验证分配数量等于序列号数量
                if ((inventoryAllocate.OrderType != OrderType.CrossOrgInitTransferAllocate
                    && sourceWh.LibraryType == LibraryType.StandardLibrary)
                    || (inventoryAllocate.OrderType == OrderType.CrossOrgInitTransferAllocate
                    && targetWh.LibraryType == LibraryType.StandardLibrary))
                {
                    // The count check applies only when the relevant warehouse is a standard
                    // library: the source for ordinary orders, the target for cross-org initial
                    // transfers. Both branches run the same test, for example AssignQty 5 against
                    // serial quantities 1+1+1=3 throws; only the message differs for pack-assigned
                    // orders.
                    if (inventoryAllocate.IsAssignByPack)
                    {
                        if (dtl.AssignQty != dtlSns.Sum(p => p.Qty))
                            throw new ValidationException("明细行【{0}】序列号数量与行分配数量不一致，该单据为按包装分配，请在移动端操作".L10nFormat(dtl.LineNo));
                    }
                    else
                    {
                        if (dtl.AssignQty != dtlSns.Sum(p => p.Qty))
                            throw new ValidationException("明细行【{0}】序列号数量与行分配数量不一致".L10nFormat(dtl.LineNo));
                    }

                    //报废条码验证
                    if (dtlLabels.Any(p => p.IsScrapped))
                    {
                        // Every scrapped label number on the line is collected and joined with
                        // commas, so one error reports them all.
                        var noEntry = dtlLabels.Where(p => p.IsScrapped).Select(p => p.No).ToList();
                        throw new ValidationException("明细行【{0}】存在已报废序列号条码:{1}".L10nFormat(dtl.LineNo, string.Join(",", noEntry)));
                    }

                    // The on-hand check is reached only after the count and scrap checks have
                    // passed.
                    ValitationSnOnhand(dtl, labelSnLocationDatas);
                }

                // A null value here means that attribute is left unchanged; the order-type rules
                // below fill in only what applies.
                SNState? toChangeState = null;
                double? changeWhId = null;
                double? changeLocationId = null;
                string lpn = null;
                var isCleanLpn = false;

                //非跨组织调拨且目标仓库为普通仓
                if (inventoryAllocate.OrderType != OrderType.CrossOrgTransferAllocate
                    && targetWh.LibraryType == LibraryType.StandardLibrary)
                {
                    // Covers non-cross-org transfers into a standard warehouse: serials go in
                    // transit under the target warehouse. Under the packing-label model they also
                    // take the line's target location and LPN, and their pack assignments are
                    // deleted.
                    changeWhId = inventoryAllocate.TargetWHId;
                    toChangeState = SNState.InTransit;
                    if (itemStockData.SerialModel == SerialModel.PackingLabel) //按包装管理
                    {
                        changeLocationId = dtl.TargetLocationId;
                        lpn = dtl.TargetLpn;
                        isCleanLpn = true;
                        AllotDeletePackAssignData(dtlSns);
                    }
                }

                 //跨组织调拨，回传目标库位及托盘
                if(inventoryAllocate.OrderType == OrderType.CrossOrgTransferAllocate
                     && itemStockData.SerialModel == SerialModel.PackingLabel)
                {
                    // Cross-org transfers under the packing-label model change only location and
                    // LPN; the state and warehouse stay null.
                    changeLocationId = dtl.TargetLocationId;
                    lpn = dtl.TargetLpn;
                    isCleanLpn = true;
                }

                 //临时调拨到检测厅时，检验中；
                if (inventoryAllocate.OrderType == OrderType.SplitTransferAllocate
                    && targetWh.LibraryType == LibraryType.DetectionLibrary)
                {
                    // A detection-library target never meets the standard-library branch above, so
                    // here only the state is set and the warehouse stays unchanged.
                    toChangeState = SNState.InspectNow;
                    if (itemStockData.SerialModel == SerialModel.PackingLabel)
                    {
                        AllotDeletePackAssignData(dtlSns);
                    }
                }

                // The update call is skipped when nothing was set, for example on a cross-org
                // order whose item is not under the packing-label model.
                if ((changeLocationId.HasValue
                    || lpn.IsNotEmpty() || changeWhId.HasValue)
                    || toChangeState.HasValue)
                {
                    labelService.UpdatePackingLabelSns(labelIds, toChangeState, changeWhId, changeLocationId, lpn, isCleanLpn);
                }
            }
        }

        /// <summary>
        /// Maps the distinct serials to their highest-level labels, finds the pack assignments for
        /// those label numbers, and deletes them under the allocate-delete transaction type.
        /// </summary>
        private void AllotDeletePackAssignData(List<InventoryAllocateSn> snList)
        {
            //符合序列号规则条码，根据序列号查询
            var labelBaseDatas = AppRuntime.Service.Resolve<PackingLabelExService>()
                .GetHighestLabelBaseDatas(snList.Select(p => p.SN).Distinct().ToList());
            var labelNos = labelBaseDatas.Select(s => s.No).Distinct().ToList();
            var assignDatas = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(labelNos, null);
            AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(assignDatas.ToList(), TransType.PackingLabelAllocateDelete);
        }
        #endregion
        #endregion
        
        #region 配货执行
        /// <summary>
        /// The finished-state check covers all orders before any is executed, so one finished order
        /// blocks the whole batch.
        /// </summary>
        public virtual void ExecuteInvAllocates(List<double> idList)
        {
            var invAllocateList = GetInvAllocateList(idList);

            //检查状态
            if (invAllocateList.Any(p => p.AllocateState == AllocateState.Finish))
                throw new ValidationException("单据已经确定执行,不需要再进行执行操作!".L10N());

            invAllocateList.ForEach(p =>
            {
                // The message lists every confirmed line of that order that lacks a target
                // location, not just the first.
                if (p.InventoryAllocateDetailList.Where(q => q.AllocateState == AllocateState.Confirm).Where(q => q.TargetLocation == null).Any())
                    throw new ValidationException("操作类型不是两次调拨时,明细行:{0}的目标库位不能为空!".L10nFormat(string.Join(",", p.InventoryAllocateDetailList.Where(q => q.AllocateState == AllocateState.Confirm && q.TargetLocation == null).Select(q => q.LineNo).ToList())));
            });

            invAllocateList.ForEach(invAllocate =>
            {
                // All of the order's requirement ids are passed. If the order has no requirements
                // the list is empty, and ExecuteAllocateData then takes every confirmed line.
                List<double> reqDtlIds = invAllocate.RequirementList.Select(p => p.Id).ToList();
                ExecuteAllocateData(invAllocate, reqDtlIds);
            });
        }

        /// <summary>
        /// Each call opens its own transaction scope.
        /// </summary>
        public virtual void ExecuteAllocateData(InventoryAllocate invallocate, List<double> reqDtlIds)
        {
            var itemCtl = AppRuntime.Service.Resolve<ItemExtController>();
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();

            using (var tsBlock = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // The order row is updated before it is reread, so the reload and the state check
                // that follow run on the row as touched inside this transaction.
                DB.Update<InventoryAllocate>().Where(l => l.Id == invallocate.Id).Execute();

                ////检查状态
                invallocate = RF.GetById<InventoryAllocate>(invallocate.Id, new EagerLoadOptions().LoadWithViewProperty());

                // Only partially allocated, confirmed or executing orders may be executed; any
                // other state throws.
                if (invallocate.AllocateState != AllocateState.PartAllot
                    && invallocate.AllocateState != AllocateState.Confirm
                    && invallocate.AllocateState != AllocateState.Executing)
                {
                    throw new ValidationException("单据:[{0}]状态不是部分分配、分配、执行中状态之一,不能进行执行操作!".L10nFormat(invallocate.No));
                }

                if (!invallocate.InventoryAllocateDetailList.Any())
                {
                    // Returning here leaves the scope without Complete and also exits before the
                    // ERP upload after the using block.
                    return;
                }

                List<InventoryAllocateDetail> invDtls = null;
                // An empty id list selects every confirmed line. Otherwise a line must be
                // confirmed and linked to one of the given requirements, so lines without a
                // RequirementId are dropped.
                if (!reqDtlIds.Any())
                {
                    invDtls = invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Confirm).ToList();
                }
                else
                {
                    invDtls = invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Confirm && p.RequirementId.HasValue && reqDtlIds.Contains(p.RequirementId.Value)).ToList();
                }

                // Throws when the selection is empty, such as when no confirmed line belongs to
                // the given requirements.
                if (!invDtls.Any(p => p.AllocateState == AllocateState.Confirm))
                {
                    throw new ValidationException("明细行未存在分配状态的数据,不能进行执行操作!".L10N());
                }

                ValidateExecuteInvDtls(invallocate, invDtls);

                // Only same-organization orders post stock and update requirements; cross-org
                // orders skip straight to releasing locks.
                if (invallocate.SourceOrgId == invallocate.TargetOrgId)
                {
                    //读取序列化物料维护
                    var sns = GetInventoryAllocateSns(invallocate.Id);
                    // ls is filled by UpdateDetailAndSn and posted as one batch by InvTransaction.
                    List<InvCollectData> ls = new List<InvCollectData>();
                    var itemStockData = itemCtl.GetItemStockData(invDtls.Select(p => p.ItemId).Distinct().ToList());
                    var dicInvStocks = itemStockData.ToDictionary(p => p.ItemId);
                    var labelList = AppRuntime.Service.Resolve<PackingLabelExService>()
                        .GetLabelBaseDatas(sns.Select(p => p.SN).Distinct().ToList());

                    // The serial collection check runs only when at least one serial resolved to a
                    // label.
                    if (labelList.Any())
                        AppRuntime.Service.Resolve<PackingLabelExService>()
                            .CheckCollectSns(labelList.Select(p => p.No).Distinct().ToList());

                    //处理所有的分配单明细行
                    var allotDtlList = invDtls.Where(p => !p.IsUnconfirmAssigning).ToList();
                    // Lines flagged IsUnconfirmAssigning are kept out of the update, the
                    // transactions and the task update. They still count for validation, the
                    // finish event and lock release.
                    UpdateDetailAndSn(invallocate, allotDtlList, sns, labelList, dicInvStocks, ls);

                    InvallocateCtl.InvTransaction(ls);

                    //任务悬挂
                    InvAllocateUpdateTask(allotDtlList);

                    if (invallocate.RequirementList.Any())
                    {
                        // FinishQty is the sum over all non-closed lines of the requirement, not
                        // just this run's. Lines of 3 and 4 give 7.
                        invallocate.RequirementList.Where(p => reqDtlIds.Contains(p.Id) && p.AllocateState != AllocateState.Close).ForEach(require =>
                        {
                            var list = invallocate.InventoryAllocateDetailList.Where(p => p.AllocateState != AllocateState.Close && p.RequirementId == require.Id).ToList();
                            decimal sum = list.Sum(c => c.AssignQty);
                            require.FinishQty = sum;
                            UpdateRequirementState(require);
                        });
                    }

                    // The order state is derived after the requirements were updated and is saved
                    // before the finished requirements are handled.
                    invallocate.AllocateState = UpdateInvAllocateState(invallocate);
                    RepositoryFactory.Save(invallocate);

                    if (invallocate.RequirementList.Any())
                    {
                        // Only requirements in reqDtlIds that have reached the finished state are
                        // passed on.
                        var finishReqIds = invallocate.RequirementList.Where(p => reqDtlIds.Contains(p.Id) && p.AllocateState == AllocateState.Finish).Select(p => p.Id).ToList();
                        UpdateAllotReqDtlData(invallocate, finishReqIds);
                    }

                    //当前实例中分配执行后完成事件对应的业务逻辑，特殊业务定制性处理
                    FinishAllocateEvent(invallocate, invDtls, sns);
                }
                //释放源库位
                var dtlIds = invDtls.Select(p => p.Id).ToList();
                // Tasks are matched by order type and the selected line ids, and are shared by
                // both updates below.
                var tasks = taskCtl.GetTaskManagements(invallocate.OrderType, dtlIds);
                UpdateSourceLocationLock(invDtls, tasks);
                UpdateInvAllocateLpnPileData(invDtls, invallocate, tasks);

                // Complete is reached only when every step above succeeded; an exception disposes
                // the scope without committing.
                tsBlock.Complete();
            }
            // Runs only after the scope is disposed and committed, so the ERP upload never sees uncommitted
            // data; InvokeSafe keeps an upload failure from reaching the caller.
            AsyncHelper.InvokeSafe(() => AppRuntime.Service.Resolve<InvAllocateController>().InventoryAllocateUploadErp(invallocate.Id), null);
        }

        /// <summary>
        /// 释放源库位。
        /// 传入的出库库位分配详情列表如果没有数据，则不做任何处理直接返回；
        /// </summary>
        private void UpdateSourceLocationLock(List<InventoryAllocateDetail> invDtls, EntityList<TaskManagement> tasks)
        {
            // Returns when no lines were passed, leaving every lock unchanged.
            if (!invDtls.Any())
            {
                return;
            }

            var allLocIds = invDtls.Select(p => p.SourceStorageLocationId).Distinct().ToList();
            // Adds task-suggested source locations that differ from the actual ones, so locations
            // that were planned but not used are released too.
            var planToTakeBlockLocIds = tasks.Where(p => p.SuggestFromLocId.HasValue && p.SuggestFromLocId != p.ActualFromLocId).Select(p => p.SuggestFromLocId.Value).Distinct().ToList();
            allLocIds.AddRange(planToTakeBlockLocIds);

            var warehouseCtl = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            var onhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();

            //允许手工组立的库位，释放出库锁
            var isAllowManualGroundingLocIds = warehouseCtl.GetIsAllowManualGroundingLocs(allLocIds.Distinct().ToList());
            // Locations that allow manual grounding are unlocked whether or not they still hold
            // stock.
            if (isAllowManualGroundingLocIds.Any())
            {
                warehouseCtl.UpdateIsAutoMatedLocationOutLock(isAllowManualGroundingLocIds, false);
            }

            //其余库位中无库存的，释放出库锁
            var noOnhandLocIds = onhandCtl.GetLocNotOnhands(allLocIds.Where(p => !isAllowManualGroundingLocIds.Contains(p)).ToList());
            if (noOnhandLocIds.Any())
            {
                warehouseCtl.UpdateIsAutoMatedLocationOutLock(noOnhandLocIds, false);
            }
        }

        /// <summary>
        /// Empty virtual hook for derived controllers. It runs inside the transaction and only for
        /// same-organization orders, with all selected lines, including those excluded from the
        /// update.
        /// </summary>
        public virtual void FinishAllocateEvent(InventoryAllocate invallocate, List<InventoryAllocateDetail> dtls, EntityList<InventoryAllocateSn> sns) { }

        #endregion
    }
}
