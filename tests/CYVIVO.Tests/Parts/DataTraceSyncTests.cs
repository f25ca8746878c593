/*
 * Exercises the trace sync controllers against real tables. Each test saves a work order with a
 * chosen plan quantity and state, plus a TraceMainData header. It then runs a whole-pack sync or a
 * flow-card check. Finally it reads back the whole-pack record or the TraceMainDtl row kept for
 * DataTraceWholePack to see whether the trace counts as finished. Order and Trace share the
 * instance's run tag, so their numbers are unique per test.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.DataPortal;
using CYVIVO.DataTrace.Business.DataTraceWholePacks;
using CYVIVO.DataTrace.Business.ProductFlowCards;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Domain;
using CYVIVO.EventMessages.DataTrace.PushMsg.WholePack;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Receipt;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 077 的追溯同步：产品编号表在工单没有派工任务与资源时建表、工单全部入库后签核一张尚未建表的工单；
    /// 生产流转卡在工单完工而尚无流转卡时算作同步完毕
    /// </summary>
    [Collection("DataTests")]
    public class DataTraceSyncTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public DataTraceSyncTests()
        {
            // Migrate is given every entity type these tests save or read back, together with
            // dispatch, report, receipt and scheduling types; none of the orders here get dispatch
            // tasks.
            PartTables.Migrate(typeof(WorkOrder), typeof(TraceMainData), typeof(TraceMainDtl), typeof(DataTraceWholePack), typeof(DataTraceWholePackDetail),
                typeof(DataTraceProdFlowCard), typeof(DataTraceProdFlowCardDetail), typeof(DispatchTask), typeof(ReportRecord), typeof(Asn), typeof(AsnDetail), typeof(AsnDeliveryDetail), typeof(AsnSchedule),
                typeof(CYVIVO.MES.WOSecuritys.WOSecurity), typeof(CYVIVO.Common.Catalogs.Catalog), typeof(CYVIVO.MES.ProductionSchedulings.SchedulingBase));
        }

        private WorkOrder Order(decimal planQty, CYVIVO.Core.WorkOrders.WorkOrderState state)
        {
            var wo = new WorkOrder { No = "DT" + _tag, OrderQty = planQty, PlanQty = planQty, State = state };
            // The order is saved under a temporary DataPortalPrincipal, and the old principal is
            // put back in finally. A failing save therefore cannot leave the shared
            // AppRuntime.Principal changed for later tests in the collection.
            var old = AppRuntime.Principal;
            AppRuntime.Principal = new DataPortalPrincipal(11, 22, "tester");
            try { RF.Save(wo); }
            finally { AppRuntime.Principal = old; }
            return wo;
        }

        private TraceMainData Trace()
        {
            var mainData = new TraceMainData { No = "TR" + _tag };
            RF.Save(mainData);
            return mainData;
        }

        /// <summary>
        /// Reads the trace detail row for the whole-pack type, found by the header id and the
        /// type's full name; IsFinish on this row is what the tests assert.
        /// </summary>
        private static TraceMainDtl Dtl(double traceMainDataId)
        {
            return AppRuntime.Service.Resolve<TraceMainDtlController>().GetTraceMainDtl(traceMainDataId, typeof(DataTraceWholePack).FullName);
        }

        [Fact]
        public void The_whole_pack_table_of_a_work_order_without_dispatch_tasks_or_resource_is_created()
        {
            var wo = Order(3, CYVIVO.Core.WorkOrders.WorkOrderState.Finished);
            var mainData = Trace();

            // The message carries only the work order id, and the order has no dispatch tasks or
            // resource when the sync runs.
            AppRuntime.Service.Resolve<DataTraceWholePackController>().SynDataTrace(new WholePackMsg { WorkOrderId = wo.Id }, mainData);

            var wholePack = AppRuntime.Service.Resolve<DataTraceWholePackController>().GetDataTraceWholePack(mainData.Id);
            Assert.NotNull(wholePack);
            // The table is created, but RecordById stays empty and the trace detail is not yet
            // finished.
            Assert.Null(wholePack.RecordById);
            Assert.False(Dtl(mainData.Id).IsFinish);
        }

        [Fact]
        public void Reviewing_a_received_work_order_without_a_whole_pack_table_finishes_its_trace()
        {
            var wo = Order(2, CYVIVO.Core.WorkOrders.WorkOrderState.Finished);
            var mainData = Trace();
            // A finished-product inbound receipt with 2 grounded against 2 expected, for an order
            // planned at 2, puts the order in the fully received state.
            var asn = new Asn { No = "DTA" + _tag, OrderType = OrderType.FinishProductIn, WorkOrderId = wo.Id };
            asn.AsnDetailList.Add(new AsnDetail { LineNo = "1", Lot = _tag, ExpectQty = 2, ItemPackQty = 1, GroundingQty = 2 });
            RF.Save(asn);

            // IsReview selects the review path, and no whole-pack table was synced before it, so
            // the review alone must mark the trace finished.
            AppRuntime.Service.Resolve<DataTraceWholePackController>().SynDataTrace(new WholePackMsg { WorkOrderId = wo.Id, IsReview = true }, mainData);

            Assert.True(Dtl(mainData.Id).IsFinish);
        }

        [Fact]
        public void A_finished_work_order_without_a_flow_card_counts_as_synced()
        {
            var wo = Order(1, CYVIVO.Core.WorkOrders.WorkOrderState.Finished);

            // No flow card is ever saved for this order, yet IsSyncFinished must report true
            // because the order is finished.
            var finished = AppRuntime.Service.Resolve<DataTraceProdFlowCardController>().IsSyncFinished(wo.Id, Trace().Id);

            Assert.True(finished);
        }
    }
}
