/*
 * Reverses one posted receipt line inside a single WMS transaction. It locks the detail row,
 * reloads the receipt and line, rejects missing or unposted lines and returns early for lines
 * already reversed. It then moves the received quantity back out of the location, LPN and on-hand
 * state the receipt put it in. Finally it flags the line and publishes the reversal event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Sap;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Receipt.Trans;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {
        /// <summary>
        /// 收货明细过账冲销：按收货时的库位/LPN/库存状态把该行实收数量从库存中拆出（同取消收货），
        /// 标记明细已冲销，并发布冲销过账事件给ERP接口
        /// </summary>
        /// <param name="asnDtlId">收货明细Id</param>
        /// <param name="unPostingDate">冲销过账日期</param>
        public virtual void UnPostingAsnDtl(double asnDtlId, DateTime unPostingDate)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The empty update locks the row, so concurrent reversals of the same line run one
                // after another and the second sees IsUnPosting already set.
                DB.Update<AsnDetail>().Where(p => p.Id == asnDtlId).Execute();
                var asn = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(new List<double> { asnDtlId }).FirstOrDefault();
                var dtl = asn?.AsnDetailList.FirstOrDefault(p => p.Id == asnDtlId);
                if (dtl == null)
                    throw new ValidationException("收货明细[{0}]不存在".L10nFormat(asnDtlId));
                // A line with no SAP voucher was never posted, so there is nothing to reverse.
                if (dtl.SapVoucher.IsNullOrEmpty())
                    throw new ValidationException("收货单[{0}]行[{1}]未过账，不能冲销".L10nFormat(asn.No, dtl.LineNo));
                // 已冲销的明细不再冲销（同一明细多个序列号时会被重复调用）
                if (dtl.IsUnPosting == true) { tran.Complete(); return; }

                // 收货入库的库存状态：免检合格为正常，免检不合格为不良，其余为冻结
                var onhandState = !dtl.IsNeedIqc && dtl.InspectionResult == InspectionResult.Pass ? OnhandState.Normal
                    : !dtl.IsNeedIqc && dtl.InspectionResult == InspectionResult.NoPass ? OnhandState.Funnel : OnhandState.Frozen;
                var transDatas = AppRuntime.Service.Resolve<ReceiptTransactionController>().CreateTransactionData(asn, dtl, null, null);
                // The data is built as for a receipt and then switched to the 拆解 type, so the
                // movement takes stock out instead of adding it.
                transDatas.TransactionType = TransactionType.拆解;
                var collectData = new InvCollectData
                {
                    item = dtl.Item,
                    lot = AppRuntime.Service.Resolve<LotController>().GetLot(dtl.Lot),
                    stockTrans = new StockTrans
                    {
                        FromLocationId = dtl.ReceiveStorageLocationId,
                        FromLpn = dtl.Lpn,
                        FromOnhandState = onhandState,
                        Qty = dtl.ActualQty.GetValueOrDefault()
                    },
                    baseTransactionData = transDatas,
                    isReceive = true,
                    ItemExtProp = dtl.ItemExtProp,
                    ItemExtPropName = dtl.ItemExtPropName
                };
                // A missing or zero actual quantity gives 0 here and skips the stock movement. The
                // line is still flagged and the event still published.
                if (collectData.stockTrans.Qty > 0)
                    AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(new List<InvCollectData> { collectData });

                DB.Update<AsnDetail>().Set(p => p.IsUnPosting, (bool?)true).Where(p => p.Id == asnDtlId).Execute();
                // If Publish throws, Complete is never reached and the IsUnPosting update rolls
                // back with the transaction.
                AppRuntime.EventBus.Publish(new UnPostingAsnDtlEvent { AsnDtlId = asnDtlId, UnPostingDate = unPostingDate, SpeciaFlag = "1" });
                tran.Complete();
            }
        }
    }
}
