/*
 * Tests whole-bill pick scanning through ShipmentController.WholeBillScanSo. A shipping order in
 * warehouse 7 gets one new pick task, and the order is scanned twice. The scan from warehouse 8
 * must be refused. The scan from warehouse 7 must list that task and move it to Picking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Interfaces;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 053 的整单拣货扫描发运单：发运单须在当前仓库；该单的拣货任务列出，新任务由当前人员领取（拣货中）
    /// </summary>
    [Collection("DataTests")]
    public class WholeBillPickTests
    {
        public WholeBillPickTests()
        {
            // Only the tables this scan reads or writes are migrated, so the test does not depend
            // on the rest of the schema.
            PartTables.Migrate(typeof(ShippingOrder), typeof(ShippingOrderAssign), typeof(TaskManagement), typeof(TaskOperator), typeof(CYVIVO.WMS.Common.WareHouseExt));
        }

        [Fact]
        public void Scanning_an_order_lists_its_pick_tasks_and_takes_over_the_new_ones()
        {
            // Eight hex characters of a new Guid keep the order number apart from rows left by
            // other runs in the shared DataTests database.
            var soNo = "SO-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var so = new ShippingOrder { No = soNo, ShippingWareHouseId = 7 };
            RF.Save(so);
            // The task is linked to the order only through BillNo equal to the order number, and
            // it sits in warehouse 7 like the order.
            var task = new TaskManagement { No = soNo + "-T", OperationType = OperationType.Pick, State = TaskState.New, BillNo = soNo, FromWarehouseId = 7, ItemId = 1, Qty = 5, ReleaseDate = DateTime.Now };
            RF.Save(task);
            var ctl = AppRuntime.Service.Resolve<ShipmentController>();

            // Warehouse 8 differs from the order's ShippingWareHouseId of 7, so a
            // ValidationException is expected before any task is listed.
            Assert.Throws<ValidationException>(() => ctl.WholeBillScanSo(8, soNo));

            var data = ctl.WholeBillScanSo(7, soNo);
            Assert.Equal(soNo + "-T", data.TaskDatas.Single().TaskNo);
            // The state is re-read from the database, so the change to Picking must have been
            // saved, not only set on the returned data.
            Assert.Equal(TaskState.Picking, RF.GetById<TaskManagement>(task.Id).State);
        }
    }
}
