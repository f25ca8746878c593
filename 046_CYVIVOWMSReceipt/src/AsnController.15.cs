using CYVIVO.Collections;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Instruct;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Entities;
using CYVIVO.WMS.Instructs;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {
        private void GroudingCheck(CYVIVO.Domain.EntityList<AsnDetail> asnDetailList, List<double> asnDetailIdList)
        {
            //单据增量check
            if (asnDetailList.Count != asnDetailIdList.Count)
            {
                throw new ValidationException("您想收货的ASN单明细不存在于系统！".L10N());
            }

            //Check状态
            var asnDetailStateError = asnDetailList
                .Where(p => p.AsnState != AsnState.QuaInspection
                    && p.AsnState != AsnState.PartQuaInspection
                    && p.AsnState != AsnState.PartGrounding).Select(p => p.LineNo).ToList();

            if (asnDetailStateError.Count > 0)
            {
                throw new ValidationException("行号为:{0}的明细不是部分质检、已质检、部分上架，不能上架！".L10nFormat(string.Join(",", asnDetailStateError)));
            }

            var asnDetailQtyError = asnDetailList.Any(f => f.UnGroundingQty <= 0);
            if (asnDetailQtyError)
            {
                throw new ValidationException("未上架数必需大于0！".L10N());
            }

            // Null counts as one distinct value, so a mix of null and a set warehouse fails.
            if (asnDetailList.Select(p => p.ToErpWarehouseId).Distinct().Count() > 1)
                throw new ValidationException("所有上架明细的Erp子库必需一致".L10N());

            var asnSns = Resolve<AsnService>().GetAsnSn(asnDetailIdList);
            if (asnSns.Count > 0)
            {
                var ls = Resolve<PackingLabelExService>().GetLabelBaseDatas(asnSns.Select(a => a.SN).Distinct().ToList());
                var rootLabels = Resolve<PackingLabelExService>().GetLabelBaseDatas(ls.Select(a => a.RootId).Distinct().ToList());
                ls.GroupBy(a => a.RootId).ForEach(p =>
                {
                    var rootLabel = rootLabels.FirstOrDefault(b => b.Id == p.Key);
                    var qty = p.Sum(b => b.Qty);
                    // The serial labels under one root must add up to the root's quantity.
                    // Example: children of 4 and 6 under a root of 10 pass.
                    if (rootLabel.Qty != qty) throw new ValidationException("序列号的汇总数量{2}不等于最上级条码[{0}]的数量{1}".L10nFormat(rootLabel.No, rootLabel.Qty, qty));
                });
            }
        }

        private void ItemStockCheck(ItemStockData itemStockData, AsnDetail q)
        {
            // This applies only to one-by-one serial items outside encoding disks. Disk lines are
            // checked per disk when their labels are updated.
            if (itemStockData != null &&
                itemStockData.IsSerialNumber == true &&
                itemStockData.SerialModel == SerialModel.OneByOne
               && !q.IsEncodingDisk)
            {
                var asnSn = Resolve<AsnService>().GetAsnSn(q.Id);
                var sns = asnSn.Select(p => p.SN).ToList();
                var lables = Resolve<PackingLabelExService>().GetLabelBaseDatas(sns, false);
                var sumQty = lables.Sum(p => p.Qty);
                // Example: ActualQty 10 with labels of 4 and 6 passes. Labels of 4 and 5 fail.
                if (q.ActualQty != sumQty)
                    throw new ValidationException("明细行号:{0}中的实到数量{1}与标签表的数量{2}不一致".L10nFormat(q.LineNo, q.ActualQty, sumQty));
            }
        }

        private void SetTranDataByAsnDetail(AsnDetail q, List<InvCollectData> collectDatas, List<TaskFinishData> taskFinishDataList, Lot lot, OnhandState onhandState, List<double> empIdList, InvTransactionData transDatas)
        {
            // Stock moves from the receiving location to the grounding location with the same LPN
            // and onhand state. One instance is shared by the collect data and the task data.
            StockTrans stockTrans = new StockTrans
            {
                FromLocationId = q.ReceiveStorageLocationId,
                FromLpn = q.Lpn,
                FromOnhandState = onhandState,
                ToLocationId = q.GroudingStorageLocationId.Value,
                ToLpn = q.Lpn,
                ToOnhandState = onhandState,
                Qty = q.GroundingQty
            };

            InvCollectData collectData = new InvCollectData
            {
                item = q.Item,
                lot =lot,
                stockTrans = stockTrans,
                baseTransactionData = transDatas,
                ItemExtProp = q.ItemExtProp,
                ItemExtPropName = q.ItemExtPropName
            };

            collectDatas.Add(collectData);

            taskFinishDataList.Add(new TaskFinishData
            {
                OrderType = q.Asn.OrderType,
                EmployeeIdList = empIdList,
                BillDtlId = q.Id,
                TaskSourceId = q.Id,
                LotId = lot.Id,
                StockTrans = stockTrans
            });
        }
        private void SetTranDataByAsnDisk(AsnDisk b, AsnDetail q, List<InvCollectData> collectDatas, List<TaskFinishData> taskFinishDataList, Lot lot, OnhandState onhandState, List<double> empIdList, InvTransactionData transDatas)
        {
            // The move goes from the disk's advised location to its grounding location for the
            // disk quantity.
            StockTrans stockTrans = new StockTrans
            {
                FromLocationId = b.AdviseStorageLocationId.Value,
                FromLpn = b.Lpn,
                FromOnhandState = onhandState,
                ToLocationId = b.GroundingStorageLocationId.Value,
                ToLpn = b.Lpn,
                ToOnhandState = onhandState,
                Qty = b.Qty
            };

            InvCollectData collectData = new InvCollectData
            {
                item= q.Item,
                lot= lot,
                stockTrans = stockTrans,
                baseTransactionData = transDatas,
                ItemExtProp = q.ItemExtProp,
                ItemExtPropName = q.ItemExtPropName
            };

            collectDatas.Add(collectData);

            taskFinishDataList.Add(new TaskFinishData
            {
                OrderType = q.AsnOrderType,
                EmployeeIdList = empIdList,
                BillDtlId = q.Id,
                TaskSourceId = b.Id,
                LotId = lot.Id,
                StockTrans = stockTrans
            });
        }
        public virtual void GroundingAsnDetail(List<double> asnDetailIdList)
        {
          
            var asnService = Resolve<AsnService>();
            var sendTransService = Resolve<ReceiptTransactionController>();
            var taskService = Resolve<TaskController>();

            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<AsnDetail>().Where(p => asnDetailIdList.Contains(p.Id)).Execute();

                var asnDetailList = Resolve<AsnService>().GetAsnDetailList(asnDetailIdList, null);
                var asnDeliveryDeialList = Resolve<AsnService>().GetAsnDeliveryDetailList(asnDetailIdList, null);

                // The ASN of the first detail supplies the order type, warehouse and delivery
                // setting for every detail below.
                var firstAsnDetail = asnDetailList.FirstOrDefault();
                var asn = firstAsnDetail.Asn;
                // A null receiving location counts as not automated.
                var autoIdList = asnDetailList.Where(f => f.ReceiveStorageLocation?.IsAutomatedStorage ?? false).Select(a => a.Id).ToList();
                if (autoIdList.Count > 0)
                {
                    var asnDisk = Resolve<AsnService>().GetAsnDisk(autoIdList);
                    // Put-away is refused while any instruct for these disks is still in the sent
                    // state.
                    var instructTaskLists = Resolve<CYVIVO.WMS.Interfaces.IInstruct>().GetInstructTaskIds(asn.OrderType, firstAsnDetail.AsnId, asnDisk.Select(a => a.Id).ToList(), new List<WMSStatus>() { WMSStatus.Sends });
                    if (instructTaskLists.Count > 0)
                    {
                        throw new ValidationException("明细关联的任务下不能有WMS指令状态为“下发”的指令".L10N());
                    }
                }
                // All checks run before any detail is changed, so a failure leaves nothing
                // modified in the transaction.
                GroudingCheck(asnDetailList, asnDetailIdList);
                // The stage location may be null. The grounding location then comes from the
                // detail itself.
                var stageStorageLocation = Resolve<WarehouseController>().GetStageStorageLocation(asn.WarehouseId);

                var encodingIdList = asnDetailList.Where(p => p.IsEncodingDisk).Select(p => p.Id).ToList();
                var asnDiskLists = asnService.GetAsnDisk(encodingIdList);

                var networkPurchaseOrderDetailIds = new List<double>();
                
                // The current identity is recorded as the employee finishing the tasks.
                var empIdList = new List<double> { AppRuntime.IdentityId };
                List<InvCollectData> collectDatas = new List<InvCollectData>();
                List<TaskFinishData> taskFinishDataList = new List<TaskFinishData>();

                // An item with no stock data yields null, and the serial checks for it are
                // skipped.
                var itemIds = asnDetailList.Select(p => p.ItemId).Distinct().ToList();
                var itemStockDatas = Resolve<ItemExtController>()
                    .GetItemStockData(itemIds)
                    .ToDictionary(p => p.ItemId);

                foreach (AsnDetail q in asnDetailList)
                {
                    var asnSns = asnService.GetAsnSn(q.Id);
                    // The delivery detail is matched on ASN and delivery line number, and may be
                    // null.
                    var netDeliveryDetail = asnDeliveryDeialList
                        .FirstOrDefault(TempN => TempN.AsnId == q.AsnId
                            && TempN.LineNo == q.DeliveryLineNo);

                    itemStockDatas.TryGetValue(q.ItemId, out var itemStockData);
                    ItemStockCheck(itemStockData, q);

                    InvTransactionData transDatas = sendTransService.CreateTransactionData(asn, q, netDeliveryDetail, asnSns);
                    // The transaction type is set to ASN_Grounding whatever CreateTransactionData
                    // returned.
                    transDatas.TransactionType = TransactionType.ASN_Grounding;

                    //获取批次
                    var lot = Resolve<LotController>().GetLot(q.Lot);

                    // This must be set before the transaction and label steps below, because they
                    // read GroudingStorageLocationId.Value. It throws when no location can be
                    // resolved.
                    q.GroudingStorageLocationId = GetGroudingStorageLocation(q, stageStorageLocation?.Id, true);
                    q.ToErpWarehouseId = GetErpGroudingStorageLocation(q, stageStorageLocation?.Id, true);


                    // The state is set to Grounding even when only some disks are grounded in this
                    // call.
                    q.AsnState = AsnState.Grounding;

                    CreateItemLabelByAsnDtl(q, q.GroudingStorageLocationId);

                    // Purchase order detail ids are kept unique for the state update below.
                    if (q.PurchaseOrderDetailId != null && !networkPurchaseOrderDetailIds.Contains(q.PurchaseOrderDetailId.Value))
                        networkPurchaseOrderDetailIds.Add(q.PurchaseOrderDetailId.Value);

                    // InspectionResult must be set. Value throws on null.
                    OnhandState state = Resolve<AsnService>().GetOnhandState(q.InspectionResult.Value, q.QuaInspectionProcess);
                    if (q.IsEncodingDisk)
                    {
                        // Only disks not grounded before are moved, so a repeated call does not
                        // post the same disk twice.
                        var ql = asnDiskLists.Where(a => a.AsnDetailId == q.Id && !a.IsGrounding).ToList();
                        ql.ForEach(b =>
                        {
                            b.IsGrounding = true;
                            b.GroundingStorageLocationId = q.GroudingStorageLocationId.Value;
                            b.GroudingLpn = b.Lpn;

                            // Each disk not yet grounded adds its quantity. Example: QualifiedQty
                            // 10 with 4 already grounded and a disk of 3 gives GroundingQty 7 and
                            // UnGroundingQty 3.
                            q.GroundingQty += b.Qty;
                            q.UnGroundingQty = q.QualifiedQty.GetValueOrDefault() - q.GroundingQty;

                            SetTranDataByAsnDisk(b, q, collectDatas, taskFinishDataList, lot, state, empIdList, transDatas);

                            if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.OneByOne)
                            {
                                // Type 2 moves the disk's labels and serials.
                                UpdatePackingLabels(null, q, b, false, 2);
                            }
                        });
                    }
                    else
                    {
                        // A non-disk line is grounded in full at once. A null QualifiedQty grounds
                        // 0.
                        q.GroundingQty = q.QualifiedQty == null ? decimal.Zero : q.QualifiedQty.Value;
                        q.UnGroundingQty = decimal.Zero;
                        SetTranDataByAsnDetail(q, collectDatas, taskFinishDataList, lot, state, empIdList, transDatas);

                        if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.OneByOne)
                        {
                            // Type 3 moves the detail's serials to its grounding location.
                            UpdatePackingLabels(null, q, null, false, 3);
                        }
                    }

                    // The delivery detail is updated only once the line is fully grounded and the
                    // ASN has delivery enabled. Partly grounded lines skip it.
                    if (q.QualifiedQty != q.GroundingQty)
                    {
                        continue;
                    }

                    if (!asn.IsEnableDelivery)
                    {
                        continue;
                    }

                    Resolve<AsnService>().GroupUpdateAsnDeliveryDetailData(q, (decimal)q.GroundingQty);
                }

                if (taskFinishDataList.Count > 0)
                {
                    // Tasks are finished before the inventory transactions are registered.
                    taskService.FinishTask(taskFinishDataList);
                }

                //交易数据登记(创建事务)
                var InvTransactions = sendTransService.InvTransaction(collectDatas);
                // All loaded disks are saved, including those of lines left unchanged.
                RepositoryFactory.Save(asnDiskLists);
                RepositoryFactory.Save(asnDetailList);

                var asnLists = Resolve<AsnService>().GetAsnListByDetailId(asnDetailIdList);

                // The ASN state is recomputed after the details are saved.
                asnService.UpdateAsnState(asnLists.ToList());
                RepositoryFactory.Save(asnLists);

                asnService.UpdatePurchaseOrderState(networkPurchaseOrderDetailIds, null, null, null);

                var lpnList = asnDetailList.Select(p => p.Lpn).ToList();
                // The pile update uses the number of the first ASN.
                Resolve<PileController>().UpdatePiles(lpnList, asnLists.FirstOrDefault().No, BusinessType.Receipt);

                scope.Complete();

                // The upload is started only after the scope is marked complete.
                AsyncHelper.InvokeSafe(() =>
                {
                    Resolve<ReceiptTransactionController>().UploadExternalSystem(InvTransactions, true);
                });
            }                 
        }


        /// <summary>
        /// 更新标签状态
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDetail"></param>
        /// <param name="asnDisk"></param>
        /// <param name="isQc"></param>
        /// <param name="type">
        /// 0: 到货关闭    到货关闭生成码盘数据->收发单锁定LPN->标签状态 盘点冻结
        /// 1：非码盘根据收货生成码盘数据    收发单锁定LPN->标签状态 盘点冻结
        /// 2：码盘        收发单锁定LPN->标签状态
        /// 3:非码盘不生码盘(质检))  收发单锁定LPN->标签状态
        /// </param>
        public virtual void UpdatePackingLabels(Asn asn, AsnDetail asnDetail , AsnDisk asnDisk, bool isQc ,int type)
        {
            AsnService asnService = Resolve<AsnService>();
            PackingLabelSnService PackingLabel = Resolve<PackingLabelSnService>();
            double? ToLocationId = null;
            // Types 0 and 1 need a non-null asn. Types 0 and 2 need asnDisk. Any other type does
            // nothing.
            if (type == 0)
            {
                //到货关闭
                ToLocationId = asnDisk.AdviseStorageLocationId;
                List<string> sns = asnService.GetAsnSnByLpn(asnDetail.Id, asnDisk.Lpn).Select(p => p.SN).Distinct().ToList();                
                PackingLabel.UpdatePackingLabelSns(sns, asn.WarehouseId, ToLocationId, asnDisk.Lpn, true);
            }
            else if (type == 1)
            {
                //非码盘收货
                var asnSns = asnService.GetAsnSn(asnDetail.Id);
                var sns = asnSns.Select(s => s.SN).ToList();
                ToLocationId = asnDetail.ReceiveStorageLocationId;
                PackingLabel.UpdatePackingLabelSns(sns, asn.WarehouseId, ToLocationId, asnDetail.Lpn, true);
            }
            else if(type == 2)
            {
                //码盘
                ToLocationId = asnDisk.GroundingStorageLocationId;
                // This picks the labels on the disk LPN in Grounded or Received state and clears
                // their LPN at the new location.
                var SNStates = new List<SNState>() { SNState.Grounded, SNState.Received };
                IList<LabelSnLocationData> labels = Resolve<PackingLabelSnService>().GetLabelSnLocationDatasByLpn(asnDisk.Lpn, SNStates);
                var sns = labels.Select(p => p.Sn).Distinct().ToList();
                PackingLabel.UpdatePackingLabelSns(sns, null, ToLocationId, string.Empty, false, null, isReceived: true);
                asnService.GroudingUpdateAsnSn(sns, asnDetail);
            }
            else if(type == 3)
            {
                //非码盘上架
                var asnSns = asnService.GetAsnSn(asnDetail.Id);
                var sns = asnSns.Select(s => s.SN).ToList();
                ToLocationId = asnDetail.GroudingStorageLocationId; 
                PackingLabel.UpdatePackingLabelSns(sns, null, ToLocationId, string.Empty, false, null, isReceived: true);
                asnService.GroudingUpdateAsnSn(sns, asnDetail);
            }
        }


        /// <summary>
        /// 获取Asn上架库位实体对象
        /// </summary>
        /// <param name="asnDetail"></param>
        /// <param name="stageId"></param>
        /// <param name="isThrowErr"></param>
        /// <returns></returns>
        public virtual double GetGroudingStorageLocation(AsnDetail asnDetail, double? stageId, bool isThrowErr = true)
        {
            double gsId = 0;
            // With a stage location and a non-temporary receiving location, the goods stay where
            // they were received, so the from and to locations are the same. Otherwise the
            // detail's preset location is used. 0 means none.
            if (stageId != null && !(asnDetail.ReceiveStorageLocation.IsTemporary))
            {
                gsId = asnDetail.ReceiveStorageLocationId;
            }
            else
            {
                if (asnDetail.GroudingStorageLocationId != null && asnDetail.GroudingStorageLocationId > 0)
                {
                    gsId = asnDetail.GroudingStorageLocationId.Value;
                }
            }

            // The throw happens only when isThrowErr is true. Otherwise the caller gets 0.
            if(gsId==0 && isThrowErr)
                throw new ValidationException("ASN单行[{0}]上架库位不能为空".L10nFormat(asnDetail.LineNo));            

            return gsId;

        }

        public virtual double? GetErpGroudingStorageLocation(AsnDetail asnDetail, double? stageId, bool isThrowErr = true)
        {
            // Starts at 0 and never throws. A 0 or null result means no location was resolved.
            double? gsId = 0;
            // This branch condition must match GetGroudingStorageLocation, so the ERP warehouse
            // belongs to the location chosen there.
            if (stageId != null && !(asnDetail.ReceiveStorageLocation.IsTemporary))
            {
                gsId = asnDetail?.ReceiveStorageLocation.ErpWarehouseId;
            }
            else
            {
                if (asnDetail.GroudingStorageLocationId != null && asnDetail.GroudingStorageLocationId > 0)
                {
                    gsId = asnDetail?.GroudingStorageLocation.ErpWarehouseId;
                }
            }

            return gsId;
        }
    }
}
