/*
 * Checks that writing a bill's upload transactions copies only the inventory transactions that
 * match a rule line (order type and transaction type) into the upload table as one ERP batch. It
 * also checks that matched transactions get their upload flag set. Calling again for the same bill
 * must return the same batch and add no rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.Common.UploadTransactionRules;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 082/083 的上传事务写入：按规则行把单据的库存事务一次性写入上传中间表（一个ERP批次），再次调用不重复写入
    /// </summary>
    [Collection("DataTests")]
    public class UploadTransactionTests
    {
        public UploadTransactionTests()
        {
            PartTables.Migrate(typeof(UploadTransactionRuleDtl), typeof(UploadTransaction), typeof(InvTransaction));
        }

        [Fact]
        public void Bill_transactions_matching_the_rules_are_copied_to_the_upload_table_once()
        {
            var billNo = "UT-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The only rule line is ASN with Receive, so the Receipt transaction on the same bill
            // must be left out.
            RF.Save(new UploadTransactionRuleDtl { OrderType = OrderType.ASN, TransactionType = TransactionType.Receive });
            var matched = new InvTransaction { BillNo = billNo, OrderType = OrderType.ASN, TransactionType = TransactionType.Receive, ItemId = 1, Qty = 3, TransactionDate = DateTime.Now };
            var other = new InvTransaction { BillNo = billNo, OrderType = OrderType.ASN, TransactionType = TransactionType.Receipt, ItemId = 1, Qty = 3, TransactionDate = DateTime.Now };
            RF.Save(matched);
            RF.Save(other);
            // 084 Module 把 IErpUpload 登记为 UpLoadController（测试不初始化模块，直接解析该实现）
            IErpUpload erp = AppRuntime.Service.Resolve<CYVIVO.ERPInterface.K3.Controller.UpLoadController>();

            var batchId = erp.SaveUploadInvTransactionsToInf(billNo);

            // Single() fails if the bill produced no upload row or more than one.
            var upload = DB.Query<UploadTransaction>().Where(p => p.BillNo == billNo).ToList().Single();
            Assert.Equal(TransactionType.Receive, upload.TransactionType);
            // The returned batch id is the new upload row's Id and is also stored on that row as
            // its ERP batch id.
            Assert.Equal(upload.Id, batchId);
            Assert.Equal(batchId, upload.ErpBatchId);
            Assert.True(RF.GetById<InvTransaction>(matched.Id).UploadFlag);
            Assert.False(RF.GetById<InvTransaction>(other.Id).UploadFlag);

            // The repeat call finds the existing batch, returns its id and writes no second row.
            Assert.Equal(batchId, erp.SaveUploadInvTransactionsToInf(billNo));
            Assert.Single(DB.Query<UploadTransaction>().Where(p => p.BillNo == billNo).ToList());
        }
    }
}
