/*
 * Checks that an automated-warehouse move bill whose audit fails is rolled back and publishes no
 * task trigger. Tables are migrated once per process through a lazy flag. Every code carries a
 * random 8-character key, so rows from earlier runs cannot collide. While the audit runs, the
 * registered message bus is swapped for a recorder. The move splits one LPN's 10 units on hand
 * into lines of 4 and 6 bound for two different locations. The test expects the audit to refuse
 * this, nothing to be captured, and the bill to stay in the created state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CYVIVO.Core.Enums;
using CYVIVO.Data.DbMigration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Event.MQueue;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WCS;
using CYVIVO.WCS.Move;
using CYVIVO.WMS.INV.Move;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 029 的自动化仓库移库单审核（InventoryMoveAutoController）：审核失败回滚时不发任务触发
    /// </summary>
    [Collection("DataTests")]
    public class InventoryMoveAutoTests
    {
        /// <summary>
        /// Lazy runs the full migration at most once per process, however many tests read Value.
        /// </summary>
        private static readonly Lazy<bool> _tables = new Lazy<bool>(() =>
        {
            PartTables.Migrate();
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes());
            return true;
        });

        /// <summary>
        /// Records every SckMessage passed to PublishAsync and drops other message types.
        /// Subscriptions do nothing, so no trigger leaves the process.
        /// </summary>
        private class Triggers : IMQueueEventBus
        {
            public readonly List<SckMessage> Sent = new List<SckMessage>();
            public Task PublishAsync<T>(T message) where T : class
            {
                // The list is locked because publishing may happen on a thread other than the
                // test's.
                lock (Sent) if (message is SckMessage sck) Sent.Add(sck);
                return Task.CompletedTask;
            }
            public Task SubscribeAsync<T>(Action<SubscribeEventArgs<T>> handler, CancellationTokenSource cancellation, SubscribeOptions options = null) where T : class => Task.CompletedTask;
            public Task SubscribeAsync<T>(Action<SubscribeEventArgs<T>> handler, CancellationToken cancellation, SubscribeOptions options = null) where T : class => Task.CompletedTask;
        }

        /// <summary>
        /// Returns the same instance after saving, so its generated Id can be used inline.
        /// </summary>
        private static T Saved<T>(T entity) where T : Entity
        {
            RF.Save(entity);
            return entity;
        }

        [Fact]
        public void An_audit_that_fails_sends_no_task_trigger()
        {
            // Forces the one-time migration before any entity is saved.
            _ = _tables.Value;
            // The audit and the saves run under this principal.
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            var unit = Saved(new Unit { Code = "U" + key, Name = "U" + key, Precision = 0 });
            var item = Saved(new Item { Code = "I" + key, Name = "I" + key, UnitId = unit.Id, Type = ItemType.RawMaterial });
            var warehouse = Saved(new Warehouse { Code = "W" + key, Name = "W" + key });
            var area = Saved(new StorageArea { Code = "A" + key, Name = "A" + key, WarehouseId = warehouse.Id });
            StorageLocation Location(string code) => Saved(new StorageLocation { Code = code + key, Name = code + key, WarehouseId = warehouse.Id, AreaId = area.Id });
            var (from, to1, to2) = (Location("F"), Location("T1"), Location("T2"));
            var lot = Saved(new Lot { Code = "L" + key, ItemId = item.Id });
            // 10 units are on hand and all available, under a single LPN at the source location F.
            var onhand = Saved(new LotLpnOnhand { WarehouseId = warehouse.Id, StorageAreaId = area.Id, StorageLocationId = from.Id, ItemId = item.Id, LotId = lot.Id, LotCode = lot.Code, Lpn = "P" + key, StorerCode = "*", ProjectNo = "*", TaskNo = "*", Qty = 10, AvailableQty = 10 });
            // 一托拆到两个库位：同一 LPN 有两个目标库位，生成指令时审核被拒并回滚
            var move = new InventoryMove { No = "M" + key, WarehouseId = warehouse.Id, InvState = InvState.创建 };
            foreach (var (line, target, qty) in new[] { ("1", to1, 4m), ("2", to2, 6m) })
                move.InventoryMoveDetailList.Add(new InventoryMoveDetail { LineNo = line, ItemId = item.Id, LotId = lot.Id, SourceLpn = onhand.Lpn, SourceLocationId = from.Id, TargetLocationId = target.Id, LotLpnOnhandId = onhand.Id, Qty = qty, AvailableQty = onhand.AvailableQty, InvState = InvState.创建 });
            RF.Save(move);
            var triggers = new Triggers();
            // Keeps the current bus so that finally can register it again, letting later tests
            // publish normally.
            var old = AppRuntime.MQueueEventBus;
            AppRuntime.Service.Register<IMQueueEventBus>(triggers);
            try
            {
                var refused = Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<InventoryMoveAutoController>().AuditInventoryMove(move));
                Assert.Contains("有多个目标库位", refused.Message);
                // Waits one second so that a trigger published asynchronously around the failed
                // audit would already be in Sent when it is checked.
                Thread.Sleep(1000);
                Assert.Empty(triggers.Sent);
                // The re-read bill still shows the created state, meaning the audit's changes did
                // not persist.
                Assert.Equal(InvState.创建, RF.GetById<InventoryMove>(move.Id).InvState);
            }
            finally { AppRuntime.Service.Register<IMQueueEventBus>(old); }
        }
    }
}
