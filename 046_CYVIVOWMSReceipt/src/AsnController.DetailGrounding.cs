/*
 * Grounds (puts away) received ASN detail lines in one "WMS" transaction scope. It reloads the
 * lines, checks them and their automated-storage instructions, and picks each line's put-away
 * location. Encoded-disk lines are grounded disk by disk; other lines are grounded for their whole
 * qualified quantity. Each line adds inventory collect data and task-finish data that are booked
 * together after the loop. Disks, details and ASN headers are then saved, purchase-order state and
 * piles are updated, and the scope is completed before the external upload is started.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;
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

        /// <summary>
        /// 销售退货送货单明细上架：与送货单明细上架同一流程
        /// </summary>
        public virtual void GroundingSaleRetAsnDetail(List<double> asnDetailIdList)
        {
            // Sales-return details go through exactly the same put-away path, with no extra
            // checks.
            GroundingAsnDetail(asnDetailIdList);
        }

        /// <summary>
        /// Expects asnDetailIdList to hold details of one ASN: the header, order type and warehouse
        /// are all taken from the first loaded detail.
        /// </summary>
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

                var firstAsnDetail = asnDetailList.FirstOrDefault();
                var asn = firstAsnDetail.Asn;
                // Only lines received into automated storage are checked for instructions.
                var autoIdList = asnDetailList.Where(f => f.ReceiveStorageLocation?.IsAutomatedStorage ?? false).Select(a => a.Id).ToList();
                if (autoIdList.Count > 0)
                {
                    var asnDisk = Resolve<AsnService>().GetAsnDisk(autoIdList);
                    // Any instruction of these lines' disks still in the Sends state blocks the
                    // whole batch, so nothing is grounded while the automated system has work
                    // outstanding.
                    var instructTaskLists = Resolve<CYVIVO.WMS.Interfaces.IInstruct>().GetInstructTaskIds(asn.OrderType, firstAsnDetail.AsnId, asnDisk.Select(a => a.Id).ToList(), new List<WMSStatus>() { WMSStatus.Sends });
                    if (instructTaskLists.Count > 0)
                    {
                        throw new ValidationException("明细关联的任务下不能有WMS指令状态为“下发”的指令".L10N());
                    }
                }
                GroudingCheck(asnDetailList, asnDetailIdList);
                // The stage location may be null; GetGroudingStorageLocation then relies on the
                // line's own grounding location.
                var stageStorageLocation = Resolve<WarehouseController>().GetStageStorageLocation(asn.WarehouseId);

                var encodingIdList = asnDetailList.Where(p => p.IsEncodingDisk).Select(p => p.Id).ToList();
                // Loaded once for all encoded-disk lines and filtered per line in the loop, so the
                // same objects are saved after the loop.
                var asnDiskLists = asnService.GetAsnDisk(encodingIdList);

                var networkPurchaseOrderDetailIds = new List<double>();
                
                // Only the current user is passed along as the operator for the transaction and
                // task data.
                var empIdList = new List<double> { AppRuntime.IdentityId };
                List<InvCollectData> collectDatas = new List<InvCollectData>();
                List<TaskFinishData> taskFinishDataList = new List<TaskFinishData>();

                var itemIds = asnDetailList.Select(p => p.ItemId).Distinct().ToList();
                // Keyed by ItemId so each line gets a single lookup; an item with no stock data
                // gives null to ItemStockCheck.
                var itemStockDatas = Resolve<ItemExtController>()
                    .GetItemStockData(itemIds)
                    .ToDictionary(p => p.ItemId);

                foreach (AsnDetail q in asnDetailList)
                {
                    var asnSns = asnService.GetAsnSn(q.Id);
                    var netDeliveryDetail = asnDeliveryDeialList
                        .FirstOrDefault(TempN => TempN.AsnId == q.AsnId
                            && TempN.LineNo == q.DeliveryLineNo);

                    itemStockDatas.TryGetValue(q.ItemId, out var itemStockData);
                    ItemStockCheck(itemStockData, q);

                    // The transaction template is built per line and then typed as an ASN
                    // grounding before the disk or detail rows are filled from it.
                    InvTransactionData transDatas = sendTransService.CreateTransactionData(asn, q, netDeliveryDetail, asnSns);
                    transDatas.TransactionType = TransactionType.ASN_Grounding;

                    //获取批次
                    var lot = Resolve<LotController>().GetLot(q.Lot);

                    // Always called with isThrowErr true, so a line with no usable location stops
                    // the whole batch inside the scope.
                    q.GroudingStorageLocationId = GetGroudingStorageLocation(q, stageStorageLocation?.Id, true);
                    q.ToErpWarehouseId = GetErpGroudingStorageLocation(q, stageStorageLocation?.Id, true);


                    q.AsnState = AsnState.Grounding;

                    CreateItemLabelByAsnDtl(q, q.GroudingStorageLocationId);

                    // Collects each purchase-order detail once, for the single state update after
                    // the loop.
                    if (q.PurchaseOrderDetailId != null && !networkPurchaseOrderDetailIds.Contains(q.PurchaseOrderDetailId.Value))
                        networkPurchaseOrderDetailIds.Add(q.PurchaseOrderDetailId.Value);

                    OnhandState state = Resolve<AsnService>().GetOnhandState(q.InspectionResult.Value, q.QuaInspectionProcess);
                    if (q.IsEncodingDisk)
                    {
                        // Disks already grounded are skipped, so calling this again for the same
                        // line does not count them twice.
                        var ql = asnDiskLists.Where(a => a.AsnDetailId == q.Id && !a.IsGrounding).ToList();
                        ql.ForEach(b =>
                        {
                            b.IsGrounding = true;
                            b.GroundingStorageLocationId = q.GroudingStorageLocationId.Value;
                            b.GroudingLpn = b.Lpn;

                            // Quantities add up per disk: with QualifiedQty 10, GroundingQty 0 and
                            // a disk of 4, GroundingQty becomes 4 and UnGroundingQty 6.
                            q.GroundingQty += b.Qty;
                            q.UnGroundingQty = q.QualifiedQty.GetValueOrDefault() - q.GroundingQty;

                            SetTranDataByAsnDisk(b, q, collectDatas, taskFinishDataList, lot, state, empIdList, transDatas);

                            if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.OneByOne)
                            {
                                UpdatePackingLabels(null, q, b, false, 2);
                            }
                        });
                    }
                    else
                    {
                        // A line without disks is grounded in full, and a missing QualifiedQty
                        // counts as zero.
                        q.GroundingQty = q.QualifiedQty == null ? decimal.Zero : q.QualifiedQty.Value;
                        q.UnGroundingQty = decimal.Zero;
                        SetTranDataByAsnDetail(q, collectDatas, taskFinishDataList, lot, state, empIdList, transDatas);

                        if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.OneByOne)
                        {
                            UpdatePackingLabels(null, q, null, false, 3);
                        }
                    }

                    // Delivery details are updated only for fully grounded lines on ASNs with
                    // delivery enabled; a partly grounded disk line skips it.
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

                // Tasks are finished in one call for all lines, before the inventory transactions
                // are booked.
                if (taskFinishDataList.Count > 0)
                {
                    taskService.FinishTask(taskFinishDataList);
                }

                //交易数据登记(创建事务)
                var InvTransactions = sendTransService.InvTransaction(collectDatas);
                // Saved after the transaction is booked, so the grounding flags and quantities
                // persist together with it in the same scope.
                RepositoryFactory.Save(asnDiskLists);
                RepositoryFactory.Save(asnDetailList);

                var asnLists = Resolve<AsnService>().GetAsnListByDetailId(asnDetailIdList);

                // Header states are recalculated from the details already saved above.
                asnService.UpdateAsnState(asnLists.ToList());
                RepositoryFactory.Save(asnLists);

                asnService.UpdatePurchaseOrderState(networkPurchaseOrderDetailIds, null, null, null);

                var lpnList = asnDetailList.Select(p => p.Lpn).ToList();
                // Piles of all LPNs are updated under the number of the first ASN found.
                Resolve<PileController>().UpdatePiles(lpnList, asnLists.FirstOrDefault().No, BusinessType.Receipt);

                // The external upload is started only after the scope is marked complete, so it
                // never runs for put-away work that was not committed.
                scope.Complete();

                AsyncHelper.InvokeSafe(() =>
                {
                    Resolve<ReceiptTransactionController>().UploadExternalSystem(InvTransactions, true);
                });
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
            // Returns the stage-aware location: with a stage location and a non-temporary receive
            // location, the receive location is used. Otherwise a positive stored grounding
            // location is used. For example, stageId 5 with a temporary receive location and
            // GroudingStorageLocationId 12 gives 12. No match leaves 0.
            double gsId = 0;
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

            // With isThrowErr false the caller receives 0 and must handle it itself.
            if(gsId==0 && isThrowErr)
                throw new ValidationException("ASN单行[{0}]上架库位不能为空".L10nFormat(asnDetail.LineNo));            

            return gsId;

        }
    }
}
