/*
 * Checks that the lineside warehouse controller returns, for one machine, process and business
 * type, only the lineside entries that have an allocate warehouse, and shows that warehouse's code
 * and name. Three entries share one random machine: two on process 5, one with an allocate
 * warehouse and one without, and a third on process 6 with one.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Datas;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.Warehouses;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 031 设了调拨仓库的线边仓（桌面端 030 补录产量选择拌料线边仓时调用）
    /// </summary>
    [Collection("DataTests")]
    public class LinesideAllocateWarehouseTests
    {
        public LinesideAllocateWarehouseTests()
        {
            // Creates the lineside, warehouse, storage location and warehouse-extension tables the
            // query reads.
            PartTables.Migrate(typeof(LinesideWarehouse), typeof(Warehouse), typeof(StorageLocation), typeof(CYVIVO.WMS.Common.WareHouseExt));
        }

        [Fact]
        public void The_allocate_warehouses_are_the_lineside_warehouses_of_the_machine_and_process_with_an_allocate_warehouse()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // A random machine id keeps these entries apart from rows that earlier runs left on
            // the same database.
            var machineId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            var warehouse = new Warehouse { Code = "W" + tag, Name = "线边仓" + tag };
            RF.Save(warehouse);
            var allocate = new Warehouse { Code = "A" + tag, Name = "拌料仓" + tag };
            RF.Save(allocate);
            RF.Save(new LinesideWarehouse { WipResouceId = machineId, ProcessId = 5, BusinessType = BusinessType.ProductIn, WarehouseId = warehouse.Id, AllocateWarehouseId = allocate.Id });
            // Same machine, process and type but no allocate warehouse, so the query must leave
            // this one out.
            RF.Save(new LinesideWarehouse { WipResouceId = machineId, ProcessId = 5, BusinessType = BusinessType.ProductIn, WarehouseId = warehouse.Id });
            RF.Save(new LinesideWarehouse { WipResouceId = machineId, ProcessId = 6, BusinessType = BusinessType.ProductIn, WarehouseId = warehouse.Id, AllocateWarehouseId = allocate.Id });
            var ctl = AppRuntime.Service.Resolve<LinesideWarehouseController>();

            // Process 5 yields one row: the entry without an allocate warehouse is dropped, and
            // process 6's entry doesn't match.
            var list = ctl.GetAllocateWarehouses(new LinesideData { ResId = machineId, ProcessId = 5, BusinessType = BusinessType.ProductIn });
            Assert.Single(list);
            Assert.Equal("A" + tag, list[0].AllocateWhCodeView);
            Assert.Equal("拌料仓" + tag, list[0].AllocateWhNameView);
            // The paged overload, page 1 of size 10, must return process 6's single entry.
            Assert.Equal(1, ctl.GetAllocateWarehouses(new LinesideData { ResId = machineId, ProcessId = 6, BusinessType = BusinessType.ProductIn }, new PagingInfo(1, 10)).Count);
        }
    }
}
