/*
 * Drives the portal download and sync controllers and the workflow controllers against the
 * database. Download tests stage interface rows and then run one controller pass, which lets them
 * check per-row states and that a failure of one row does not block later rows. Every test shares
 * one lazily run migration and runs as a fixed API login user in a fixed inventory organization.
 * The field initializer captures the previous principal and organization before the constructor
 * replaces them, and Dispose puts both back after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Security;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.WorkFlow;
using CYVIVO.WMS.WorkFlow.InventoryAdjust;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.WorkFlowInstances;
using CYVIVO.ZalreFen.Datas;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using CYVIVO.ZalreFen.Portal.Download.WareHouses;
using CYVIVO.ZalreFen.Portal.Query;
using CYVIVO.ZalreFen.Potral.Download;
using CYVIVO.ZalreFen.Potral.Download.Items;
using Xunit;
using StorageLocationData = CYVIVO.ZalreFen.Datas.StorageLocationData;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 124 门户同步：库位的层号（下载与同步查询），门户删除已有的包装标签，同批物料共用的新单位、同一 ASN 的后一次变更在前一条失败后仍建出；
    /// 110 手工完成节点的待办与在办任务（已终止的不动）；109 库存调整的流程只配给了别的仓库时拒绝
    /// </summary>
    [Collection("DataTests")]
    public class PortalSyncAndFlowTaskTests : IDisposable
    {
        /// <summary>
        /// Static and lazy, so the part tables and every mapped entity type are migrated once per
        /// test process, not once per test. The Lazy(Func) constructor runs the factory only once
        /// even if two threads read Value at the same time.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initializers run before the constructor body, so this tuple holds the principal
        /// and organization that were in effect before this test changed them.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public PortalSyncAndFlowTaskTests()
        {
            // Reading Value forces the one-time migration before any entity is touched.
            _ = _tables.Value;
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 3, EmployeeId = 1, Code = "api", Name = "接口用户" });
            AppRuntime.InvOrg = 1;
        }

        /// <summary>
        /// Tuple deconstruction restores both values together. xUnit calls Dispose after each test,
        /// so the next test starts from the captured state.
        /// </summary>
        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        /// <summary>
        /// The warehouse and area codes are "W" and "A" plus the tag. The download test depends on
        /// these exact codes because it refers to both only by code.
        /// </summary>
        private StorageArea NewArea()
        {
            var warehouse = new Warehouse { Code = "W" + _tag, Name = "W" + _tag };
            RF.Save(warehouse);
            var area = new StorageArea { Code = "A" + _tag, Name = "A" + _tag, WarehouseId = warehouse.Id };
            RF.Save(area);
            return area;
        }

        [Fact]
        public void A_downloaded_storage_location_keeps_its_own_layer_number()
        {
            NewArea();
            // The location names its warehouse and area by code, so the codes must match those
            // NewArea saved.
            var result = AppRuntime.Service.Resolve<PortalWareHouseController>().SaveStorageLocations(new List<StorageLocationData>
            {
                new StorageLocationData { Code = "L" + _tag, Name = "L" + _tag, WarehouseCode = "W" + _tag, AreaCode = "A" + _tag, RowNo = 1, LayerNo = 3, ColumnNo = 2, UpdateTime = DateTime.Now }
            });

            Assert.Equal(1, result.SuccessCount);
            var location = RF.Query<StorageLocation>().Where(p => p.Code == "L" + _tag).ToList().Single();
            // Row, layer and column get the distinct values 1, 3 and 2, so a layer number swapped
            // with either neighbour fails the tuple comparison.
            Assert.Equal((1, 3, 2), (location.RowNo, location.LayerNo, location.ColumnNo));
        }

        [Fact]
        public void A_storage_location_synced_to_the_portal_carries_its_own_layer_number()
        {
            var area = NewArea();
            RF.Save(new StorageLocation { Code = "L" + _tag, Name = "L" + _tag, WarehouseId = area.WarehouseId, AreaId = area.Id, RowNo = 1, LayerNo = 3, ColumnNo = 2 });

            // The five-minute window covers a location saved moments earlier, and Single on the
            // code ignores other locations in the window.
            var synced = AppRuntime.Service.Resolve<WareHouseQueryController>().PortalGetStoLocations(DateTime.Now.AddMinutes(-5)).Single(p => p.Code == "L" + _tag);

            Assert.Equal((1, 3, 2), (synced.RowNo, synced.LayerNo, synced.ColumnNo));
        }

        [Fact]
        public void A_portal_delete_of_a_stored_packing_label_removes_it()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "U" + _tag };
            RF.Save(unit);
            var item = new Item { Code = "I" + _tag, Name = "I" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var label = new PackingLabelEx { No = "PL" + _tag, ItemId = item.Id, Qty = 4, Lot = "LOT" + _tag };
            RF.Save(label);
            // The staged row carries the stored label's number and the delete flag, which is what
            // should remove the existing label.
            var staged = new PortalPackingLabelInf { Id = Guid.NewGuid().ToString(), No = label.No, IsDelete = true, ItemCode = item.Code, SourceId = 7, RootId = 7 };

            // An empty log dictionary is passed, so only the label row itself is handled.
            var errors = AppRuntime.Service.Resolve<PortalDbPackingLabelController>().SavePackingLabels(new List<PortalPackingLabelInf> { staged },
                new Dictionary<string, List<PortalPackingLabelLogInf>>());

            Assert.Empty(errors);
            // A null from GetById shows the label row is gone.
            Assert.Null(RF.GetById<PackingLabelEx>(label.Id));
        }

        [Fact]
        public void A_new_unit_shared_by_two_portal_items_is_created_even_when_the_first_item_fails()
        {
            // 第一条的 ERP 子库不存在而失败（单位已在它的事务中建出），第二条用同一个新单位
            var first = new PotralItemInf { Code = "IA" + _tag, Name = "IA" + _tag, UnitCode = "U" + _tag, UnitName = "箱", Type = ItemType.RawMaterial,
                ItemErpWarehouseCode = "E" + _tag, LastUpdateDate = DateTime.Now.AddMinutes(-2) };
            // Both items use the same new unit code. The second item has no ERP subinventory and
            // an older LastUpdateDate than nothing else, so it is the later of the two changes.
            var second = new PotralItemInf { Code = "IB" + _tag, Name = "IB" + _tag, UnitCode = "U" + _tag, UnitName = "箱", Type = ItemType.RawMaterial,
                LastUpdateDate = DateTime.Now.AddMinutes(-1) };
            foreach (var staged in new[] { first, second })
            {
                // Ids are generated before the rows are saved so that the later GetById calls can
                // find each staged row.
                staged.GenerateId();
                RF.Save(staged);
            }

            AppRuntime.Service.Resolve<PortalDbItemController>().DownloadItemInfToBusiness();

            Assert.Equal(ProcessState.Failed, RF.GetById<PotralItemInf>(first.Id).State);
            Assert.Equal(ProcessState.Success, RF.GetById<PotralItemInf>(second.Id).State);
            var item = RF.Query<Item>().Where(p => p.Code == "IB" + _tag).ToList().Single();
            // The null-conditional makes a missing unit fail the assertion instead of throwing.
            Assert.Equal("U" + _tag, RF.GetById<Unit>(item.UnitId)?.Code);
        }

        [Fact]
        public void A_portal_asn_whose_first_staged_change_fails_is_created_by_its_next_change_in_the_same_run()
        {
            RF.Save(new Warehouse { Code = "W" + _tag, Name = "W" + _tag });
            RF.Save(new Supplier { Code = "S" + _tag, Name = "S" + _tag });
            RF.Save(new Transaction { Code = "T" + _tag, Name = "T" + _tag, State = State.Enable });
            // Each call stages one ASN change with the same number and codes; only the age
            // differs, so "first" is two minutes old and "second" one minute old.
            PortalAsnInf Staged(int minutesAgo)
            {
                var inf = new PortalAsnInf { No = "ASN" + _tag, SupplierCode = "S" + _tag, WarehouseCode = "W" + _tag, TransactionCode = "T" + _tag, LastUpdateDate = DateTime.Now.AddMinutes(-minutesAgo) };
                inf.GenerateId();
                RF.Save(inf);
                return inf;
            }
            // 第一次变更带一个没有序列号的行：ASN 保存后才失败
            var first = Staged(2);
            // A serial line with a line number but no serial number is attached only to the first
            // change.
            var sn = new PortalAsnSnInf { PortalAsnInfId = first.Id, LineNo = "1" };
            sn.GenerateId();
            RF.Save(sn);
            var second = Staged(1);

            AppRuntime.Service.Resolve<PortalAsnController>().DownloadPortalAsnInfToBusiness();

            Assert.Equal(ProcessState.Failed, RF.GetById<PortalAsnInf>(first.Id).State);
            Assert.Equal(ProcessState.Success, RF.GetById<PortalAsnInf>(second.Id).State);
            // Exactly one ASN with this number must exist: the second change creates it and no
            // duplicate appears.
            Assert.Single(RF.Query<Asn>().Where(p => p.No == "ASN" + _tag).ToList());
        }

        [Fact]
        public void Finishing_the_open_tasks_of_an_activity_leaves_its_cancelled_task_cancelled()
        {
            var instance = new FlowInstance { Code = "FI" + _tag };
            RF.Save(instance);
            // One task per status on the same activity, so each status path is covered in a single
            // call.
            var tasks = new[] { WorkFlowHandleStatus.ToDo, WorkFlowHandleStatus.Doing, WorkFlowHandleStatus.Canceled }
                .Select(s => new FlowTask { FlowInstanceId = instance.Id, ActivityId = "audit", WorkFlowHandleStatus = s }).ToList();
            tasks.ForEach(t => RF.Save(t));

            AppRuntime.Service.Resolve<WorkFlowTaskController>().FinishToDoOrDoingFlowTaskInActivitiId(instance.Id, "audit");

            // The expected statuses follow creation order: to-do and doing become finished,
            // cancelled stays cancelled.
            Assert.Equal(new[] { WorkFlowHandleStatus.Finished, WorkFlowHandleStatus.Finished, WorkFlowHandleStatus.Canceled },
                tasks.Select(t => RF.GetById<FlowTask>(t.Id).WorkFlowHandleStatus));
        }

        [Fact]
        public void An_adjustment_of_a_warehouse_that_no_enabled_adjustment_flow_names_is_refused()
        {
            // 先前运行留下的库存调整流程作废，只留一个配给别的仓库的
            foreach (var old in RF.Query<FlowDefinition>().Where(p => p.CategoryName == InvAdjustBillCategory.CategoryName && !p.IsCancel).ToList())
            {
                old.IsCancel = true;
                RF.Save(old);
            }
            RF.Save(new FlowDefinition { Name = "ADJ" + _tag, CategoryName = InvAdjustBillCategory.CategoryName, State = State.Enabled,
                CategoryConfig = new InvAdjustBillConfig { WarehouseCode = "WA" + _tag }.ToConfigJson() });
            var warehouse = new Warehouse { Code = "WB" + _tag, Name = "WB" + _tag };
            RF.Save(warehouse);
            var reason = new Reason { Code = "R" + _tag, Name = "盘点差异" };
            RF.Save(reason);
            var bill = new InventoryAdjust { No = "ADJ" + _tag, WarehouseId = warehouse.Id, ReasonId = reason.Id, TransDate = DateTime.Today };
            // 待审核的调整单（其明细与单据小类与这里无关）
            RepositoryFactory.SaveIngoreValidations(bill);

            var error = Assert.Throws<ValidationException>(() =>
                AppRuntime.Service.Resolve<WmsWorkFlowController>().InvAdjustWorkFlowExecute(new List<double> { bill.Id }, warehouse.Code));
            // The exact message is compared, not just the exception type.
            Assert.Equal("没有配置[库存调整]工作流", error.Message);
        }
    }
}
