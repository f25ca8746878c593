/*
 * Tests the load-item controller's unbind-log lookup, its work-order load-log lookup with an
 * exclusion list, and key-item binding. Each test saves its rows with a unique serial, label or
 * work-order id, then checks the controller results and the rows read back.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.MES.LoadItems;
using CYVIVO.MES.UnBindLogs;
using CYVIVO.Packages.ItemLabels;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 关键件解绑记录、工单扣料记录与补料绑定（桌面端 030 返修采集调用）
    /// </summary>
    [Collection("DataTests")]
    public class RepairCollectionLoadItemTests
    {
        public RepairCollectionLoadItemTests()
        {
            PartTables.Migrate(typeof(UnBindLog), typeof(LoadItemLog), typeof(ItemLabel));
        }

        /// <summary>
        /// The GUID hash goes through Math.Abs and then + 1, giving a positive id of at least 1 for
        /// a work order that has no other rows.
        /// </summary>
        private static double NewId() => Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;

        [Fact]
        public void Unbind_logs_of_a_serial_are_found_and_narrowed_to_the_open_ones()
        {
            var sn = "SN" + Guid.NewGuid().ToString("N").Substring(0, 8);
            RF.Save(new UnBindLog { SN = sn, LabelNo = "A", UnbindQty = 1, UnbindState = UnbindState.Unbind });
            RF.Save(new UnBindLog { SN = sn, LabelNo = "B", UnbindQty = 1, UnbindState = UnbindState.Binding });
            var ctl = AppRuntime.Service.Resolve<LoadItemController>();

            // With the flag false, both logs of the serial are returned whatever their state.
            Assert.Equal(2, ctl.GetUnBindLogBySn(sn, false).Count);
            // With the flag true, only the log in Unbind state (label A) is left; the Binding one
            // is filtered out.
            Assert.Equal("A", Assert.Single(ctl.GetUnBindLogBySn(sn, true)).LabelNo);
        }

        [Fact]
        public void Load_logs_of_a_work_order_leave_out_the_unbound_labels()
        {
            var workOrderId = NewId();
            // L1 and L2 share the work order; L3 gets workOrderId + 1, so the id filter must drop
            // it.
            RepositoryFactory.SaveIngoreValidations(new LoadItemLog { WorkOrderId = workOrderId, SourceCode = "L1", Qty = 2, ShiftId = 1 });
            RepositoryFactory.SaveIngoreValidations(new LoadItemLog { WorkOrderId = workOrderId, SourceCode = "L2", Qty = 2, ShiftId = 1 });
            RepositoryFactory.SaveIngoreValidations(new LoadItemLog { WorkOrderId = workOrderId + 1, SourceCode = "L3", Qty = 2, ShiftId = 1 });
            var ctl = AppRuntime.Service.Resolve<LoadItemController>();

            // L3 drops out by work order and L1 by the exclusion list, leaving only L2.
            Assert.Equal("L2", Assert.Single(ctl.GetLoadItemLogByWorkOrderId(workOrderId, new List<string> { "L1" })).SourceCode);
        }

        [Fact]
        public void Binding_a_label_adds_to_the_unbind_log_and_keeps_the_rest_on_the_label()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var log = new UnBindLog { SN = "SN" + tag, LabelNo = "A", UnbindQty = 3, UnbindState = UnbindState.Unbind };
            RF.Save(log);
            var label = new ItemLabel { Label = "L" + tag, Qty = 5, RemainQty = 5 };
            RF.Save(label);
            var ctl = AppRuntime.Service.Resolve<LoadItemController>();

            // Expected effect: the log's BindingQty becomes 3 and its state Binding, and the
            // label's RemainQty falls from 5 to 2.
            ctl.BindingKeyItem(label, new UnBindLogViewModel { UnBindLogId = log.Id }, LabelStatus.Normal, 2, 3, true);

            var saved = RF.GetById<UnBindLog>(log.Id);
            Assert.Equal(3, saved.BindingQty);
            Assert.Equal(UnbindState.Binding, saved.UnbindState);
            Assert.Equal(2, RF.GetById<ItemLabel>(label.Id).RemainQty);
        }
    }
}
