/*
 * Copies a document's inventory transactions into UploadTransaction rows that wait for ERP upload,
 * then updates those rows from upload logs. MatchRule limits both steps to the given (OrderType,
 * TransactionType) pairs, and an empty or null list allows any pair. UploadErpInvTransactionsToInf
 * creates one UploadTransaction per unflagged InvTransaction of a bill. All of them share one
 * ErpBatchId, and the source transactions are then flagged. UpdateUploadTransactionState maps a
 * SysUploadTransLog's RequestState onto every UploadTransaction of its batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.K3Logs;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.Common.UploadTransactionRules;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.ERPInterface.Common.Controller
{
    /// <summary>
    /// 上传事务（上传中间表）：按规则写入单据的库存事务、按上传日志回写上传状态
    /// </summary>
    public partial class UploadBaseController
    {
        /// <summary>
        /// 上传事务规则明细（单据类型 + 事务类型）
        /// </summary>
        public virtual EntityList<UploadTransactionRuleDtl> GetUploadTransactionRuleDtls()
        {
            // Returns every rule detail without filtering.
            return Query<UploadTransactionRuleDtl>().ToList();
        }

        /// <summary>
        /// 未上传成功的上传事务：单据类型与事务类型在给定规则中（未给规则时不限），可再加条件
        /// </summary>
        public virtual List<UploadTransaction> GetUnUploadTransactions(List<Tuple<OrderType, TransactionType>> tuples,
            Expression<Func<UploadTransaction, bool>> where = null)
        {
            // Unprocessed, Retry and Failed rows remain; Processed and Abandon are treated as
            // finished.
            var query = Query<UploadTransaction>()
                .Where(p => p.State != ProcessState.Processed && p.State != ProcessState.Abandon);
            if (where != null) query.Where(where);
            // MatchRule is plain C#, so rule matching runs in memory after all unfinished rows are
            // loaded.
            return query.ToList().Where(p => MatchRule(tuples, p.OrderType, p.TransactionType)).ToList();
        }

        /// <summary>
        /// 把单据（按单号）尚未写入的库存事务按规则写入上传中间表，同一次写入的为一个ERP上传批次（批次Id为第一条的Id）；
        /// 没有新事务时返回该单据尚未上传成功的上传事务
        /// </summary>
        public virtual List<UploadTransaction> UploadErpInvTransactionsToInf(List<Tuple<OrderType, TransactionType>> tuples,
            Expression<Func<InvTransaction, bool>> where, string billNo)
        {
            // UploadFlag false marks transactions not yet copied. Setting it below is what stops
            // the same transaction from being copied twice.
            var query = Query<InvTransaction>().Where(p => p.BillNo == billNo && p.UploadFlag == false);
            if (where != null) query.Where(where);
            var invTransactions = query.ToList().Where(p => MatchRule(tuples, p.OrderType, p.TransactionType)).ToList();
            if (invTransactions.Count == 0)
            {
                // With nothing new to copy, the bill's existing unfinished uploads are returned,
                // so a repeated call yields the earlier rows.
                return GetUnUploadTransactions(tuples, p => p.BillNo == billNo);
            }

            var result = new List<UploadTransaction>();
            // The batch id is the Id of the first upload created. For three transactions with
            // generated ids a, b and c, all three get ErpBatchId a.
            double? erpBatchId = null;
            foreach (var tran in invTransactions)
            {
                var upload = new UploadTransaction
                {
                    TransactionId = tran.TransactionId,
                    OrderType = tran.OrderType,
                    TransactionType = tran.TransactionType,
                    State = ProcessState.Unprocessed,
                    TransactionDate = tran.TransactionDate,
                    BillNo = tran.BillNo,
                    OrderNo = tran.OrderNo,
                    PoNo = tran.PoNo,
                    ItemCode = tran.Item?.Code,
                    ItemName = tran.Item?.Name,
                    LotCode = tran.LotCode,
                    LotAtt07 = tran.Lot?.LotAtt07,
                    FromWarehouseId = tran.FromWarehouseId,
                    FromWarehouseCode = tran.FromWarehouse?.Code,
                    FromLocationCode = tran.FromLocation?.Code,
                    ToWarehouseId = tran.ToWarehouseId,
                    ToWarehouseCode = tran.ToWarehouse?.Code,
                    ToLocationCode = tran.ToLocation?.Code,
                };
                // The Id is generated before saving so it can seed the batch id.
                upload.GenerateId();
                erpBatchId = erpBatchId ?? upload.Id;
                upload.ErpBatchId = erpBatchId;
                result.Add(upload);
                // The flag changes only in memory until the transactions are saved below.
                tran.UploadFlag = true;
            }

            // 先写上传事务，再标记库存事务已写入
            foreach (var upload in result) RF.Save(upload);
            foreach (var tran in invTransactions) RF.Save(tran);
            return result;
        }

        /// <summary>
        /// 按上传日志回写其ERP批次的上传事务状态：失败→失败，执行中/重试→重试，放弃→放弃；
        /// 批次的日志全部成功→已处理（凭证号取日志的ERP单号）
        /// </summary>
        public virtual void UpdateUploadTransactionState(SysUploadTransLog log)
        {
            // A log without a batch id, or a batch with no uploads, changes nothing.
            if (log?.ErpBatchId == null) return;
            var batchId = log.ErpBatchId;
            var uploads = Query<UploadTransaction>().Where(p => p.ErpBatchId == batchId).ToList();
            if (uploads.Count == 0) return;

            ProcessState state;
            switch (log.RequestState)
            {
                case RequestState.Success:
                    // One successful log is not enough. If any other log of the same batch is not
                    // Success, the method returns and the uploads keep their current state.
                    var allSuccess = !Query<SysUploadTransLog>()
                        .Where(p => p.ErpBatchId == batchId && p.RequestState != RequestState.Success).ToList().Any();
                    if (!allSuccess) return;
                    state = ProcessState.Processed;
                    break;
                // Running is treated like Retry, so the uploads count as unfinished.
                case RequestState.Running:
                case RequestState.Retry:
                    state = ProcessState.Retry;
                    break;
                case RequestState.Abandon:
                    state = ProcessState.Abandon;
                    break;
                // Every other RequestState marks the batch Failed.
                default:
                    state = ProcessState.Failed;
                    break;
            }

            foreach (var upload in uploads)
            {
                upload.State = state;
                // The voucher number comes from the log that completed the batch, and an empty
                // MBLNR leaves VoucherNo as it was.
                if (state == ProcessState.Processed && !string.IsNullOrEmpty(log.MBLNR)) upload.VoucherNo = log.MBLNR;
                RF.Save(upload);
            }
        }

        /// <summary>
        /// A null or empty list matches everything; otherwise both values must equal one pair. With
        /// tuples [(A, X)], (A, Y) does not match.
        /// </summary>
        private static bool MatchRule(List<Tuple<OrderType, TransactionType>> tuples, OrderType orderType, TransactionType transactionType)
        {
            return tuples == null || tuples.Count == 0 || tuples.Any(t => t.Item1 == orderType && t.Item2 == transactionType);
        }
    }
}
