/*
 * Checks, before receiving, that the given purchase orders can still take the received quantities,
 * throwing a ValidationException at the first failed rule. Both dictionaries are keyed by purchase
 * order detail Id: one maps to codes that identify the ASN in messages, the other to the
 * quantities being received. Checks run in order: details with nothing left to receive, then
 * closed orders, then each detail's remaining quantity against the summed quantities.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.PO.PurchaseOrders;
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
            // Only Effective or partly arrived orders are checked here; a matching detail with
            // NotReceiveQty of zero or less adds all its ASN codes to the error message.
            purchaseOrderList.Where(p => p.State == CYVIVO.PO.PurchaseOrders.State.Effective || p.State == CYVIVO.PO.PurchaseOrders.State.PartArrivalGoods).ForEach(p => p.PurchaseOrderDetailList.Where(a => codeList.ContainsKey(a.Id) && a.NotReceiveQty <= 0).ForEach(q => noList.AddRange(codeList[q.Id])));
            if (noList.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}对应的采购订单明细已经收货，不能重复收货！".L10nFormat(string.Join(",", noList)));

            }
            var poNoList = new List<string>();
            // All closed orders are collected so that one message names every one of them.
            purchaseOrderList.Where(p => p.State == CYVIVO.PO.PurchaseOrders.State.Close).ForEach(q => poNoList.Add(q.No));
            if (poNoList.Count > 0)
            {
                throw new ValidationException("采购订单:{0}已经关闭,不能进行操作！".L10nFormat(string.Join(",", poNoList)));
            }
            // When no config is found, the allowance for receiving above the expected quantity is
            // off.
            var config = ConfigService.GetConfig(new AsnIsEnabelConfig(), typeof(Asn));
            foreach (var po in purchaseOrderList)
            {
                var itemIdList = po.PurchaseOrderDetailList.Select(p => p.ItemId).Distinct().ToList();
                // Limits are fetched once per order for its distinct items, then matched per
                // detail by item and the order's receiving warehouse.
                var itemIOLimitList = AppRuntime.Service.Resolve<ItemExtController>().GetItemIOLimits(itemIdList);
                po.PurchaseOrderDetailList.ForEach(p =>
                {
                    if (actualAmountList.ContainsKey(p.Id))
                    {
                        var iol = itemIOLimitList.FirstOrDefault(a => a.ItemId == p.ItemId && a.WarehouseId == po.ReceivingWarehouseId);
                        // The matched limit may be null when no limit exists for that item and
                        // warehouse.
                        var remainty = AppRuntime.Service.Resolve<CommonCollectServcie>().CalculateRemainQty(p, iol, config != null && config.IsUpExpectQty, true);
                        // For example, receiving 4 and 3 against a remaining quantity of 6 sums to
                        // 7 and fails.
                        if (actualAmountList[p.Id].Sum() > remainty)
                        {
                            throw new ValidationException("采购订单[{0}]中物料[{1}]超过未接收数量[{2}]！".L10nFormat(p.PurchaseOrder.No, p.Item.Code, remainty));
                        }
                    }
                });
            }

        }


    }

}
