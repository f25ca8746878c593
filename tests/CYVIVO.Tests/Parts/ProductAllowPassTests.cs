/*
 * Checks batch release of product release bills against freshly migrated tables. The test saves
 * one finished-goods inbound trace record, one bill still waiting for policy audit that points to
 * it, and one bill that has already failed policy audit. It passes both bill ids to the controller
 * in a single call. It then reloads every entity by id, so the assertions read what was persisted
 * rather than the in-memory objects.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Common.Configs;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.DataTraceFinAsns;
using CYVIVO.DataTrace.Business.ProductAllowPass;
using CYVIVO.DataTrace.Business.ProductAllowPass.Models;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base.FlowInstances;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 077 的批量成品放行：未合规审核的放行单补齐品管、合规审核为通过并置为已放行，其成品入库追溯单标记“已放行”；已合规审核的单不动
    /// </summary>
    [Collection("DataTests")]
    public class ProductAllowPassTests
    {
        public ProductAllowPassTests()
        {
            // The constructor runs before every test, so these tables exist before the first save.
            PartTables.Migrate(typeof(ProductAllowPassBill), typeof(ProductAllowPassBillDetail), typeof(DataTraceFinAsn), typeof(ConfigDetail), typeof(FlowTask));
        }

        [Fact]
        public void Batch_release_passes_open_bills_and_marks_their_fin_asn()
        {
            // Eight hex characters from a new Guid keep the bill and record numbers distinct
            // across runs that share one database.
            var no = "PAP-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Ticks modulo 1,000,000,000 give a value from 0 to 999,999,999, stored as a double.
            // The record and both bills share it.
            var traceId = (double)(DateTime.Now.Ticks % 1000000000);
            var asn = new DataTraceFinAsn { No = no, TraceMainDataId = traceId, WorkOrderId = 1, BillCreateDate = DateTime.Now };
            RF.Save(asn);
            var open = new ProductAllowPassBill { TraceMainDataId = traceId, WorkOrderId = 1, ProdOrderNo = no, Qty = 10, DataTraceFinAsnId = asn.Id, FinAsnNo = no };
            RF.Save(open);
            // A policy result and time are already set on this bill, so it counts as audited. The
            // final assertion checks that its Fail result survives the batch call.
            var done = new ProductAllowPassBill { TraceMainDataId = traceId, WorkOrderId = 1, ProdOrderNo = no, Qty = 5, PolicyAuditResult = PolicyAuditResultType.Fail, PolicyAuditTime = DateTime.Now.AddDays(-1) };
            RF.Save(done);
            var ctl = AppRuntime.Service.Resolve<ProductAllowPassBillController>();

            ctl.BatchAllowPassBill(new List<double> { open.Id, done.Id });

            var passed = RF.GetById<ProductAllowPassBill>(open.Id);
            Assert.Equal(QualityAuditResultType.Pass, passed.QualityAuditResult);
            Assert.Equal(PolicyAuditResultType.Pass, passed.PolicyAuditResult);
            Assert.Equal(DataTraceAuditState.AllowPass, passed.AuditState);
            Assert.NotNull(passed.PolicyAuditTime);
            Assert.Equal("已放行", RF.GetById<DataTraceFinAsn>(asn.Id).AllowPassState);
            Assert.Equal(PolicyAuditResultType.Fail, RF.GetById<ProductAllowPassBill>(done.Id).PolicyAuditResult);
        }
    }
}
