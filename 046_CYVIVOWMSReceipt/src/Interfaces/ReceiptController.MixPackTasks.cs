/*
 * Completes putaway for mixed-pallet receipts. Scanned task lines are first validated as a batch.
 * Each line is then posted to the ASN detail, stock, task and pile records, and a follow-up task
 * is created for any quantity still open. MixPackSubmitTasks is the entry point.
 * ValidationMixSubmitTasks must run before the grounding loop, because it fills the shared sns and
 * packingLabelSns lists that the loop and the per-line item check read. Other helpers record task
 * actuals, choose the party name shown for an ASN, and pass receipt results to an upload in a
 * callback.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.PO;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Receipt.Service;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.WMS.Shipment.Trans;
using StockTrans = CYVIVO.Inventory.Transactions.StockTrans;
using CYVIVO.MES;
using CYVIVO.Warehouses.Enums;
using CYVIVO.Packages;
using CYVIVO.QMS;
using CYVIVO.DataSync;
using CYVIVO.WMS.Receipt.Receipt;
using Task = System.Threading.Tasks.Task;
#endregion

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        /// <summary>
        /// 更新任务记录实绩数据
        /// </summary>
        private void UpdateTaskValue(double storageId, ScanSubmitTaskData data, TaskManagement task, Lot lot,
            ActualOperator actualOperator)
        {
            // Marks the task finished and records the scanned destination location and LPN, the
            // scanned quantity and the finish time.
            task.State = TaskState.Finished;
            task.ActualToLocId = storageId;
            task.ActualToLpn = data.ActualToLpn;
            task.ActualLotId = lot.Id;
            task.ActualLotId = task.SuggestLotId;
            task.EndDate = DateTime.Now;
            task.ActualQty = data.Qty;

            // The operator is appended rather than replacing earlier entries, so the task keeps
            // every operator added to it.
            task.ActualOperatorList.Add(actualOperator);

            // A task that was never started gets its BeginDate set here, right after EndDate, so
            // its LengthTime comes out as roughly zero minutes. With a real start, for example
            // 10:00 to 10:15, LengthTime is 15.
            if (!task.BeginDate.HasValue) task.BeginDate = DateTime.Now;
            var t = task.EndDate.Value - task.BeginDate.Value;
            task.LengthTime = (decimal)t.TotalMinutes;
        }

        /// <summary>
        /// 生成剩余数量的新任务
        /// </summary>
        private void CreateNewTask(TaskManagement task, decimal qty, AsnDetail asnDtl)
        {
            // The remainder task gets a fresh number and copies the bill, item, lot, source and
            // grouping fields. It clears the claimant, the actual destination, quantity, lot and
            // timing fields, and returns to Released, so it must be claimed again. Qty is the
            // unfilled part: task.Qty 10 with qty 4 gives 6.
            var newTask = new TaskManagement
            {
                ReleaseDate = DateTime.Now,
                No = AppRuntime.Service.Resolve<TaskController>().GetTaskNo(),
                GetById = null,
                Qty = task.Qty - qty,
                ActualQty = null,
                ActualLotId = null,
                State = TaskState.Released,
                ActualToLocId = null,
                ActualToLpn = string.Empty,
                BeginDate = null,
                EndDate = null,
                LengthTime = null,
                ActualFromLocId = task.ActualFromLocId,
                ActualFromLpn = task.ActualFromLpn,
                BillDtlId = task.BillDtlId,
                BillDtlNo = task.BillDtlNo,
                BillId = task.BillId,
                BillNo = task.BillNo,
                FromAreaId = task.FromAreaId,
                FromWarehouseId = task.FromWarehouseId,
                ItemId = task.ItemId,
                ItemExtProp = task.ItemExtProp,
                ItemExtPropName = task.ItemExtPropName,
                Level = task.Level,
                OperationRequires = task.OperationRequires,
                OrderType = task.OrderType,
                ProjectNo = task.ProjectNo,
                StateDesc = task.StateDesc,
                StorerCode = task.StorerCode,
                SuggestFromLocId = task.SuggestFromLocId,
                SuggestFromLpn = task.SuggestFromLpn,
                SuggestLot = task.SuggestLot,
                SuggestToLpn = task.SuggestToLpn,
                SuggestLotId = task.SuggestLotId,
                TaskGroupId = task.TaskGroupId,
                TaskSourceId = task.TaskSourceId,
                SecondBillDtlNo = task.SecondBillDtlNo,
                ToAreaId = task.ToAreaId,
                ToWarehouseId = task.ToWarehouseId,
                TransactionId = task.TransactionId,
                TransactionType = task.TransactionType
            };

            // The suggested destination is worked out again from the ASN rather than copied. A
            // storage location sets SuggestToLocId, and a station or station group sets
            // SuggestToStation to its code. Any other result leaves both unset.
            var toEntity = AppRuntime.Service.Resolve<AsnService>().GetLocation(asnDtl.Asn, asnDtl);
            if (toEntity is StorageLocation)
            {
                newTask.SuggestToLocId = toEntity.Id;
            }
            else if (toEntity is Station)
            {
                newTask.SuggestToStation = toEntity.GetProperty(Station.CodeProperty);
            }
            else if (toEntity is StationGroup)
            {
                newTask.SuggestToStation = toEntity.GetProperty(StationGroup.CodeProperty);
            }

            // Saved on its own, inside whatever transaction scope the caller has open.
            RF.Save(newTask);
        }

        /// <summary>
        /// 获取关联方
        /// </summary>
        public virtual string GetRelevantParty(Asn asn)
        {
            // Later checks overwrite earlier ones, so the enterprise name beats the customer name,
            // which beats the supplier name. An id that is null, zero or negative counts as
            // absent. If none is set, an empty string is returned.
            var relevantParty = string.Empty;

            if (asn.SupplierId.HasValue && asn.SupplierId.Value > 0)
            {
                relevantParty = asn.SupplierName;
            }

            if (asn.CustomerId.HasValue && asn.CustomerId.Value > 0)
            {
                relevantParty = asn.CustomerName;
            }

            if (asn.EnterpriseId.HasValue && asn.EnterpriseId.Value > 0)
            {
                relevantParty = asn.EnterpriseName;
            }

            return relevantParty;
        }

        /// <summary>
        /// 异步回传收货指令实绩
        /// </summary>
        /// <param name="data"></param>
        public virtual void ScanUploadErpTask(ScanSubmitTaskData data)
        {
            // The work is handed to AsyncHelper.InvokeSafe as a callback. The ASN is reloaded by
            // BillId inside it, and a missing ASN simply ends the callback.
            AsyncHelper.InvokeSafe(() =>
            {
                var asn = RF.GetById<Asn>(data.BillId);
                if (asn == null) return;

                var asns = new List<Asn> { asn };
                // NoOrder ASNs skip the upload entirely.
                if (asn.OrderType != OrderType.NoOrder)
                {
                    // Apart from ProReceipt, an ASN is uploaded only while it is in the Grounding
                    // state.
                    if ((asn.OrderType != OrderType.ProReceipt) && (asn.AsnState != AsnState.Grounding))
                        return;

                    // Report mode defaults to Many2One and is changed only for the order types
                    // below. For example, a PurchaseReceipt from ErpWay uploads as One2One, while
                    // one from any other source uploads as One2Many.
                    var upmode = (int)EnumReportMode.Many2One;
                    switch (asn.OrderType)
                    {
                        // An OutReceipt from a source other than ErpWay or Internal keeps the
                        // Many2One default.
                        case OrderType.OutReceipt:
                            //来源于推式 进入该流程
                            if (asn.AsnSource == AsnSource.ErpWay)
                                upmode = (int)EnumReportMode.One2One;
                                //来源于拉式 进入流程
                            else if (asn.AsnSource == AsnSource.Internal)
                                upmode = (int)EnumReportMode.Many2One;

                            break;

                        case OrderType.VmiWmsAllocation:
                            upmode = (int)EnumReportMode.One2One;
                            break;

                        case OrderType.PurchaseReceipt:
                            if (asn.AsnSource == AsnSource.ErpWay)
                                upmode = (int)EnumReportMode.One2One;
                            else
                                upmode = (int)EnumReportMode.One2Many;
                            break;
                    }

                    // Only this single ASN is sent, always tagged ReceiptRegHu, the same type set
                    // on the putaway transactions below.
                    AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadTransactionsToInf(asns, asn.OrderType, upmode, TransactionType.ReceiptRegHu);
                }
            }, null);
        }


        #region 混盘收货

        /// <summary>
        /// 混盘上架
        /// </summary>
        /// <param name="datas"></param>
        private void MixPackSubmitTasks(List<ScanSubmitTaskData> datas)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            // These lists start empty and are filled by ValidationMixSubmitTasks. Both are then
            // passed on to the grounding loop.
            var sns = new List<string>();
            var packingLabelSns = new List<LabelSnLocationData>();
            //获取asndtls  
            var asnDtls = asnService.GetAsnDetailList(datas.Select(p => p.BillDtlId).Distinct().ToList());
            //校验扫描数据
            var tasks = ValidationMixSubmitTasks(datas, sns, packingLabelSns);
            // ASN ids come from the loaded details, so a scan line whose detail id was not found
            // matches no ASN and is never grounded.
            var asnIds = asnDtls.Select(p => p.AsnId).Distinct().ToList();
            HandleMixPackGroundingTask(asnIds, asnDtls, datas, tasks, sns, packingLabelSns);
        }

        /// <summary>
        /// 混盘收货 上架
        /// </summary>
        /// <param name="asnIds"></param>
        /// <param name="asnDtls"></param>
        /// <param name="datas"></param>
        /// <param name="tasks"></param>
        /// <param name="sns"></param>
        /// <param name="labelSns"></param>
        private void HandleMixPackGroundingTask(List<double> asnIds, EntityList<AsnDetail> asnDtls,
             List<ScanSubmitTaskData> datas, EntityList<TaskManagement> tasks, List<string> sns,
             IList<LabelSnLocationData> labelSns)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var transCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();

            // Scan lines are grouped by ASN. Each line is validated and then posted in a separate
            // WMS transaction scope, which is completed only after all of that line's updates.
            foreach (var asnId in asnIds)
            {
                // asnIds were built from asnDtls, so a matching detail always exists here. Its Asn
                // supplies the detail list looked up below.
                var asn = asnDtls.FirstOrDefault(p => p.AsnId == asnId).Asn;
                var dtlIds = asnDtls.Where(p => p.AsnId == asnId).Select(p => p.Id).ToList();
                var scanDatas1 = datas.Where(p => dtlIds.Contains(p.BillDtlId)).ToList();

                scanDatas1.ForEach(data =>
                {
                    // The task comes from the list returned by validation, matched by the scan
                    // line's TaskId.
                    var task = tasks.FirstOrDefault(p => p.Id == data.TaskId);

                    //校验
                    var itemStockData = ValidationMixPackItemStockData(data, labelSns, task);

                    var asnDtl = asn.AsnDetailList.FirstOrDefault(p => p.Id == data.BillDtlId);
                    // The returned location id becomes the stock destination and is also recorded
                    // on the ASN detail and its disks.
                    var storeLocationId = ValidationLoc(data, asnDtl);
                    //获取调用库存事务的数据
                    var invTransactionData = transCtl.CreateTransactionData(asn, asnDtl, null, null);
                    // The generic receipt transaction data is retyped as ReceiptRegHu for putaway.
                    invTransactionData.TransactionType = TransactionType.ReceiptRegHu;
                    var employeeIds = new List<double> { AppRuntime.IdentityId };
                    var invCollectDatas = new List<InvCollectData>();
                    var taskDatas = new List<TaskFinishData>();

                    var lot = AppRuntime.Service.Resolve<LotController>().GetLot(asnDtl.Lot);

                    // This is set before the disk branch because each disk copies it as its
                    // grounding location.
                    asnDtl.GroudingStorageLocationId = storeLocationId; 

                    using (var scope = DbAccesserFactory.TransactionScope("WMS"))
                    {
                        DB.Update<AsnDetail>().Where(p => p.Id == data.BillDtlId).Execute();

                        OnhandState onhandState;
                        StockTrans stockTrans;
                        InvCollectData invCollectData;
                        EntityList<AsnDisk> asnDiskList;
                        // A disk-encoded detail is grounded as a whole disk list. Every returned
                        // disk is marked grounded on its own LPN, and the sum of the positive
                        // ReceiveQty values is added instead of the scanned Qty. For example,
                        // QualifiedQty 80, GroundingQty 0 and disks of 50 and 30 give GroundingQty
                        // 80 and UnGroundingQty 0.
                        if (asnDtl.IsEncodingDisk)
                        {
                            asnDiskList = asnService.GetAsnDiskListData(asnDtl.Id, true);
                            asnDiskList.ForEach(p =>
                            {
                                p.IsGrounding = true;
                                p.GroundingStorageLocationId = asnDtl.GroudingStorageLocationId;
                                p.GroudingLpn = p.Lpn;
                            });
                            var allDiskQty = asnDiskList.Where(p => p.ReceiveQty > 0).Sum(p => p.ReceiveQty.Value);

                            asnDtl.GroundingQty += allDiskQty;
                            asnDtl.UnGroundingQty = asnDtl.QualifiedQty.GetValueOrDefault() - asnDtl.GroundingQty;

                            asnService.UpdateAsnDetailState(asnDtl);
                            //更新盘数据
                            RepositoryFactory.Save(asnDiskList);
                        }
                        else
                        {
                            // Otherwise the scanned Qty is added, and a missing QualifiedQty
                            // counts as 0. For example, QualifiedQty 100, GroundingQty 30 and Qty
                            // 20 give GroundingQty 50 and UnGroundingQty 50.
                            asnDtl.GroundingQty += data.Qty;
                            asnDtl.UnGroundingQty = asnDtl.QualifiedQty.GetValueOrDefault() - asnDtl.GroundingQty;
                            asnService.UpdateAsnDetailState(asnDtl);
                        }

                        //计算转换onhandState
                        onhandState = asnService.GetOnhandState(asnDtl.InspectionResult, asnDtl.QuaInspectionProcess);

                        //事务的stockTrans数据
                        stockTrans = new StockTrans
                        {
                            FromLocationId = task.SuggestFromLocId.Value,
                            FromLpn = task.SuggestFromLpn,
                            FromOnhandState = onhandState,
                            ToLocationId = storeLocationId,
                            ToLpn = data.ToLpn,
                            ToOnhandState = onhandState,
                            Qty = data.Qty
                        };
                        // Both onhand states are the same value, derived from the inspection
                        // result. The transaction therefore moves stock from the task's suggested
                        // source location and LPN to the scanned location and ToLpn without
                        // changing its state. SuggestFromLocId must have a value.
                        invCollectData = new InvCollectData
                        {
                            item = asnDtl.Item,
                            lot = lot,
                            stockTrans = stockTrans,
                            baseTransactionData = invTransactionData,
                            ItemExtProp = asnDtl.ItemExtProp,
                            ItemExtPropName = asnDtl.ItemExtPropName
                        };
                        invCollectDatas.Add(invCollectData);

                        // The task-finish record carries the same stockTrans as the inventory
                        // transaction, so the two describe one movement.
                        taskDatas.Add(new TaskFinishData
                        {
                            OrderType = asnDtl.Asn.OrderType,
                            EmployeeIdList = employeeIds,
                            BillDtlId = task.BillDtlId,
                            TaskSourceId = task.TaskSourceId,
                            LotId = lot.Id,
                            StockTrans = stockTrans
                        });
                        // Runs after the detail's grounding quantities were updated above.
                        UpdateBill(asnDtl);
                        //根据扫描的数据完成任务实绩
                        if (taskDatas.Count > 0) AppRuntime.Service.Resolve<TaskController>().FinishTask(taskDatas);
                        //调用库存数据
                        transCtl.InvTransaction(invCollectDatas);

                        // A remainder task is created when this scan covers less than the task, or
                        // less than what is still ungrounded after it. For example, task.Qty 10
                        // with Qty 4 creates a task for 6.
                        if (data.Qty < task.Qty || data.Qty < asnDtl.UnGroundingQty)
                        {
                            CreateNewTask(task, data.Qty, asnDtl);
                        }

                        #region 更新序列号库存属性

                        // sns holds the serials of the whole submitted batch, not just this line,
                        // and they are all moved to this line's location and ToLpn. This step is
                        // skipped when no item stock data was found.
                        if (itemStockData != null && sns.Count > 0)
                        {
                            labelSnService.UpdatePackingLabelSns(sns, null, storeLocationId, data.ToLpn, true);
                            asnService.GroudingUpdateAsnSn(sns, asnDtl); 
                        }
                        // Delivery details are adjusted by the scanned Qty, even on the disk
                        // branch where GroundingQty grew by the disk total.
                        if (asn.IsEnableDelivery)
                        {
                            asnService.GroupUpdateAsnDeliveryDetailData(asnDtl, data.Qty);
                        }

                        #endregion

                        // Pile records are updated inside the same scope, before it is completed.
                        UpdateScanGroundingLpn(data, asn);

                        scope.Complete();
                    }
                } );
            }
        }

        /// <summary>
        /// 混盘收货 上架 更新托盘greounding
        /// </summary>
        /// <param name="data"></param>
        /// <param name="asn"></param>
        private void UpdateScanGroundingLpn(ScanSubmitTaskData data, Asn asn)
        {
            // Both the source and destination pallets are tagged with the ASN number under
            // ReceiptPacked.
            var lpns = new List<string>();
            lpns.Add(data.FromLpn);
            lpns.Add(data.ToLpn);
            AppRuntime.Service.Resolve<PileController>().UpdatePiles(lpns, asn.No, BusinessType.ReceiptPacked);
        }
        #endregion

        #region 验证混盘数据

        /// <summary>
        /// 混盘收货校验获取
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="sns"></param>
        /// <param name="packingLabelSns"></param>
        /// <returns></returns>
        private EntityList<TaskManagement> ValidationMixSubmitTasks(List<ScanSubmitTaskData> datas, List<string> sns,
            List<LabelSnLocationData> packingLabelSns)
        {
            var commonCollectServcie = AppRuntime.Service.Resolve<CommonCollectServcie>();
            var pileCtl = AppRuntime.Service.Resolve<PileController>();
            //校验id 不存在
            var taskIds = datas.Select(p => p.TaskId).Distinct().ToList();
            var tasks = AppRuntime.Service.Resolve<TaskController>().GetTaskManagements(taskIds);

            // Only a fully empty result fails here. The next check requires every loaded task to
            // be InExecute and claimed by the current identity.
            if (!tasks.Any())
            {
                throw new ValidationException("任务不存在".L10N());
            }

            if (tasks.Any(p => p.State != TaskState.InExecute || p.GetById != AppRuntime.IdentityId))

            {
                throw new ValidationException("任务状态不是执行中或任务领取人不是当前登陆账户".L10N());
            }

            //获取目标托盘 校验 状态 非关闭或作废
            var toLpns = datas.Where(p => p.ActualToLpn.IsNotEmpty() && p.ActualToLpn != "*")
                .Select(p => p.ActualToLpn)
                .Distinct()
                .ToList();
            // Target pallets leave out empty and "*" values and are de-duplicated before the batch
            // pile check.
            pileCtl.ValidateBatchPileData(toLpns);

            #region 校验序列号

            // RIDs are de-duplicated only within each scan line, so sns can repeat serials across
            // lines.
            datas.ForEach(p =>
            {
                //最底层箱上的序列号
                sns.AddRange(p.SnRelation.SelectMany(t => t.RIDs).Distinct().ToList());
            });
            //检验序列号是否存在或作废 非有效
            var labelCtl = AppRuntime.Service.Resolve<PackingLabelExService>();
            var result = labelCtl.CheckLabelExists(sns);
            // A result of 0 from the label check rejects the whole batch.
            if ( result == 0) 
            {
                throw new ValidationException("最下级标签已作废".L10N());
            }   

            //检验序列号状态 与库存状态 已完整到上架库存 序列号
            var sndatas = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(sns);
            // Every serial must still be waiting for putaway. The message lists every serial that
            // fails.
            if (sndatas.Any(p => p.SNState != SNState.WaitForPutaway))
            {
                throw new ValidationException("序列号:[{0}]序列号状态不是入库状态".L10nFormat(string.Join(",",
                    sndatas.Where(p => p.SNState != SNState.WaitForPutaway).Select(p => p.Sn).ToList())));
            }

            // Every serial must also be in qualified stock, with failing serials listed the same
            // way.
            if (sndatas.Any(p => p.OnhandState != OnhandState.Qualification))
            {
                throw new ValidationException("序列号:[{0}]库存状态不是合格状态".L10nFormat(string.Join(",",
                    sndatas.Where(p => p.OnhandState != OnhandState.Qualification).Select(p => p.Sn).ToList())));
            }

            //检验是否已经上架确认
            var result3 = AppRuntime.Service.Resolve<AsnService>().CheckExistsGroudConfirm(sns);
            // Any serial that already has putaway confirmation data rejects the batch.
            if (result3)
            {
                throw new ValidationException("序列号存在上架确认数据".L10N());
            }

            // Both sides are de-duplicated before ToDictionary, which throws on a repeated key.
            // The distinct top-level scanned numbers are then compared with the distinct
            // lowest-level serials.
            var dic = datas.SelectMany(p => p.SnRelation).Select(p => p.TopSn).Distinct().ToDictionary(p => p, p => p);
            var sndic = sns.Distinct().ToDictionary(p => p, p => p);
            commonCollectServcie.CompareScanNoAndLowestLabelQty(dic, sndic);
            #endregion

            // The loaded serial location data is handed back through packingLabelSns for the
            // per-line location and LPN check.
            packingLabelSns.AddRange(sndatas);

            // The tasks are returned for the grounding loop to match by TaskId.
            return tasks;
        }

         

        /// <summary>
        /// 混盘收货检验项目
        /// </summary>
        /// <param name="data"></param>
        /// <param name="labelSns"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private ItemStockData ValidationMixPackItemStockData(ScanSubmitTaskData data,
            IList<LabelSnLocationData> labelSns,
            TaskManagement task)
        {
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            // Item stock data is looked up by the scanned item code, with view properties loaded.
            var itemStockData = itemExtController.GetItemStockData(data.ItemCode,
                new EagerLoadOptions().LoadWithViewProperty());

            // The location and LPN checks apply only when CheckIsLocation is true for the item.
            // Every serial in the batch must sit at this task's suggested source location and LPN,
            // so a batch drawn from two source pallets fails here.
            if (itemExtController.CheckIsLocation(itemStockData))
            {
                //检验序列号库位与任务来源库位是否一致
                if (labelSns.Any(p => p.StorageLocationId != task.SuggestFromLocId))
                {
                    throw new ValidationException("最下级的序列号库位与任务号:[{0}]的建议来源库位:[{1}]不一致".L10nFormat(task.No,
                        task.SuggestFromLocCode));
                }

                //检验序列号LPN与任务来源LPN是否一致
                if (labelSns.Any(p => p.Lpn != task.SuggestFromLpn))
                {
                    throw new ValidationException("最下级的序列号LPN与任务号:[{0}]的建议来源LPN:[{1}]不一致".L10nFormat(task.No,
                        task.SuggestFromLpn));
                }
            }

            // The data is returned whether or not the checks ran. A null result makes the caller
            // skip the serial updates.
            return itemStockData;
        }
        
        #endregion 

    }
}
