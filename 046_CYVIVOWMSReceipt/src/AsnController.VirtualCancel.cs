/*
 * Cancels virtual-warehouse ASNs inside one WMS transaction. It locks the rows, checks that every
 * ASN exists, has no frozen lines and is in a cancellable state, then reverses received stock
 * through the inventory transaction controller. It then marks lines and headers as cancelled,
 * saves them and refreshes the linked purchase order details. Any failure reaches the caller as a
 * ValidationException. The smaller helpers set a lot's collect date and query virtual-warehouse
 * ASN details and VMI schedule rows.
 */
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Core.Warehouses;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.WMS.Receipt.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using OrderType = CYVIVO.Core.Enums.OrderType;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {
        #region 虚拟仓收货单
        /// <summary>
        /// 取消虚拟收货
        /// </summary> 
        public virtual void VirtualCancelAsn(List<double> asnIdList)
        {
            var service = AppRuntime.Service.Resolve<AsnService>();
            var invTransactionCtl = AppRuntime.Service.Resolve<InvTransactionController>();
            var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();
            try
            {
                // Every step up to ts.Complete() runs in the "WMS" transaction scope. Any
                // exception thrown before Complete leaves the scope uncommitted, so stock
                // postings, ASN saves and PO updates either all commit or none do.
                using (var ts = DbAccesserFactory.TransactionScope("WMS"))
                {
                    //锁住事务
                    DB.Update<Asn>()
                        .Where(p => asnIdList.Contains(p.Id))
                        .Execute();
                    EntityList<Asn> asnLst = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
                    // The request is rejected when fewer ASNs are loaded than ids were passed in.
                    // Passing two ids with one unknown fails the whole batch.
                    if (asnLst.Count < asnIdList.Count)
                    {
                        throw new ValidationException("您想取消的ASN单不存在于系统！".L10N());
                    }
                    // Any entry returned for frozen lines blocks the whole batch, and the entries
                    // are joined with commas into the message.
                    var froString = service.IncludeFrozen(asnLst);
                    if (froString.Count > 0)
                    {
                        throw new ValidationException("ASN单号为:{0}中存在行冻结，不能取消！".L10nFormat(string.Join(",", froString)));
                    }
                    // The header state must be one of Asn.CancelState. One ASN outside those
                    // states rejects all of them, and the message lists their No values.
                    var exceptionState = asnLst.Where(p => !Asn.CancelState.Contains(p.AsnState)).Select(p => p.No).ToList();
                    if (exceptionState.Count > 0)
                    {
                        throw new ValidationException("ASN单号为:{0}不能取消，请重新检查数据！".L10nFormat(string.Join(",", exceptionState)));
                    }
                    var lotCodeList = new List<string>();
                    //释放PO
                    var purchaseOrderDetailIdList = new List<double>();
                    var collectDatas = new List<InvCollectData>();
                    // Lots are gathered for every detail, whatever its state, so a single GetLot
                    // call can serve the per-line lookup below.
                    asnLst.ForEach(p =>
                    {
                        p.AsnDetailList.ForEach(a =>
                        {
                            lotCodeList.Add(a.Lot);
                        });
                    });
                    var lotList =
                        AppRuntime.Service.Resolve<LotController>()
                            .GetLot(lotCodeList);
                    var collectDetailIdList = new List<double>();
                    asnLst.ForEach(p =>
                        {
                            // Only lines whose own state is in CancelState are reversed and
                            // cancelled. Other lines keep their state, yet the header is still set
                            // to Cancel afterwards.
                            p.AsnDetailList.Where(t => Asn.CancelState.Contains(t.AsnState)).ForEach(q =>
                            {
                                var transactionData = transReceiptCtl.CreateTransactionData(p, q);
                                // Disavow marks this as a reversal of the receipt rather than a
                                // new receipt.
                                transactionData.TransactionType = TransactionType.Disavow;
                                var lot = lotList.FirstOrDefault(l => l.Code == q.Lot);

                                // Lines still in Audit state are cancelled with no stock movement.
                                // Every other line removes its ActualQty from its receive location
                                // and LPN in Inspection onhand state. A null ActualQty throws here
                                // and surfaces as the generic failure message.
                                if (q.AsnState != AsnState.Audit)
                                {
                                    var stockTrans = new StockTrans()
                                    {
                                        FromLocationId = q.ReceiveStorageLocationId,
                                        FromLpn = q.Lpn,
                                        FromOnhandState = OnhandState.Inspection,
                                        Qty = q.ActualQty.Value,
                                    };
                                    var collectData = new InvCollectData()
                                    {
                                        item = q.Item,
                                        lot = lot,
                                        stockTrans = stockTrans,
                                        baseTransactionData = transactionData,
                                        isReceive = true,
                                        BusinessType = BusinessType.VirtualWhDlv,
                                        ItemExtProp = q.ItemExtProp,
                                        ItemExtPropName = q.ItemExtPropName,
                                    };
                                    collectDatas.Add(collectData);
                                }

                                //取消Po
                                if (q.PurchaseOrderDetailId.HasValue && !purchaseOrderDetailIdList.Contains(q.PurchaseOrderDetailId.Value))
                                {
                                    // Each PO detail id is added only once, so a PO detail shared
                                    // by several lines is refreshed once.
                                    purchaseOrderDetailIdList.Add(q.PurchaseOrderDetailId.Value);
                                }
                                q.AsnState = AsnState.Cancel;
                                collectDetailIdList.Add(q.Id);
                            });
                            p.AsnState = AsnState.Cancel;
                        });
                    // Stock is posted in one batch call, and only when at least one non-Audit line
                    // produced movement data. After that the ASNs are saved and the PO detail
                    // states are updated, all within the same transaction.
                    if (collectDatas.Count > 0) invTransactionCtl.InvTransaction(collectDatas);
                    //保存数据
                    RepositoryFactory.Save(asnLst);
                    //更新PO剩余可用量
                    service.UpdatePurchaseOrderState(purchaseOrderDetailIdList);
                    ts.Complete();
                }
            }
            catch (Exception ex)
            {
                // GetBaseException unwraps nested exceptions. A ValidationException is rethrown
                // with only its message. Any other error is replaced by the generic cancel-failed
                // message, so its details are not passed to the caller.
                var exception = ex.GetBaseException();
                if (exception is ValidationException) throw new ValidationException((exception as ValidationException).Message);
                else throw new ValidationException("取消收货失败,请检查数据后再操作!".L10N());
            }
        }

        /// <summary>
        /// 寄售明细给批次赋收货日期
        /// </summary>
        /// <param name="asnDetail"></param>
        /// <param name="lotList"></param>
        public virtual void SetLotCollectDate(AsnDetail asnDetail, EntityList<Lot> lotList)
        {
            // Details flagged as returning to their source lot leave the lot untouched. A null
            // flag counts as false.
            if (asnDetail.IsReturnSourceLot.GetValueOrDefault()) return;
            // A lot coded "LotDefault" is never given a date, and no match means no change. The
            // date is set only on the passed lot object, so the caller must save it.
            var lot = lotList.FirstOrDefault(l => l.Code == asnDetail.Lot && l.Code != "LotDefault");
            if (lot != null)
            {
                lot.LotAtt03 = asnDetail.CollectDate;
            }
        }

        /// <summary>
        /// 获取虚拟仓ASN明细
        /// </summary>
        /// <param name="supplierId"></param>
        /// <param name="actualQty"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual EntityList<VirtualWhAsnDetail> GetVirtualWhAsnDetail(double supplierId, decimal actualQty, PagingInfo info)
        {
            //虚拟仓ASN状态为验收、上架、质检 且 虚拟仓ASN的供应商=该供应商Id，ASN明细PODetail可收货数超过该明细实收数
            return Query<VirtualWhAsnDetail>().Join<VirtualWhAsn>((x, y) => x.AsnId == y.Id && y.SupplierId == supplierId && y.OrderType == CYVIVO.Core.Enums.OrderType.Normal && (x.AsnState == AsnState.Collect || x.AsnState == AsnState.Grounding || x.AsnState == AsnState.QuaInspection) && !y.IsDelivery)
                .Join<PO.PurchaseOrders.PurchaseOrderDetail>((a, b) => a.PurchaseOrderId == b.PurchaseOrderId && b.UnCreateReturnQty > actualQty)
                .ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取虚拟仓收货明细
        /// </summary>
        public virtual EntityList<VirtualWhAsnDetail> GetVirtualWhAsnDetail(List<double> ids)
        {
            // Only ids whose DeliveryNo is null or empty are returned, so details already tied to
            // a delivery are excluded.
            return Query<VirtualWhAsnDetail>().Where(p => ids.Contains(p.Id) && (p.DeliveryNo == null || p.DeliveryNo == "")).ToList();
        }

        /// <summary>
        /// 获取VMI行进度
        /// </summary>
        /// <param name="asnId"></param>
        /// <returns></returns>
        public virtual VmiAsnSchedule GetVmiAsnSchedule(double asnId) {
            // Returns the first schedule row for the ASN with view properties loaded, or null when
            // the ASN has none.
            return Query<VmiAsnSchedule>().Where(p => p.AsnId == asnId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion
    }
}
