/*
 * Tests server methods used by repair collection and line changeover. These are the work-order BOM
 * item lookup, creating fail process records from fail record view models, looking up and checking
 * stored product barcodes, and listing WIP resources by state and source. Each test instance uses
 * its own eight-character tag, added to every code it saves, so its rows can be told apart in the
 * shared database. The constructor replaces AppRuntime.Principal with a login user, and Dispose
 * puts the previous principal back. NewItem and NewWorkOrder build the item, unit and work order
 * rows that the BOM and fail-record tests need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.FailRecords;
using CYVIVO.ProductIntfc.ProductStorages;
using CYVIVO.Resources.WipResources;
using CYVIVO.Security;
using CYVIVO.WMS.Common;
using Xunit;
using MesWorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;
using WorkOrderBom = CYVIVO.MES.WorkOrders.WorkOrderBom;
using WorkOrderBomController = CYVIVO.MES.WorkOrders.WorkOrderBomController;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 的维修采集、产线换型调用的服务端方法：095 WorkOrderBomController.GetWorkOrderBomItem、
    /// FailProcessBillController.CreateFailProcessBill(不良记录)、077 ProductStorageController.GetStorageBarcode 与
    /// ValidateBarcodeIsStored、012 WipResourceController.GetWipResources(状态, 来源, ...)
    /// </summary>
    [Collection("DataTests")]
    public class WipRepairServerTests : IDisposable
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// This field is read during field initialization, which runs before the constructor body
        /// replaces the principal, so it holds whatever principal was active before this test.
        /// </summary>
        private readonly System.Security.Principal.IPrincipal _previous = AppRuntime.Principal;

        public WipRepairServerTests()
        {
            // The item-related tables are migrated because saving an Item writes to them, as the
            // inline note says.
            PartTables.Migrate(typeof(MesWorkOrder), typeof(WorkOrderBom), typeof(FailProcessBill), typeof(FailProcessRecord),
                typeof(ToStorageBarcode), typeof(WipResource),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 2, EmployeeId = 1, Code = "001", Name = "张三" });
        }

        public void Dispose() => AppRuntime.Principal = _previous;

        /// <summary>
        /// A suffix such as "P" or "B" lets one test create several items and units under the same
        /// tag without code clashes.
        /// </summary>
        private Item NewItem(string suffix = "")
        {
            var unit = new Unit { Code = "U" + _tag + suffix, Name = "个" + _tag + suffix, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "M" + _tag + suffix, Name = "物料" + _tag + suffix, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        /// <summary>
        /// The caller's principal is saved first and restored in the finally block, so the test
        /// user is back even if the save throws.
        /// </summary>
        private MesWorkOrder NewWorkOrder(double productId)
        {
            // 工单由接口用户同步进来，不触发提交后的排产更新
            var user = AppRuntime.Principal;
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 3, EmployeeId = 1, Code = "api", Name = "接口用户" });
            // Every work order is numbered "WO" plus the tag, so each test calls this at most
            // once.
            var wo = new MesWorkOrder { No = "WO" + _tag, ProductId = productId, State = WorkOrderState.Produce, PlanQty = 10, OrderQty = 10, FactoryId = 11, WorkShopId = 12, IsNotTriggerSumbit = true };
            try { RF.Save(wo); }
            finally { AppRuntime.Principal = user; }
            return wo;
        }

        [Fact]
        public void A_work_order_bom_lists_its_items()
        {
            var product = NewItem("P");
            var part = NewItem("B");
            var wo = NewWorkOrder(product.Id);
            // A single BOM line ties the part item to the work order with a required quantity of
            // 8.
            RF.Save(new WorkOrderBom { WorkOrderId = wo.Id, ItemId = part.Id, RequireQty = 8, ErpKey = "K" + _tag });

            var boms = AppRuntime.Service.Resolve<WorkOrderBomController>();
            Assert.Equal(part.Id, boms.GetWorkOrderBomItem(wo.No).Single().Id);
            // "NO" plus the tag names a work order that was never saved, and it must give an empty
            // list rather than an error.
            Assert.Empty(boms.GetWorkOrderBomItem("NO" + _tag));
        }

        [Fact]
        public void Fail_records_go_on_the_fail_process_bill_of_their_work_order()
        {
            var product = NewItem("P");
            var wo = NewWorkOrder(product.Id);
            var bill = new FailProcessBill { No = "F" + _tag, WorkOrderId = wo.Id, ItemId = product.Id, ProcessBillState = ProcessBillState.Done };
            RF.Save(bill);
            var records = new EntityList<FailRecordViewModel>();
            records.Add(new FailRecordViewModel { WorkOrderId = wo.Id, ItemId = product.Id, PoorQty = 2, PoorDesc = "划伤" });
            records.Add(new FailRecordViewModel { WorkOrderId = wo.Id, ItemId = product.Id, PoorQty = 1, PoorDesc = "缺件" });

            // Both view models carry only the work order and item, not the bill, so the controller
            // is expected to find the existing bill for that work order.
            AppRuntime.Service.Resolve<FailProcessBillController>().CreateFailProcessBill(records);

            var saved = RF.Query<FailProcessRecord>().Where(p => p.FailProcessBillId == bill.Id).ToList();
            // Quantities are sorted before comparing because the save order is not asserted. The
            // view models' PoorQty of 2 and 1 must become FailQty 1 and 2.
            Assert.Equal(new[] { 1, 2 }, saved.Select(p => p.FailQty).OrderBy(p => p));
            Assert.Equal(ProcessBillState.Todo, RF.GetById<FailProcessBill>(bill.Id).ProcessBillState);
        }

        [Fact]
        public void A_finished_barcode_is_found_for_its_work_order_and_known_as_stored_once_on_a_bill()
        {
            // 9001 plus a multiple of 10 always ends in 1, so woId + 1 ends in 2 and is a work
            // order id with no barcode saved.
            var woId = 9001 + new Random().Next(1, 1000000) * 10;
            RF.Save(new ToStorageBarcode { Barcode = "SN" + _tag, Qty = 1, StorageWorkOrderId = woId });

            var storages = AppRuntime.Service.Resolve<ProductStorageController>();
            Assert.NotNull(storages.GetStorageBarcode(woId, "SN" + _tag));
            // The same barcode asked for under another work order id must return null, so the
            // lookup matches on both values.
            Assert.Null(storages.GetStorageBarcode(woId + 1, "SN" + _tag));
            Assert.True(storages.ValidateBarcodeIsStored("SN" + _tag, false));
            // With the same saved barcode, the two values of the flag must give opposite answers.
            Assert.False(storages.ValidateBarcodeIsStored("SN" + _tag, true));
        }

        [Fact]
        public void Resources_are_listed_by_state_and_source()
        {
            // Only this resource is both online and from a listed source. The device resource's
            // source is not in the filter list, and the third resource is Unavailable.
            var online = new WipResource { Code = "L" + _tag, Name = "产线" + _tag, WorkShopId = 13, ResourceState = ResourceState.上线, SourceType = SyncSourceType.人工录入 };
            var device = new WipResource { Code = "D" + _tag, Name = "设备" + _tag, WorkShopId = 13, ResourceState = ResourceState.上线, SourceType = SyncSourceType.Device };
            var off = new WipResource { Code = "O" + _tag, Name = "停用" + _tag, WorkShopId = 13, ResourceState = ResourceState.Unavailable, SourceType = SyncSourceType.人工录入 };
            RF.Save(online);
            RF.Save(device);
            RF.Save(off);

            // The source list also names a type that no row here uses. Single() only holds if the
            // trailing tag argument narrows the result to this run's resources.
            var found = AppRuntime.Service.Resolve<WipResourceController>().GetWipResources(new List<ResourceState> { ResourceState.上线 },
                new List<SyncSourceType> { SyncSourceType.MES企服器新增, SyncSourceType.人工录入 }, null, _tag);
            Assert.Equal(online.Id, found.Single().Id);
        }
    }
}
