using CYVIVO.Common.Configs;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources.Core.Items;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Receipt.Trans;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using Biz = CYVIVO.Domain.State;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {
        /// <summary>
        /// 校验采购订单
        /// </summary>
        /// <param name="purchaseOrderList"></param>
        /// <param name="codeList"></param>
        /// <param name="actualAmountList"></param>
        private void ValidatePONotReceiveQty(EntityList<PurchaseOrder> purchaseOrderList, Dictionary<double, List<string>> codeList, Dictionary<double, List<decimal>> actualAmountList)
        {
            var noList = new List<string>();
            // Fully received lines are only checked on Effective or PartArrivalGoods orders. The
            // message lists the ASN numbers mapped to each PO line id.
            purchaseOrderList.Where(p => p.State == CYVIVO.PO.PurchaseOrders.State.Effective || p.State == CYVIVO.PO.PurchaseOrders.State.PartArrivalGoods).ForEach(p => p.PurchaseOrderDetailList.Where(a => codeList.ContainsKey(a.Id) && a.NotReceiveQty <= 0).ForEach(q => noList.AddRange(codeList[q.Id])));
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}对应的采购订单明细已经收货，不能重复收货！".L10nFormat(string.Join(",", noList)));

            }
            var poNoList = new List<string>();
            // Any closed order rejects the whole call, even if its lines are not being received.
            purchaseOrderList.Where(p => p.State == CYVIVO.PO.PurchaseOrders.State.Close).ForEach(q => poNoList.Add(q.No));
            if (poNoList.Count > 0)
            {
                throw new ValidationException("采购订单:{0}已经关闭,不能进行操作！".L10nFormat(string.Join(",", poNoList)));
            }
            var config = ConfigService.GetConfig(new AsnIsEnabelConfig(), typeof(Asn));
            foreach (var po in purchaseOrderList)
            {
                var itemIdList = po.PurchaseOrderDetailList.Select(p => p.ItemId).Distinct().ToList();
                // Limits are fetched once per order for its distinct items, not per line.
                var itemIOLimitList = AppRuntime.Service.Resolve<ItemExtController>().GetItemIOLimits(itemIdList);
                po.PurchaseOrderDetailList.ForEach(p =>
                {
                    if (actualAmountList.ContainsKey(p.Id))
                    {
                        // The limit is matched by item and by the order's receiving warehouse, not
                        // the ASN's.
                        var iol = itemIOLimitList.FirstOrDefault(a => a.ItemId == p.ItemId && a.WarehouseId == po.ReceivingWarehouseId);
                        // A null config passes false, so receiving above the expected quantity is
                        // not allowed. The matched limit may be null and is passed on as it is.
                        var remainty = AppRuntime.Service.Resolve<CommonCollectServcie>().CalculateRemainQty(p, iol, config != null && config.IsUpExpectQty, true);
                        // Amounts for the same PO line are summed across all ASNs in the call. For
                        // example, 30 and 25 against a remaining 50 gives 55, which is rejected.
                        if (actualAmountList[p.Id].Sum() > remainty)
                        {
                            throw new ValidationException("采购订单[{0}]中物料[{1}]超过未接收数量[{2}]！".L10nFormat(p.PurchaseOrder.No, p.Item.Code, remainty));
                        }
                    }
                });
            }

        }
        /// <summary>
        /// ASN收货
        /// </summary>
        /// <param name="asnIdList"></param>
        /// <param name="detailIds"></param>
        public virtual void VirtualCollectAsn(List<double> asnIdList, List<double> detailIds = null)
        {
            //获取ASN单列表
            var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
            // A null list means every line. An empty list selects no lines, so VirtualCollectCheck
            // will reject every ASN.
            var isAll = detailIds == null;
            var poNoList = new List<string>();
            // The lock update, checks, ASN save, stock posting, lot save and order state update
            // all share one WMS transaction. A failure in any step rolls back all of them.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                try
                {
                    //冲销ASN行的锁控制条件,使多单位并发时只有一个事物不报错
                    DB.Update<Asn>().Where(l => asnIdList.Contains(l.Id)).Execute();
                    //校验是否允许收货
                    VirtualCollectCheck(asnList, asnIdList, detailIds);
                    //校验采购订单
                    var purchaseOrderList = GetValidatedPos(asnList, isAll, poNoList, detailIds);
                    //然后批次修改
                    var lotList = AppRuntime.Service.Resolve<LotController>().GetLot(poNoList);
                    var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();
                    var collectDatas = new List<InvCollectData>();
                    asnList.ForEach(p =>
                    {
                        // VirtualCollectCheck only rejects headers in Collect, so this also stops
                        // ASNs already in quality inspection or put-away. One such ASN aborts the
                        // whole batch.
                        if (p.AsnState == AsnState.Collect || p.AsnState == AsnState.QuaInspection || p.AsnState == AsnState.Grounding) throw new ValidationException("已经收货过的数据不能重复收货,请先查询后再操作!");
                        // Only lines still in Create state with an enabled receive location are
                        // received. Other lines keep their state, yet the header is still set to
                        // Collect below.
                        p.AsnDetailList.Where(m => m.AsnState == AsnState.Create && m.ReceiveStorageLocation != null && m.ReceiveStorageLocation.State == Biz.Enabled)
                            .ForEach(q =>
                            {
                                // One line with a zero or missing quantity aborts the whole batch.
                                if (q.ActualQty == 0 || q.ActualQty == null) throw new ValidationException("没有收货数量,不允许收货!");
                                q.AsnState = AsnState.Collect;
                                q.CreatedOn = DateTime.Now;
                                var transData = transReceiptCtl.CreateTransactionData(p, q);
                                // The lot entity is changed here but only saved after the stock
                                // posting.
                                SetLotCollectDate(q, lotList);
                                // Only items without batch management post stock here.
                                // Batch-managed lines only change state and lot data.
                                if (q.Item.BatchManagementType == BatchManagementType.No)
                                {
                                    var trans = new StockTrans
                                    {
                                        FromLocationId = q.ReceiveStorageLocationId,
                                        FromLpn = q.Lpn,
                                        FromOnhandState = OnhandState.OwnershipReview,
                                        Qty = q.ActualQty.Value,
                                    };
                                    var collectData = new InvCollectData { item = q.Item, lot = q.LotNumber, stockTrans = trans, baseTransactionData = transData, isReceive = true };
                                    collectDatas.Add(collectData);
                                }
                            });
                        p.AsnState = AsnState.Collect;
                    });
                    // ASNs are saved before stock is posted and before order states are
                    // recalculated from them.
                    RepositoryFactory.Save(asnList);
                    if (collectDatas.Count > 0)
                        transReceiptCtl.InvTransaction(collectDatas);
                    RepositoryFactory.Save(lotList);
                    //更新
                    if (purchaseOrderList != null && purchaseOrderList.Count > 0)
                        AppRuntime.Service.Resolve<AsnService>().UpdatePurchaseOrderState(purchaseOrderList);
                }
                catch (Exception ex)
                {
                    // GetBaseException gives the innermost exception. Only validation messages
                    // reach the caller; any other error is replaced by one generic message and its
                    // detail is dropped.
                    var baseException = ex.GetBaseException();
                    if (baseException is ValidationException)
                        throw new ValidationException(baseException.Message);
                    throw new ValidationException("收货失败,请检查数据后再操作!".L10N());
                }
                // Only reached when the try block finishes, because the catch always throws. A
                // failed receipt therefore never commits.
                scope.Complete();
            }
        }
        /// <summary>
        /// ASN收货校验
        /// </summary>
        /// <param name="asnList"></param>
        /// <param name="asnIdList"></param>
        /// <param name="detailIds"></param>
        private void VirtualCollectCheck(EntityList<Asn> asnList, List<double> asnIdList, List<double> detailIds = null)
        {
            var isAll = detailIds == null;
            if (asnList.Count < asnIdList.Count)
            {
                throw new ValidationException("您想收货的ASN单不存在于系统！".L10N());
            }
            var noList = asnList.Where(p => p.AsnState == AsnState.Collect).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}已经有收货,不能再次收货!".L10nFormat(string.Join(",", noList)));
            }
            // Each ASN needs at least one Audit line among the selected ids. An ASN with none of
            // its lines selected fails here.
            noList = asnList.Select(p => new { No = p.No, AuditCount = p.AsnDetailList.Count(q => (isAll || detailIds.Contains(q.Id)) && q.AsnState == AsnState.Audit) }).Where(p => p.AuditCount == 0).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}不存在已审核的行明细，不能收货！".L10nFormat(string.Join(",", noList)));
            }

            noList = asnList.Where(p => p.AsnDetailList.Any(q => (isAll || detailIds.Contains(q.Id)) && !q.ActualQty.HasValue || q.ActualQty.HasValue && q.ActualQty.Value < 0)).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}的收货明细必须填实收数量".L10nFormat(string.Join(",", noList)));
            }

            noList = asnList.Where(p => p.AsnDetailList.Any(q => (isAll || detailIds.Contains(q.Id)) && q.ReceiveStorageLocation.State == Biz.Disabled)).Select(p => p.No).ToList();
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}存在已经禁用的收货库位，不能收货！".L10nFormat(string.Join(",", noList)));
            }
        }

        /// <summary>
        /// 取消ASN
        /// </summary>
        /// <param name="asnIdList"></param>
        public virtual void VirtualCancelAsn(List<double> asnIdList)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var invTransCtl = AppRuntime.Service.Resolve<InvTransactionController>();
            var transReceiptCtl = AppRuntime.Service.Resolve<ReceiptTransactionController>();
            try
            {
                // The scope sits inside the try, so it is disposed and rolled back before the
                // catch translates the exception.
                using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    //冲销ASN行的锁控制条件,使多单位并发时只有一个事物不报错
                    DB.Update<Asn>().Where(p => asnIdList.Contains(p.Id)).Execute();
                    var asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
                    if (asnList.Count < asnIdList.Count)
                    {
                        throw new ValidationException("您想取消的ASN单不存在于系统！".L10N());
                    }
                    //判断是所有冻结
                    var noList = AppRuntime.Service.Resolve<AsnService>().IncludeFrozen(asnList); ;
                    if (noList.Count > 0)
                    {
                        throw new ValidationException("ASN单号为:{0}中存在行冻结，不能取消！".L10nFormat(string.Join(",", noList)));
                    }
                    //判断是否存在状态不能取消
                    noList = asnList.Where(p => !Asn.CancelState.Contains(p.AsnState)).Select(p => p.No).ToList();
                    if (noList.Count > 0)
                    {
                        throw new ValidationException("ASN单号为:{0}不能取消，请重新检查数据！".L10nFormat(string.Join(",", noList)));
                    }
                    var lotCodeList = new List<string>();
                    var purchaseOrderDetailIdList = new List<double>();
                    var collectDetailIdList = new List<double>();
                    var collectDatas = new List<InvCollectData>();
                    asnList.ForEach(p =>
                    {
                        p.AsnDetailList.ForEach(a =>
                        {
                            // Lots for all lines are loaded in one query, including lines that
                            // will not be cancelled.
                            lotCodeList.Add(a.Lot);
                        });
                    });
                    var lotList = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodeList);
                    asnList.ForEach(p =>
                       {
                           // Lines whose state is not in CancelState are left unchanged, while the
                           // header still becomes Cancel.
                           p.AsnDetailList.Where(t => Asn.CancelState.Contains(t.AsnState))
                           .ForEach(q =>
                           {
                               var transData = transReceiptCtl.CreateTransactionData(p, q);
                               // The type is forced to Receipt. BusinessType CancelASN on the
                               // collect data marks the posting as a reversal.
                               transData.TransactionType = TransactionType.Receipt;
                               var lot = lotList.FirstOrDefault(l => l.Code == q.Lot);
                               // Audit lines never posted stock, so they only change state. Other
                               // lines reverse their quantity out of the receive location and LPN.
                               if (q.AsnState != AsnState.Audit)
                               {
                                   //冲销库存
                                   var trans = new StockTrans
                                   {
                                       FromLocationId = q.ReceiveStorageLocationId,
                                       FromLpn = q.Lpn,
                                       FromOnhandState = OnhandState.OwnershipReview,
                                       Qty = q.ActualQty.Value,
                                   };
                                   var collectData = new InvCollectData { item = q.Item, lot = lot, stockTrans = trans, baseTransactionData = transData, isReceive = true, BusinessType = BusinessType.CancelASN, ItemExtProp = q.ItemExtProp, ItemExtPropName = q.ItemExtPropName };
                                   collectDatas.Add(collectData);
                               }
                               //释放在途 采购订单数量
                               if (q.PurchaseOrderDetailId.HasValue && !purchaseOrderDetailIdList.Contains(q.PurchaseOrderDetailId.Value))
                               {
                                   purchaseOrderDetailIdList.Add(q.PurchaseOrderDetailId.Value);
                               }
                               q.AsnState = AsnState.Cancel;
                               collectDetailIdList.Add(q.Id);
                           });
                           p.AsnState = AsnState.Cancel;
                       });
                    // The stock reversal is posted before the ASNs are saved, and order states are
                    // updated last, all in the same transaction.
                    if (collectDatas.Count > 0)
                        invTransCtl.InvTransaction(collectDatas);
                    RepositoryFactory.Save(asnList);
                    //修改订单状态
                    asnService.UpdatePurchaseOrderState(purchaseOrderDetailIdList);

                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                var baseException = ex.GetBaseException();
                if (baseException is ValidationException)
                    throw new ValidationException(baseException.Message);
                throw new ValidationException("取消收货失败,请检查数据后再操作!".L10N());
            }
        }

        /// <summary>
        /// 附加批次收货数据
        /// </summary>
        /// <param name="asnDetail"></param>
        /// <param name="lotList"></param>
        public virtual void SetLotCollectDate(AsnDetail asnDetail, EntityList<Lot> lotList)
        {
            // A missing flag counts as false. Lines flagged to return to their source lot never
            // touch the lot.
            if (asnDetail.IsReturnSourceLot.GetValueOrDefault()) return;
            //为库存事务赋值
            var lot = lotList.FirstOrDefault(l => l.Code == asnDetail.Lot && asnDetail.Lot != "LotDefault");
            //更新批次生产日期信息
            if (lot != null)
            { lot.LotAtt03 = asnDetail.CollectDate; }
        }

        /// <summary>
        /// Matches PO-type ASNs of the supplier that are not delivered, with lines received, in
        /// inspection or put away. It also requires a PO line whose not-yet-returned quantity is
        /// strictly above actualQty. Results are paged.
        /// </summary>
        public virtual EntityList<VirtualWhAsnDetail> GetVirtualWhAsnDetail(double supplierId, decimal actualQty, PagingInfo info)
        {
            return Query<VirtualWhAsnDetail>()
                .Join<VirtualWhAsn>((x, y) => x.AsnId == y.Id && y.SupplierId == supplierId && y.OrderType == AsnOrderType.PO && (x.AsnState == AsnState.Collect || x.AsnState== AsnState.QuaInspection || x.AsnState == AsnState.Grounding) && y.IsDelivery == false)
                .Join<PurchaseOrderDetail>((a, b) => a.PurchaseOrderId == b.PurchaseOrderId && b.UnCreateReturnQty > actualQty)
                .ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Lines that already have a delivery number, null or empty aside, are excluded.
        /// </summary>
        public virtual EntityList<VirtualWhAsnDetail> GetVirtualWhAsnDetail(List<double> ids)
        {
            return Query<VirtualWhAsnDetail>().Where(p => ids.Contains(p.Id) && (p.DeliveryNo == null || p.DeliveryNo == "")).ToList();
        }


    }

}
