/*
 * Puts received ASN goods away when a handheld scan is submitted, all inside one "WMS" transaction
 * scope. ScanSubmitTask checks the task, the ASN detail, sampling, outsourcing, the target
 * location and any serial labels. It then updates the task(s), the detail's put-away quantities
 * and the pallet, serial, delivery and sampling records. TransData finishes the task and posts the
 * inventory movement. The resulting transactions are sent to the external system only after the
 * scope is marked complete. The Validation* helpers report every rejection by throwing
 * ValidationException rather than by returning a flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.PO.PurchaseOrders.configs;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Trans;
using static System.StringExtension;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 描述：上游卡板管理控制器
    /// </summary>
    public partial class ReceiptController : DomainController
    {
        /// <summary>
        /// 委外入库逻辑
        /// </summary>
        public virtual bool ValidationPoKitting(AsnDetail asnDetail, decimal qty)
        {
            //获取配置
            var asnKittingConfig = ConfigService.GetConfig<ASNKittingConfigValue>(new ASNKittingConfig(), typeof(PurchaseOrder));
            // The check only applies when the kitting config is switched on and the ASN detail is
            // linked to a purchase order line; otherwise the method returns true at once.
            if (asnKittingConfig != null && asnKittingConfig.IsKitting && asnDetail.PurchaseOrderDetailId is not null)
            {

                //获取原采购订单
                var poDtl = RF.GetById<PurchaseOrderDetail>(asnDetail.PurchaseOrderDetailId.Value);
                if (poDtl is not null)
                {
                    var poTransactionConfig = ConfigService.GetConfig<PoTransactionConfigValue>(new PoTransactionConfig(), typeof(PurchaseOrder));
                    // Once a linked PO line exists, a missing standard-outsourcing transaction
                    // config is an error, even if this PO would not have been an outsourcing
                    // order.
                    if (poTransactionConfig == null || poTransactionConfig.WwTransaction == null)
                        throw new ValidationException(L10N("未找到标准委外配置项,请检查配置项[采购订单单据小类配置]"));
                    // Only POs whose transaction type equals the configured outsourcing
                    // transaction are checked. Their sub-requirement detail ids are fetched by PO
                    // number and validated against the quantity at the Grounding node, which
                    // throws when the quantity is not allowed.
                    if (poDtl.PurchaseOrder.TransactionId == poTransactionConfig.WwTransactionId)
                    {
                        var poDtylIds = AppRuntime.Service.Resolve<AsnController>().GetSubReqOrderParams(poDtl.PurchaseOrder.No);
                        AppRuntime.Service.Resolve<AsnController>().ValidationPoDtlKitting(poDtl, poDtylIds, qty, OperationNode.Grounding);
                    }
                }
            }
            // The result is always true; a failed check surfaces only as an exception from the
            // calls above.
            return true;
        }


        public virtual void UpdateSampleAsnDetailState(AsnDetail asnDetail)
        {
            EntityList<AsnDetail> sampleDesAsnDetails = GetSampleDesAsnDetails(asnDetail);
            decimal allUnShelve = sampleDesAsnDetails.Sum(s => s.UnGroundingQty);
            // When the unshelved quantity left across the sample-destruct details equals the
            // detail's SampleDestructQty, only destroyed samples remain. For example,
            // SampleDestructQty 2 and remaining unshelved 2 closes those details; remaining 3
            // leaves them open.
            if (allUnShelve == asnDetail.SampleDestructQty)
            {
                var ids = sampleDesAsnDetails.Select(s => s.Id).ToList();//明细Id集合
                // The details are zeroed and marked Grounding with direct SQL updates, bypassing
                // any loaded entity objects.
                DB.Update<AsnDetail>()
                 .Set(p => p.UnGroundingQty, decimal.Zero)
                 .Set(p => p.AsnState, AsnState.Grounding)
                 .Where(p => ids.Contains(p.Id))
                 .Execute();
                // Tasks are closed only where they point at one of these detail ids and at this
                // detail's ASN.
                DB.Update<TaskManagement>()
                .Set(p => p.State, TaskState.Finshed)
                .Where(p => ids.Contains(p.BillDtlId) && p.BillId == asnDetail.AsnId)
                .Execute();
            }
        }

        /// <summary>
        /// 上架单个任务
        /// </summary>
        /// <param name="data"></param>
        private void ScanSubmitTask(ScanSubmitTaskData data)
        {
            var service = AppRuntime.Service.Resolve<AsnService>();
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var labelex = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var sns = new List<string>();
            // The current login identity is recorded as the operator on every task this submission
            // updates.
            ActualOperator Operator = new() { EmployeeId = AppRuntime.IdentityId };
            // Everything up to Complete, including the follow-up calls after it, runs inside this
            // block, so any exception leaves the scope without completing it.
            using (var transactionScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                try
                {
                    DB.Update<AsnDetail>()
                        .Where(p => p.Id == data.BillDtlId)
                        .Execute();
                    // The task is checked first: it must exist, be in progress and belong to the
                    // current user.
                    var taskEntity = ValidationTask(data.TaskId);//验证任务

                    var asn = RF.GetById<Asn>(data.BillId);
                    // The detail is looked up inside the loaded ASN, so a detail id from another
                    // ASN yields null and is rejected by ValidationAsnDtl.
                    var asnDtl = asn.AsnDetailList.FirstOrDefault(p => p.Id == data.BillDtlId);
                    ValidationAsnDtl(asnDtl);//校验单据明细
                    ValidationAsnDetailSampleQty(asnDtl, data.Qty);//验证上传数量,当上传数量为此次上架数量+质检数量小于ASN明细的合格数量时，需要判断剩余数量是否大于抽样破坏数量
                    ValidationPoKitting(asnDtl, data.Qty);//验证委外配置
                    double toStorageLocation = 0;
                    // If the detail already has a put-away location (id > 0), that location is
                    // passed to ValidationLoc2 along with the scanned code; otherwise only the
                    // scanned code is used.
                    var toStorageLocationInfo = asn.AsnDetailList.FirstOrDefault(p => p.GroudingStorageLocationId > 0 && p.Id == data.BillDtlId);
                    if (toStorageLocationInfo == null)
                        toStorageLocation = ValidationLoc2(data, asnDtl);
                    else
                        toStorageLocation = ValidationLoc2(data, asnDtl, toStorageLocationInfo.GroudingStorageLocation);
                    // The sns list is filled in here for serial-managed items and is used further
                    // down to update the labels and ASN serials.
                    var itemStockData = ValidationItemStockData(data, sns);//校验物料信息
                    var lot = AppRuntime.Service.Resolve<LotController>().GetLot(asnDtl.Lot);

                    //库位单据存库位
                    asnDtl.GroudingStorageLocationId = toStorageLocation;
                    var toLocation = GetById<StorageLocation>(toStorageLocation);
                    // If the location cannot be loaded, the ERP warehouse id becomes null instead
                    // of throwing.
                    asnDtl.ToErpWarehouseId = toLocation?.ErpWarehouseId;

                    List<InvTransaction> transactions;

                    // Pallet-coded details are put away pallet by pallet: every pallet record
                    // returned for the detail is marked grounded at the target location, and its
                    // own LPN is kept as the grounding LPN.
                    if (asnDtl.IsEncodingDisk)
                    {
                        //ASN卡板部分上架需要做的ASN卡板更新逻辑
                        var asnDiskList = service.GetAsnDiskListData(asnDtl.Id, true, false);
                        asnDiskList.ForEach(p =>
                        {
                            p.IsGrounding = true;
                            p.GroundingStorageLocationId = asnDtl.GroudingStorageLocationId;
                            p.GroudingLpn = p.Lpn;
                        });

                        // The tasks for those pallets are found by pallet id, using the current
                        // task's order type, and each one receives the same target location, lot
                        // and operator.
                        var taskList = taskController.GetTaskManagements(taskEntity.OrderType, asnDiskList.Select(s => s.Id).ToList(), null);
                        taskList.ForEach(task =>
                        {
                            UpdateTaskValue(toStorageLocation, data, task, lot, Operator);

                        });
                        RepositoryFactory.Save(taskList);

                        // In this branch the put-away quantity is the sum of pallet ReceiveQty,
                        // not data.Qty. Pallets with null or non-positive quantities are skipped,
                        // so 5, 3 and null give 8.
                        decimal diskQty = asnDiskList.Where(p => p.ReceiveQty > 0).Sum(p => p.ReceiveQty.Value);//计算卡板总数量

                        //修改ASN单据明细上架数量小于合格数量时的ASN明细状态
                        asnDtl.GroundingQty += diskQty;
                        // The unshelved quantity is derived as qualified minus grounded, with a
                        // null qualified quantity counted as 0. For example, qualified 10 and
                        // grounded 8 leave 2.
                        asnDtl.UnGroundingQty = (asnDtl.QualifiedQty ?? 0) - asnDtl.GroundingQty;

                        service.UpdateAsnDetailState(asnDtl);
                        RepositoryFactory.Save(asnDiskList);
                    }
                    else
                    {
                        // A plain detail updates only the scanned task, and the submitted quantity
                        // is added to the grounded total.
                        UpdateTaskValue(toStorageLocation, data, taskEntity, lot, Operator);

                        //修改ASN单据明细上架数量小于合格数量时的ASN明细状态
                        asnDtl.GroundingQty += data.Qty;
                        asnDtl.UnGroundingQty = (asnDtl.QualifiedQty ?? 0) - asnDtl.GroundingQty;
                        service.UpdateAsnDetailState(asnDtl);
                    }

                    // Runs after the detail quantities are updated, so UpdateBill inside TransData
                    // sees the new totals.
                    transactions = TransData(data, asnDtl, taskEntity, lot, toStorageLocation);

                    // UnGroundingQty has already been reduced here. For example, with qualified
                    // 10, grounded 0 and a submitted 4, the remainder is 6 and 4 < 6, so a
                    // follow-up task is issued. A submit that covers both the task and the
                    // remainder issues none.
                    if (data.Qty < taskEntity.Qty || data.Qty < asnDtl.UnGroundingQty)
                    {
                        //当任务未完成，需要下发新的task
                        CreateNewTask(taskEntity, data.Qty, asnDtl);
                    }

                    //如果是序列号物料，则需要修改序列号状态为入库
                    if (itemStockData is not null && sns.Count > 0)
                    {
                        // Serial labels are moved to the target location and LPN, and then the
                        // ASN's serial records are updated, only when the item returned stock data
                        // and serials were collected.
                        labelex.UpdatePackingLabelSns(sns, null, toStorageLocation, data.ToLpn, true);
                        service.GroudingUpdateAsnSn(sns, asnDtl);//修改ASN序列档状态
                    }

                    if (asn.IsEnableDelivery)
                    {
                        service.GroupUpdateAsnDeliveryDetailData(asnDtl, data.Qty);//修改发货明细
                    }

                    //抽样破坏
                    if (asnDtl.SampleDestructQty != null && asnDtl.SampleDestructQty > decimal.Zero)
                    {
                        UpdateSampleAsnDetailState(asnDtl);
                        // The ASN is reloaded after the direct SQL updates so that UpdateAsnState
                        // works on current rows rather than on the copy loaded at the start.
                        asn = RF.GetById<Asn>(asn.Id);
                        service.UpdateAsnState(new List<Asn> { asn });
                        // The recomputed header state is written with a direct update rather than
                        // by saving the whole ASN.
                        DB.Update<Asn>()
                            .Set(s => s.AsnState, asn.AsnState)
                            .Where(s => s.Id == asn.Id)
                            .Execute();
                    }

                    UpdateScanGroundingLpn(data, asn);

                    transactionScope.Complete();//事务提交
                    // The inventory adjustment for the ASN is started through
                    // AsyncHelper.InvokeSafe, and the ERP upload of the returned transactions runs
                    // after Complete.
                    AsyncHelper.InvokeSafe(() => AppRuntime.Service.Resolve<IAllocate>().AsnCreateFinishInventoryAdjust(asn.Id), null);
                    AppRuntime.Logger.Info(L10nFormat("PDA扫描上架上传ERP:ASN{0}",asn.No));
                    AppRuntime.Service.Resolve<ReceiptTransactionController>().UploadExternalSystem(transactions);
                }
                catch (Exception ex)
                {
                    // Every failure, including validation errors, is rethrown as a
                    // ValidationException that carries only the original message; the original
                    // exception type and stack trace are not passed on.
                    throw new ValidationException(ex.Message);
                }
            }
        }

        /// <summary>
        /// 填充生成上架事务与库存所需数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="asnDtl"></param>
        /// <param name="task"></param>
        /// <param name="lot"></param>
        /// <param name="toStorageLocationId"></param>
        /// <returns></returns>
        private List<InvTransaction> TransData(ScanSubmitTaskData data, AsnDetail asnDtl, TaskManagement task, Lot lot, double toStorageLocationId)
        {
            // TransData builds a single inventory movement of data.Qty from the task's suggested
            // source location and LPN to the chosen location and scanned LPN. The on-hand state is
            // the same on both sides, so only the location changes. It then finishes the task and
            // returns the posted transactions for the caller to upload.
            List<double> EmployeeIdList = new List<double>() { AppRuntime.IdentityId };

            var service = AppRuntime.Service.Resolve<AsnService>();
            var collectData = new List<InvCollectData>();
            var taskFinishDatas = new List<TaskFinishData>();
            List<double> taskFids = new List<double>();
            var sns = service.GetAsnSn(asnDtl.Id);
            // The delivery line is looked up by the detail's delivery line number and, together
            // with the detail's serials, feeds the transaction header that is marked
            // AsnReceiveComplete.
            var asnDeliveryDetail= AppRuntime.Service.Resolve<AsnService>().GetDeliveryDetailByLineNo(asnDtl.AsnId,asnDtl.DeliveryLineNo);
            var transactionData = AppRuntime.Service.Resolve<ReceiptTransactionController>().CreateTransactionData(asnDtl.Asn, asnDtl, asnDeliveryDetail, sns);
            transactionData.TransactionType = TransactionType.AsnReceiveComplete;

            //移库质检状态
            var state = service.GetOnhandState(asnDtl.InspectionResult, asnDtl.QuaInspectionProcess);

            StockTrans stocktrans = new StockTrans()
            {
                FromLocationId = task.SuggestFromLocId.Value,
                FromLpn = task.SuggestFromLpn,
                FromOnhandState = state,
                ToLocationId = toStorageLocationId,
                ToLpn = data.ToLpn,
                ToOnhandState = state,
                Qty = data.Qty,
            };

            InvCollectData collect = new InvCollectData()
            {
                item = asnDtl.Item,
                lot = lot,
                stockTrans = stocktrans,
                baseTransactionData = transactionData,
                ItemExtProp = asnDtl.ItemExtProp,
                ItemExtPropName = asnDtl.ItemExtPropName
            };
            collectData.Add(collect);

            taskFinishDatas.Add(new TaskFinishData()
            {
                OrderType = asnDtl.Asn.OrderType,
                EmployeeIdList = EmployeeIdList,
                BillDtlId = task.BillDtlId,
                TaskSourceId = task.TaskSourceId,
                LotId = lot.Id,
                StockTrans = stocktrans
            });

            //更新ASN状态
            UpdateBill(asnDtl);

            if (taskFinishDatas.Count > 0)
                AppRuntime.Service.Resolve<TaskController>().FinishTask(taskFinishDatas);

            var transtionResult = AppRuntime.Service.Resolve<ReceiptTransactionController>().InvTransaction(collectData);

            return transtionResult;
        }

        /// <summary>
        /// 验证并获取上架库位ID
        /// </summary>
        /// <param name="data"></param>
        /// <param name="asnDetail"></param>
        /// <returns></returns>
        private double ValidationLoc(ScanSubmitTaskData data, AsnDetail asnDetail)
        {
            // ValidationLoc and ValidationLoc2 resolve the scanned location code to an id and,
            // when a real target LPN is given, check it against existing qualified on-hand stock
            // for this item, lot and extension property. ValidationLoc2 differs only in passing an
            // optional preset location to GetEffectiveLocationId2.
            var service = AppRuntime.Service.Resolve<WarehouseController>();
            var toStorageLocation = service.GetEffectiveLocationId(data.WarehouseId, data.ToLocCode);
            if (!toStorageLocation.HasValue) throw new ValidationException(L10nFormat("库位{0}不存在或不可用", data.ToLocCode));
            InvOptionalParam optional = new() { ItemExtProp = asnDetail.ItemExtProp, Lpn = data.ToLpn, State = OnhandState.Qualified, };
            // An empty LPN or "*" skips the LPN checks.
            if (data.ToLpn.IsNotEmpty() && data.ToLpn != "*")
            {
                var lpn = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandByWorkFeed(toStorageLocation.Value, asnDetail.ItemId, asnDetail.Lot, optional);
                if (lpn != null)
                {
                    // Moving into a different LPN requires that the on-hand stock found for it is
                    // at the same location code. Keeping the same LPN requires that its on-hand
                    // quantity equals the submitted quantity, so the whole LPN moves.
                    if (data.FromLpn != data.ToLpn)
                    {
                        if (lpn.StorageLocationCode != data.ToLocCode)
                            throw new ValidationException(L10N("上架后目标LPN在库存表中不只在一个库位有库存!"));
                    }
                    else
                    {
                        if (lpn.Qty != data.Qty)
                            throw new ValidationException(L10N("上架后目标LPN在库存表中不只在一个库位有库存!"));
                    }
                }
            }
            return toStorageLocation.Value;
        }

        /// <summary>
        /// ASN修改代码，修改批次页面后的代码-20231226
        /// 验证并获取上架库位ID
        /// </summary>
        /// <param name="data"></param>
        /// <param name="asnDetail"></param>
        /// <returns></returns>
        private double ValidationLoc2(ScanSubmitTaskData data, AsnDetail asnDetail, StorageLocation location = null)
        {
            var service = AppRuntime.Service.Resolve<WarehouseController>();
            var toStorageLocation = service.GetEffectiveLocationId2(data.WarehouseId, data.ToLocCode, location);
            if (!toStorageLocation.HasValue) throw new ValidationException(L10nFormat("库位{0}不存在或不可用", data.ToLocCode));
            InvOptionalParam optional = new() { ItemExtProp = asnDetail.ItemExtProp, Lpn = data.ToLpn, State = OnhandState.Qualified, };
            // This applies the same LPN rules as ValidationLoc: an empty LPN or "*" skips them, a
            // different LPN must match the location code, and the same LPN must match the
            // quantity.
            if (data.ToLpn.IsNotEmpty() && data.ToLpn != "*")
            {
                var lpn = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandByWorkFeed(toStorageLocation.Value, asnDetail.ItemId, asnDetail.Lot, optional);
                if (lpn != null)
                {
                    if (data.FromLpn != data.ToLpn)
                    {
                        if (lpn.StorageLocationCode != data.ToLocCode)
                            throw new ValidationException(L10N("上架后目标LPN在库存表中不只在一个库位有库存!"));
                    }
                    else
                    {
                        if (lpn.Qty != data.Qty)
                            throw new ValidationException(L10N("上架后目标LPN在库存表中不只在一个库位有库存!"));
                    }
                }
            }
            return toStorageLocation.Value;
        }


        /// <summary>
        /// 验证任务
        /// </summary>
        private TaskManagement ValidationTask(double taskId)
        {
            // View properties are loaded eagerly because the caller later uses the task's order
            // type, bill ids and suggested source.
            var model = RF.GetById<TaskManagement>(taskId, new EagerLoadOptions().LoadWithViewProperty());
            if (model == null) throw new ValidationException(L10N("任务不存在"));

            // The task's GetById value must equal the current identity.
            if (model.State != TaskState.InProgress
                        || model.GetById != AppRuntime.IdentityId)
            {
                throw new ValidationException(L10N("任务状态不是执行中或任务领取人不是当前登陆账户"));
            }
            return model;
        }

        #region 修改判断条件 为SN管理只是开关，Sn就是核验，目前改为取消SN的开关SNModel

        /// <summary>
        /// The checks run only for serial-numbered items in SnManage mode; other items return their
        /// stock data, or null, without touching the list. The RIDs from every scan relation are
        /// appended to the caller's list, and each distinct serial must be in Input state and be a
        /// live lowest-level label.
        /// </summary>
        private ItemStockData ValidationItemStockData(ScanSubmitTaskData data, List<string> Sns)
        {
            var _packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var itemStockDataController = AppRuntime.Service.Resolve<ItemExtController>();
            var itemStockData = itemStockDataController.GetItemStockData(data.ItemCode);
            if (itemStockData?.IsSerialNumber is true && itemStockData?.SerialModel == SerialModel.SnManage)
            {
                data.SnRelation.Select(p => p.RIDs).ForEach(p => { Sns.AddRange(p); });
                Sns = Sns.Distinct().ToList();
                if (_packingLabelExService.CheckPackingLabelsCountBySnState(Sns, SNState.Input) != Sns.Count) throw new ValidationException(L10N("存在标签序列号状态不是入库"));//判断扫码序列号是否存在为已入库
                if (_packingLabelExService.CheckLowestLabelCount(Sns) != Sns.Count) throw new ValidationException(L10N("存在不是最底层标签或标签已作废"));
                //查询所有最底层标签的所属的最顶层标签
                var topSns = data.SnRelation.Select(a => a.TopSn).Distinct().ToList();
                // Top labels are keyed by number. A top serial that is not found throws inside the
                // loop below rather than here.
                var topDic = _packingLabelExService.GetLabelBaseDatas(topSns).ToDictionary(p => p.No, p => p);
                var topLabelIds = topDic.Values.Select(a => a.Id).ToList();

                //获取最底层及实际存在的所有标签
                var trees = _packingLabelExService.GetPackingLabelByRootIds(topLabelIds);
                data.SnRelation.ForEach(p =>
                {
                    var topSn = topDic.GetValue(p.TopSn);
                    if (topSn == null) throw new ValidationException(L10nFormat("标签不存在{0}", p.TopSn));
                    //标签sn
                    var PnOrSnTreeList = trees.Where(a => a.RootId == topSn.Id).ToList();
                    if (PnOrSnTreeList.Count > 0)
                    {
                        var farNo = PnOrSnTreeList.Select(f => f.PackageNo).ToList();
                        // Leaf labels are those whose number is no other label's PackageNo, and
                        // their quantities must add up to the top label's quantity. For example,
                        // top T with qty 3 holds box B, which holds S1, S2 and S3 with qty 1 each:
                        // the leaves sum to 3, which passes.
                        decimal snTotal = PnOrSnTreeList.Where(f => !farNo.Contains(f.No)).Sum(f => f.Qty);
                        if (snTotal != topSn.Qty) throw new ValidationException(L10nFormat("标签{0}：序列号汇总数量{1}不等于标签数量{2}", topSn.No, snTotal, topSn.Qty));
                    }
                });

                //判断扫描的序列码是否绑定发货明细
                bool checkAsnSn = AppRuntime.Service.Resolve<AsnService>().CheckExistsGroudConfirm(Sns, data.BillId);//【ASN单据】序列页签存在【上架确认】，不允许直接做上架扫描
                if (checkAsnSn) throw new ValidationException(L10N("ASN序列号页签存在[上架确认]的序列号"));
            }
            return itemStockData;
        }
        #endregion

        /// <summary>
        /// 校验单据明细
        /// </summary>
        /// <param name="asnDtl"></param>
        private void ValidationAsnDtl(AsnDetail asnDtl)
        {
            // A missing detail, or one already in Grounding state, cannot be put away again.
            if (asnDtl == null)
            {
                throw new ValidationException(L10N("未找到单据明细信息"));
            }

            if (asnDtl.AsnState == AsnState.Grounding)
            {
                throw new ValidationException(L10N("ASN明细不能进行上架操作"));
            }
        }
    }
}
