/*
 * Tests the server methods used by repair-collection material returns and loading. These are
 * return-location lookup, feed reasons, submitting a scanned return label, the employee–resource
 * lookups, and unloading and reloading. Every test builds its own rows with a random 8-character
 * tag or a random positive id. It then checks the controller's result, the stored rows, or the
 * ValidationException the controller raises. The constructor migrates every table these
 * controllers touch before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.LES.Interfaces.Datas;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.LES.RetreatItemManage;
using CYVIVO.MES.LoadItems;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Warehouses;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 返修采集生产退料调用的服务端方法：031 RetreatItemManageController.GetReturnLocList、GetFeedReason、
    /// SubmitWithdrawalableItemLabelInfos，012 WipResourceApiController.GetEmployeeByWipResource、
    /// WipResourceController.GetWipResources(员工, 分页, 关键字)；030 上下料命令调用的 095 LoadItemController.UnloadItem、ReloadItem
    /// </summary>
    [Collection("DataTests")]
    public class RepairReturnServerTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public RepairReturnServerTests()
        {
            PartTables.Migrate(typeof(LinesideWarehouse), typeof(Warehouse), typeof(StorageLocation), typeof(ErpWarehouse), typeof(TransactionInStorageOnly),
                typeof(Catalog), typeof(CatalogType), typeof(Employee), typeof(EmployeeResource), typeof(WipResource), typeof(ItemLabel),
                typeof(CYVIVO.LES.StockOrders.StockOrderSn), typeof(CYVIVO.WMS.Common.WareHouseExt), typeof(LoadItem), typeof(UnloadItem));
        }

        [Fact]
        public void The_return_locations_are_those_of_the_resources_return_warehouse_within_the_transactions_erp_warehouses()
        {
            // A random positive id with no other rows, so the lineside-warehouse lookup can only
            // find the row saved below.
            var resourceId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            var warehouse = new Warehouse { Code = "W" + _tag, Name = "退料仓" + _tag };
            RF.Save(warehouse);
            var erp1 = new ErpWarehouse { Code = "E1" + _tag, Name = "子仓1" };
            var erp2 = new ErpWarehouse { Code = "E2" + _tag, Name = "子仓2" };
            RF.Save(erp1);
            RF.Save(erp2);
            RF.Save(new StorageLocation { Code = "L1" + _tag, Name = "库位1", WarehouseId = warehouse.Id, ErpWarehouseId = erp1.Id });
            RF.Save(new StorageLocation { Code = "L2" + _tag, Name = "库位2", WarehouseId = warehouse.Id, ErpWarehouseId = erp2.Id });
            // L3 belongs to erp1 like L1 but is temporary, so the expected results show temporary
            // locations are left out.
            RF.Save(new StorageLocation { Code = "L3" + _tag, Name = "暂存", WarehouseId = warehouse.Id, ErpWarehouseId = erp1.Id, IsTemporary = true });
            // Links the resource to the warehouse for the MaterialReturn business type; without
            // this row the lookup throws, as the last assertion shows.
            RF.Save(new LinesideWarehouse { WipResouceId = resourceId, ProcessId = 1, BusinessType = BusinessType.MaterialReturn, WarehouseId = warehouse.Id });
            var transactionId = resourceId + 1;
            // Restricts this transaction to erp1; a transaction id with no such row is not
            // restricted.
            RF.Save(new TransactionInStorageOnly { TransactionId = transactionId, ErpWarehouseId = erp1.Id });
            var ctl = AppRuntime.Service.Resolve<RetreatItemManageController>();

            var list = ctl.GetReturnLocList(0, transactionId, resourceId);
            // Only L1 remains: L2 is in erp2, which the transaction does not allow, and L3 is
            // temporary.
            Assert.Equal(new[] { "L1" + _tag }, list.Select(p => p.Code).ToArray());
            Assert.Equal(erp1.Id, list[0].ToErpWarehouseId);
            // transactionId + 1 has no restriction row, so both non-temporary locations L1 and L2
            // are returned.
            Assert.Equal(new[] { "L1" + _tag, "L2" + _tag }, ctl.GetReturnLocList(0, transactionId + 1, resourceId).Select(p => p.Code).ToArray());
            // resourceId + 1 has no lineside return warehouse, which the controller rejects.
            Assert.Throws<CYVIVO.Domain.Validation.ValidationException>(() => ctl.GetReturnLocList(0, transactionId, resourceId + 1));
        }

        [Fact]
        public void The_feed_reasons_are_the_feed_reason_quick_codes()
        {
            // The catalog type may already exist from an earlier run; it is reused by code so
            // there is only one type to look up.
            var type = RF.GetAll<CatalogType>().FirstOrDefault(p => p.Code == RetreatItemManageController.FeedReasonCatalogType)
                ?? new CatalogType { Code = RetreatItemManageController.FeedReasonCatalogType, Name = "补料原因" };
            // An Id of 0 or less means the type was just built here and not yet saved.
            if (type.Id <= 0) RF.Save(type);
            RF.Save(new Catalog { CatalogTypeId = type.Id, Code = "F" + _tag, Name = "来料不良" + _tag });

            var reasons = AppRuntime.Service.Resolve<RetreatItemManageController>().GetFeedReason();
            // Contains, not an exact list, because other runs may have left more reasons under the
            // same type.
            Assert.Contains(reasons, p => p.Code == "F" + _tag && p.Name == "来料不良" + _tag);
        }

        [Fact]
        public void A_submitted_return_label_goes_to_the_stock_order_return()
        {
            // RemainQty 3 of 5 and work order 7; no stock-order receipt is saved for this label.
            RF.Save(new ItemLabel { Label = "R" + _tag, Qty = 5, RemainQty = 3, WorkOrderId = 7 });
            var ctl = AppRuntime.Service.Resolve<RetreatItemManageController>();
            // The scan result is passed on unchanged as the return line to submit.
            var info = ctl.GetScanItemLabelInfo("R" + _tag);

            // 标签没有备料单的接收记录：备料单退料拒绝它
            var ex = Assert.Throws<CYVIVO.Domain.Validation.ValidationException>(() =>
                ctl.SubmitWithdrawalableItemLabelInfos(new List<ReturnSnData> { info }, new ReturnData { TransactionId = 1 }));
            // The check goes by a substring of the message, so any extra wording around it is
            // allowed.
            Assert.Contains("备料单接收记录不存在", ex.Message);
        }

        [Fact]
        public void The_employees_of_a_resource_are_those_related_to_it()
        {
            var line = new WipResource { Code = "R" + _tag, Name = "产线" + _tag };
            RF.Save(line);
            var a = new Employee { Code = "A" + _tag, Name = "甲" + _tag };
            var b = new Employee { Code = "B" + _tag, Name = "乙" + _tag };
            RF.Save(a);
            RF.Save(b);
            // Only employee a is linked to the line; b exists but has no relation.
            RF.Save(new EmployeeResource { EmployeeId = a.Id, ResourceId = line.Id });

            var employees = AppRuntime.Service.Resolve<WipResourceApiController>().GetEmployeeByWipResource(line.Id, new PagingInfo(1, 10), null);
            Assert.Equal(new[] { a.Id }, employees.Select(p => p.Id).ToArray());
            // The keyword matches b's name, but b is not linked to the line, so the page is empty.
            Assert.Empty(AppRuntime.Service.Resolve<WipResourceApiController>().GetEmployeeByWipResource(line.Id, new PagingInfo(1, 10), "乙"));
        }

        [Fact]
        public void The_resources_of_an_employee_are_paged_and_filtered_by_keyword()
        {
            // Random employee id; only the two relations below refer to it.
            var employeeId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            var line1 = new WipResource { Code = "X1" + _tag, Name = "一线" + _tag };
            var line2 = new WipResource { Code = "X2" + _tag, Name = "二线" + _tag };
            RF.Save(line1);
            RF.Save(line2);
            RF.Save(new EmployeeResource { EmployeeId = employeeId, ResourceId = line1.Id });
            RF.Save(new EmployeeResource { EmployeeId = employeeId, ResourceId = line2.Id });

            var ctl = AppRuntime.Service.Resolve<WipResourceController>();
            Assert.Equal(2, ctl.GetWipResources(employeeId, new PagingInfo(1, 10), null).Count);
            // The keyword keeps the one resource whose name matches.
            Assert.Equal(new[] { line2.Id }, ctl.GetWipResources(employeeId, new PagingInfo(1, 10), "二线").Select(p => p.Id).ToArray());
        }

        [Fact]
        public void Unloading_takes_from_the_remaining_quantity_and_a_good_unload_can_be_reloaded()
        {
            var sourceId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            // The load starts at Qty 10; the two unloads below take 3 and then 2 from it.
            var load = new LoadItem { ResourceId = 1, StationId = 2, ItemId = 3, WorkOrderId = 4, SourceId = sourceId, SourceCode = "L" + _tag, LoadQty = 10, Qty = 10 };
            RF.Save(load);
            var ctl = AppRuntime.Service.Resolve<LoadItemController>();

            // A plain unload by quantity: 10 - 3 = 7 left.
            ctl.UnloadItem(load.Id, 3m);
            // An unload by defect list, with one defect of quantity 2: 7 - 2 = 5 left.
            ctl.UnloadItem(load.Id, new List<CYVIVO.MES.WIP.DefectData> { new CYVIVO.MES.WIP.DefectData { DefectId = 1, Qty = 2 } });
            Assert.Equal(5, RF.GetById<LoadItem>(load.Id).Qty);
            // 6 is more than the 5 remaining, so the controller refuses it.
            Assert.Throws<CYVIVO.Domain.Validation.ValidationException>(() => ctl.UnloadItem(load.Id, 6m));
            var unloads = RF.GetAll<UnloadItem>().Where(p => p.SourceId == sourceId).OrderBy(p => p.Qty).ToList();
            // Ordered by Qty, the 2-unit defect unload is marked NG and the 3-unit plain one is
            // not.
            Assert.Equal(new[] { true, false }, unloads.Select(p => p.IsNg).ToArray());

            // Reloading the good 3-unit unload puts it back: 5 + 3 = 8.
            ctl.ReloadItem(unloads[1].Id);
            Assert.Equal(8, RF.GetById<LoadItem>(load.Id).Qty);
            Assert.Equal(UnloadState.ReloadItem, RF.GetById<UnloadItem>(unloads[1].Id).State);
            // The NG unload cannot be reloaded.
            Assert.Throws<CYVIVO.Domain.Validation.ValidationException>(() => ctl.ReloadItem(unloads[0].Id));
        }
    }
}
