/*
 * Reverses ASN receipts. The two public cancel methods check the selected detail ids inside a WMS
 * transaction scope, then hand the ASNs to AsnCancelData, which does the reversal. AsnCancelData
 * walks each selected detail and builds stock-removal movements, either from its disk records or
 * from its own location and LPN. It also writes quantities back to delivery lines or purchase
 * order details and resets the detail to Audit. Only after the loop does it post all movements in
 * one inventory call and save the disks, the ASN state and the ASNs.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Receipt.Trans;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Query;
using CYVIVO.MES;
using CYVIVO.PO;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;
using System.Data;
using System.Linq.Expressions;
using CYVIVO.DataSync;
using CYVIVO.LES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.MES.WorkOrders;
using CYVIVO.QMS;
using CYVIVO.ShipPlan;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService
    {

        /// <summary>
        /// 取消ASN明细
        /// </summary>
        /// <param name="asnDtlIds"></param>
        /// <returns></returns>
        public virtual AsnState CancelAsnDetail(List<double> asnDtlIds)
        {
            // Everything below, including AsnCancelData's saves and the inventory transaction,
            // runs in this scope. Any ValidationException thrown before Complete leaves the whole
            // cancel uncommitted.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                DB.Update<AsnDetail>().Where(p => asnDtlIds.Contains(p.Id)).Execute();
                // The ASN headers are loaded from the detail ids. If none are found, the cancel is
                // rejected before any state check.
                var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDtlIds);
                if (!asnList.Any())
                {
                    throw new ValidationException("您想取消的ASN单不存在于系统！".L10N());
                }
                var asnDetailList = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailList(asnDtlIds);
                // Every selected detail must be part or fully collected. A detail that needs no
                // IQC may also be in inspection, grounding or part grounding. One detail out of
                // range rejects the whole request.
                if (!asnDetailList.All(f => (f.AsnState == AsnState.PartCollect || f.AsnState == AsnState.Collect) || (!f.IsNeedIqc && (f.AsnState == AsnState.QuaInspection || f.AsnState == AsnState.Grounding || f.AsnState == AsnState.PartGrounding)))) throw new ValidationException("选择的明细状态不正确".L10N());

                //取消ASN时间限制
                var addnMs = ConfigService.GetConfig(new AsnIsEnabelConfig(), typeof(Asn));
                if (addnMs != null)
                {
                    // The time limit is measured from the earliest create date among the ASNs of
                    // the selected details.
                    var createDate = asnList.Min(a => a.CreateDate);
                    // The cast truncates, so only whole hours count against the limit, which is
                    // exclusive. With a limit of 6, an ASN created 5h50m ago gives hours = 5 and
                    // may be cancelled; at exactly 6h0m it gives 6 and is rejected.
                    int hours = (int)(DateTime.Now - createDate).TotalHours;
                    if (!(hours < addnMs.CancelTimeLimit))
                        throw new ValidationException(OverCancelTimeLimitStr);
                }

                // Serial checks apply only when the selected details have serial records. Details
                // without serials skip straight to the reversal.
                var _asnSnList = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asnDtlIds);
                if (_asnSnList.Any())
                {
                    var labelSnList = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(_asnSnList.Select(a => a.SN).Distinct().ToList());
                    // Each distinct serial is looked up once. A single serial in any state other
                    // than FreightBit blocks the cancel.
                    if (labelSnList.Any(a => a.SNState != SNState.FreightBit)) throw new ValidationException("需取消的明细关联的序列号状态存在不是入库状态".L10N());
                    //如果存在序列号，序列号的数量必须和最上级条码数量一致
                    var packingLabelList = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelRoots(labelSnList.Select(a => a.Sn).ToList());
                    // Root labels are grouped by number and quantity, and each group's LowestQty
                    // values must add up to the root quantity. For a root of Qty 10, entries of 4
                    // and 6 pass, while 4 and 5 throw with that root's number.
                    packingLabelList.GroupBy(f => new { f.No, f.Qty }).ForEach(a =>
                    {
                        if (a.Sum(f => f.LowestQty) != a.Key.Qty) throw new ValidationException("序列号数量不等于最上级条码[{0}]的数量".L10nFormat(a.Key.No));
                    });
                }

                AsnCancelData(asnList, asnDtlIds);

                ts.Complete();

                // The first ASN is never null here because of the Any check above. Its state is
                // read after AsnCancelData has run, so it reflects the reversal.
                return asnList.FirstOrDefault().AsnState;
            }
        }

        /// <summary>
        /// 虚拟仓DN单配套下ASN的取消提供手动解绑的数据使用
        /// </summary>
        /// <param name="asnDtlIds"></param>
        /// <returns></returns>
        public virtual AsnState CancelVirtualWhAsnDetail(List<double> asnDtlIds)
        {
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                DB.Update<AsnDetail>().Where(p => asnDtlIds.Contains(p.Id)).Execute();
                var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDtlIds);
                if (!asnList.Any())
                {
                    throw new ValidationException("您想取消的ASN单不存在于系统！".L10N());
                }
                var asnDetailList = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailList(asnDtlIds);
                // This entry point is stricter: only fully collected details qualify, and there is
                // no serial or label check.
                if (!asnDetailList.All(f => f.AsnState == AsnState.Collect)) throw new ValidationException("选择的明细状态不正确".L10N());

                //取消ASN时间限制
                var addnMs = ConfigService.GetConfig(new AsnIsEnabelConfig(), typeof(Asn));
                if (addnMs != null)
                {
                    var createDate = asnList.Min(a => a.CreateDate);
                    int hours = (int)(DateTime.Now - createDate).TotalHours;
                    if (!(hours < addnMs.CancelTimeLimit))
                        throw new ValidationException(OverCancelTimeLimitStr);
                }

                // isFromVirtual is true, so every reversed movement draws from Normal on-hand
                // stock whatever the inspection result.
                AsnCancelData(asnList, asnDtlIds, false, true);

                ts.Complete();

                return asnList.FirstOrDefault().AsnState;
            }
        }

        /// <summary>
        /// 设置库存对象
        /// </summary>
        /// <param name="transDatas"></param>
        /// <param name="stockTrans"></param>
        /// <param name="lot"></param>
        /// <param name="q"></param>
        /// <returns></returns>
        private InvCollectData SetInvCollectData(BaseTransactionData transDatas, StockTrans stockTrans,
            Lot lot, AsnDetail q)
        {
            // The movement is flagged as a receive and carries the detail's item and extended
            // properties. This ties the stock movement to the ASN's transaction data for the
            // inventory controller.
            var v = new InvCollectData
            {
                item = q.Item,
                lot = lot,
                stockTrans = stockTrans,
                baseTransactionData = transDatas,
                isReceive = true,
                ItemExtProp = q.ItemExtProp,
                ItemExtPropName = q.ItemExtPropName
            };

            return v;
        }

        /// <summary>
        ///  关闭收货任务，释放库存，扣减ASN收货数量，物料单扣减计划数量， 送检数量， ASN单取消处理
        /// </summary>
        /// <param name="asnList"></param> asn集合
        /// <param name="asnDtlIds"></param> asn集合
        /// <param name="isBillHandle"></param> 账单处理
        public virtual void AsnCancelData(EntityList<Asn> asnList, List<double> asnDtlIds, bool isBillHandle = false, bool isFromVirtual = false)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var invCtl = AppRuntime.Service.Resolve<InvTransactionController>();
            var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();
            // Lots are gathered from every detail line of the loaded ASNs, not only the selected
            // ones, so one lookup covers all lots used below.
            var lotCodes = asnList.SelectMany(p => p.AsnDetailList.Select(t => t.Lot).Distinct().ToList()).Distinct().ToList();
            var asnDiskList = AppRuntime.Service.Resolve<AsnService>().GetAsnDisk(asnDtlIds);
            var collectDatas = new List<InvCollectData>();
            var lotList = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodes);
            // These ids, like collectDatas and updateLabelNos, accumulate across all ASNs and are
            // consumed only after the loop.
            var collectDetailIdList = new List<double>();
            var updateLabelNos = new List<string>();
            asnList.ForEach(p =>
            {
                p.AsnDetailList.Where(q => asnDtlIds.Contains(q.Id)).ForEach(q =>
                {
                    // The lot may be null if no lot with that code exists. It is passed along
                    // unchecked.
                    var lot = lotList.FirstOrDefault(t => t.Code == q.Lot);
                    // The on-hand state is computed before the inspection fields are cleared
                    // below. It therefore still sees the detail's original InspectionResult.
                    var onhandState = GetInvOnhandState(q);
                    if (isFromVirtual) onhandState = OnhandState.Normal;
                    if (!q.IsNeedIqc)
                    {
                        q.QuaInspectionState = QuaInspectionState.Default;
                        q.QuaInspectionProcess = null;
                        q.QualifiedQty = null;
                        q.UnQualifiedQty = null;
                        q.InspectionResult = null;
                    }
                    var transDatas = transReceiptCtl.CreateTransactionData(p, q, null, null);
                    transDatas.TransactionType = TransactionType.拆解;
                    // Only details in these states produce stock movements and count as reversed.
                    // Other selected details still get the quantity write-back and the Audit reset
                    // below.
                    if (q.AsnState == AsnState.PartCollect || q.AsnState == AsnState.Collect || ((q.AsnState == AsnState.QuaInspection || q.AsnState == AsnState.PartGrounding || q.AsnState == AsnState.Grounding) && !q.IsNeedIqc))
                    {
                        //是否有启用上架分盘
                        if (q.IsEncodingDisk)
                        {
                            // With disk encoding, one removal movement is built per received disk
                            // record of this detail with a positive quantity. Each movement is
                            // taken from the disk's advised location and LPN rather than the
                            // detail's.
                            asnDiskList.Where(a => a.AsnDetailId == q.Id && a.IsReceive && (a.ReceiveQty.GetValueOrDefault() > 0))
                                .ForEach(b =>
                                {
                                    //添加收货库存取消交易
                                    var trans = new StockTrans
                                    {
                                        FromLocationId = b.AdviseStorageLocationId.Value,
                                        FromLpn = b.Lpn,
                                        FromOnhandState = onhandState,
                                        Qty = b.ReceiveQty.GetValueOrDefault()
                                    };
                                    collectDatas.Add(SetInvCollectData(transDatas, trans, lot, q));
                                });

                            q.IsEncodingDisk = false;
                        }
                        else
                        {
                            // Without disks, a single movement removes the detail's ActualQty (0
                            // when null) from its receive location and LPN.
                            var trans = new StockTrans
                            {
                                FromLocationId = q.ReceiveStorageLocationId,
                                FromLpn = q.Lpn,
                                FromOnhandState = onhandState,
                                Qty = q.ActualQty.GetValueOrDefault()
                            };
                            collectDatas.Add(SetInvCollectData(transDatas, trans, lot, q));
                        }
                        collectDetailIdList.Add(q.Id);


                    }

                    // Delivery-enabled ASNs spread the reversal over their delivery lines. Other
                    // ASNs write straight back to the linked purchase order detail, if there is
                    // one.
                    if ((p.IsEnableDelivery))
                    {
                        SetAsnDeliveryDetailCancelQty(p, q);
                    }
                    else
                    {
                        //当asn单收货取消：平台系统反写采购单上的收货数量
                        if (q.PurchaseOrderDetailId.HasValue) SetAsnDetailPoDtlQty(q);
                    }

                    // Every selected detail returns to Audit, whether or not stock was reversed
                    // for it.
                    q.AsnState = AsnState.Audit;
                });

                if (collectDetailIdList.Any())
                {
                    // The task close and serial removal are skipped for an ASN when no detail has
                    // been reversed so far.
                    AppRuntime.Service.Resolve<TaskController>().CloseBillDtlTasks(p.OrderType,
                               collectDetailIdList);

                    var _snList = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asnDtlIds);
                    if (_snList.Any())
                    {
                        updateLabelNos.AddRange(_snList.Select(t => t.SN).Distinct().ToList());
                        // The serial numbers are kept in updateLabelNos so their label state can
                        // be reset after the loop. Then the ASN-serial link rows are deleted.
                        _asnSnDao.DeleteAsnSn(_snList.Select(f => f.Id).ToList());
                    }
                }
            });

            //修改序列号状态为初始化
            if (updateLabelNos.Any()) AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(updateLabelNos, SNState.Default);

            // All reversal movements from every ASN are posted in one inventory call, only after
            // every detail has been processed.
            if (collectDatas.Any()) invCtl.InvTransaction(collectDatas);

            //修改上架分盘状态
            asnDiskList.GroupBy(p => p.Lpn).ForEach(p =>
            {
                // Every disk record is marked modified so the save below writes it; disks of the
                // details whose receipt was reversed are reset to not received.
                p.ForEach(a =>
                {
                    if (collectDetailIdList.Contains(a.AsnDetailId)) a.IsReceive = false;
                    a.PersistenceStatus = PersistenceStatus.Modified;
                });
            });
            // The disk records are saved before the ASN state update and before the ASNs
            // themselves are saved.
            RepositoryFactory.Save(asnDiskList);

            //更新ASN状态
            asnService.UpdateAsnState(asnList.ToList());

            //修改明细状态
            RepositoryFactory.Save(asnList);

            //加急状态取消
            AppRuntime.Service.Resolve<AsnKitExtService>().UpdateApsUrgentOrder(collectDetailIdList, isCancel: true);
        }

        //获取库存情况
        private OnhandState GetInvOnhandState(AsnDetail asnDtl)
        {
            // Frozen is both the default and the result for IQC details. A detail without IQC
            // whose result is neither Pass nor NoPass also falls through to Frozen.
            OnhandState _onhandState = OnhandState.Frozen;

            if (!asnDtl.IsNeedIqc && asnDtl.InspectionResult == InspectionResult.Pass)
            {
                _onhandState = OnhandState.Normal;
                return _onhandState;
            }
            else if ((!asnDtl.IsNeedIqc && asnDtl.InspectionResult == InspectionResult.NoPass))
            {
                _onhandState = OnhandState.Funnel;
                return _onhandState;
            }
            else if (asnDtl.IsNeedIqc)
            {
                _onhandState = OnhandState.Frozen;
                return _onhandState;
            }

            return _onhandState;
        }

        /// <summary>
        /// 采购单应用 退货
        /// </summary>
        /// <param name="asnDetail"></param>
        private void SetAsnDeliveryDetailCancelQty(Asn asn, AsnDetail asnDetail)
        {
            // PurchaseOrderDetailId.Value throws if a matching delivery line has no purchase order
            // detail.
            var deliveryDtlIds = asn.AsnDeliveryDetailList.Where(a => a.AsnDetail.Id == asnDetail.Id).Select(f => f.PurchaseOrderDetailId.Value).Distinct().ToList();
            var poDtlList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(deliveryDtlIds);

            //部分收货数量处理
            if (asnDetail.AsnState != AsnState.PartCollect)
            {
                // ActualQty.Value throws when ActualQty is null. GroundingQty is used as is.
                var updateDeliveryQty = asnDetail.ActualQty.Value;
                var updateQualifiedQty = asnDetail.QualifiedQty.GetValueOrDefault();
                var updateGroundingQty = asnDetail.GroundingQty;

                // The cancelled quantity is taken from the delivery lines in LineNo order until it
                // is used up. With ActualQty 10 and lines holding 6 and 8, the first drops to 0
                // with 6 backed out and the second drops to 4 with 4 backed out.
                foreach (var deliveryDtl in asn.AsnDeliveryDetailList.Where(p => p.AsnDetail.Id == asnDetail.Id).OrderBy(a => a.LineNo))
                {
                    if (updateDeliveryQty > 0)
                    {
                        decimal _taskBackQty;
                        if (deliveryDtl.ReceiveQty > updateDeliveryQty)
                        {
                            _taskBackQty = updateDeliveryQty;
                            deliveryDtl.ReceiveQty -= updateDeliveryQty;
                            updateDeliveryQty = 0;
                        }
                        else
                        {
                            _taskBackQty = deliveryDtl.ReceiveQty;
                            updateDeliveryQty = updateDeliveryQty - deliveryDtl.ReceiveQty;
                            deliveryDtl.ReceiveQty = 0;
                        }
                        //DN应用下只四维平台订单，更新采购单数据
                        if (asn.OrderType == OrderType.采购入库)
                        {
                            var _asnDeliveryPoDetail = poDtlList.FirstOrDefault(a => a.Id == deliveryDtl.PurchaseOrderDetailId);
                            // For purchase inbound orders, the backed-out amount moves from
                            // received to delivered on the matching PO detail. No null check
                            // guards that lookup.
                            _asnDeliveryPoDetail.ReceiveQty -= _taskBackQty;
                            _asnDeliveryPoDetail.DeliveredQty += _taskBackQty;
                        }
                    }

                    if (updateQualifiedQty > 0)
                    {
                        // Qualified quantity is unwound the same way. A line whose PassQty is used
                        // up or already null is set to null, and only the remainder carries to the
                        // next line.
                        if (deliveryDtl.PassQty > updateQualifiedQty)
                        {
                            deliveryDtl.PassQty = deliveryDtl.PassQty - updateQualifiedQty;
                            updateQualifiedQty = 0;
                        }
                        else
                        {
                            updateQualifiedQty = updateQualifiedQty - (deliveryDtl.PassQty ?? 0);
                            deliveryDtl.PassQty = null;
                        }
                    }
                    if (updateGroundingQty > 0)
                    {
                        // Grounding quantity follows the same rule against GroupQty.
                        if (deliveryDtl.GroupQty > updateGroundingQty)
                        {
                            deliveryDtl.GroupQty = deliveryDtl.GroupQty - updateGroundingQty;
                            updateGroundingQty = 0;
                        }
                        else
                        {
                            updateGroundingQty = updateGroundingQty - (deliveryDtl.GroupQty ?? 0);
                            deliveryDtl.GroupQty = null;
                        }
                    }
                }
            }

            // Any PO detail not fully delivered, or marked 已完成, is set to 进行中. This runs and saves
            // even when a part-collected detail left the quantities untouched.
            poDtlList.Where(f => f.DeliveredQty != f.Quantity || f.OperatStatus == PurchaseOrderDetail.POOperatType.已完成).ForEach(f =>
            {
                f.OperatStatus = PurchaseOrderDetail.POOperatType.进行中;
            });
            RepositoryFactory.Save(poDtlList);
        }

        /// <summary>
        /// 采购单应用 收货
        /// </summary>
        /// <param name="asnDetail">ASN明细</param>
        private void SetAsnDetailPoDtlQty(AsnDetail asnDetail)
        {
            var purchaseOrderDetail = RF.GetById<PurchaseOrderDetail>(asnDetail.PurchaseOrderDetailId.Value);
            if (purchaseOrderDetail != null)
            {
                //部分收货数量处理
                if (asnDetail.AsnState != AsnState.PartCollect)
                {
                    // ActualQty.Value throws if null. The derived quantities follow from the
                    // reduced ReceiveQty. With Quantity 100, ReceiveQty 60, ActualQty 20,
                    // RejectedQty 5, RefundDeductQty 0 and DeliveredQty 30, ReceiveQty becomes 40,
                    // NotReceiveQty 65, UnDeliveredQty 35 and UnCreateReturnQty 35.
                    purchaseOrderDetail.ReceiveQty -= asnDetail.ActualQty.Value;
                    purchaseOrderDetail.NotReceiveQty = purchaseOrderDetail.Quantity - purchaseOrderDetail.ReceiveQty + purchaseOrderDetail.RejectedQty - purchaseOrderDetail.RefundDeductQty;
                    purchaseOrderDetail.UnDeliveredQty = purchaseOrderDetail.NotReceiveQty - purchaseOrderDetail.DeliveredQty;
                    purchaseOrderDetail.UnCreateReturnQty = purchaseOrderDetail.ReceiveQty - purchaseOrderDetail.RejectedQty;
                }
                // The PO detail is saved even when a part-collected detail skipped the
                // recalculation.
                RepositoryFactory.Save(purchaseOrderDetail);
            }
        }

    }
}
