/*
 * Checks that creating shipping orders from LES move labels turns the labels of one warehouse into
 * one shipped order, takes the label quantity off lot/LPN stock and marks the label serial as
 * scanned. The test first builds its own unit, item and lot, a fixed-text number rule, the
 * shipping-order function, a transaction, a number config and a 10-unit stock row. It then
 * registers the shipment module so ICreateSo resolves, and calls CreateShippingOrderByLes twice:
 * once for 3 units, which must succeed, and once for 20, which must be refused. The order, stock
 * and serial state are read back only after the runtime app is restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Configs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 053 的 LES 挪料创建出库单：同一仓库的标签生成一张已出库的出库单并返回其Id，按标签数量扣减库存，标签置为已扫描
    /// </summary>
    [Collection("DataTests")]
    public class LesCreateSoTests
    {
        /// <summary>
        /// Migrates the tables that the create path writes, plus the tables that other parts'
        /// handlers write when an item is saved, so the test also runs on a database that lacks
        /// them.
        /// </summary>
        public LesCreateSoTests()
        {
            PartTables.Migrate(typeof(ShippingOrder), typeof(ShippingOrderDetail), typeof(ShippingOrderAssign), typeof(ShippingOrderSn), typeof(PackingLabelSn),
                typeof(LotLpnOnhand), typeof(LotOnhand), typeof(LocationOnhand), typeof(CYVIVO.Inventory.TransactionProcessing.InvTransaction), typeof(Transaction),
                typeof(ConfigDetail), typeof(NumberRule), typeof(NumberRuleDetail), typeof(CYVIVO.MES.WorkOrders.WorkOrder), typeof(CYVIVO.Resources.Employees.Employee),
                typeof(CYVIVO.Inventory.Strategy.AssignRule), typeof(CYVIVO.Inventory.Strategy.TurnOverRule), typeof(ItemIOLimit), typeof(CYVIVO.ShipPlan.ShippingInCns.ShippingInCnDetail),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        [Fact]
        public void Labels_of_one_warehouse_become_a_shipped_order_and_their_stock_is_taken_off()
        {
            // A random 8-hex suffix keeps every code unique per run, so reruns on the same
            // database don't collide. The same string serves as the unit, item, lot and rule code
            // and as the fixed order-number text.
            var no = "LES-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var unit = new Unit { Code = no, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = no, Name = "草坪", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var lot = new Lot { ItemId = item.Id, Code = no };
            RF.Save(lot);
            // 出库单号规则（固定字符段）：全局配置，且由出库单据大类优先给出；出库单据小类
            var rule = new NumberRule { Code = no, Name = no };
            RF.Save(rule);
            var algorithm = typeof(FixedChar).FullName;
            // Reuses an existing segment that uses the FixedChar algorithm, or else creates one
            // that points at that class's assembly, so repeated runs don't each add a segment.
            var segment = RF.Query<NumberSegment>().Where(p => p.AlgorithmClass == algorithm).FirstOrDefault()
                ?? new NumberSegment { Name = no, DllName = typeof(FixedChar).Assembly.GetName().Name, AlgorithmClass = algorithm };
            RF.Save(segment);
            // The segment length equals the length of the fixed text, so the number this rule
            // yields is just that text.
            var numberPart = new NumberRuleDetail { RuleId = rule.Id, SegmentId = segment.Id, Length = no.Length, Config = new FixedSegmentConfig { ContString = no }.ToString() };
            RF.Save(numberPart);
            var code = OrderType.ShippingOrder.ToString();
            // The shipping-order function is found by the enum member's name, or else created
            // enabled, and is then bound to the new rule. An enabled default transaction for it is
            // saved next.
            var function = RF.Query<Function>().Where(p => p.Code == code).FirstOrDefault() ?? new Function { Code = code, Name = "出库", State = State.Enable };
            function.NumberRuleId = rule.Id;
            RF.Save(function);
            RF.Save(new Transaction { FunctionId = function.Id, Code = no, Name = no, IsDefault = true, State = State.Enable });
            // Links ShippingOrderNoConfig to ShippingOrder; its default-category value names the
            // rule and is serialized with the config serializer settings.
            var config = new Config { TypeName = typeof(ShippingOrderNoConfig).GetQualifiedName(), EntityType = typeof(ShippingOrder).GetQualifiedName() };
            RF.Save(config);
            RF.Save(new ConfigDetail { ConfigId = config.Id, Category = DefaultCategory.Default.Id,
                Value = DomainJsonConvert.SerializeObject(new ShippingOrderNoConfigValue { ShippingOrderNoRuleId = rule.Id }, ConfigValueSerializerSettings.Settings) });
            // 仓库 7 库位 70 上有 10 个库存；标签 A 3 个，标签 B 20 个
            var onhand = new LotLpnOnhand { WarehouseId = 7, StorageLocationId = 70, ItemId = item.Id, LotId = lot.Id, LotCode = no,
                StorerCode = "*", Lpn = "*", ProjectNo = "*", TaskNo = "*", State = OnhandState.Normal, Qty = 10, AvailableQty = 10 };
            RF.Save(onhand);
            // Local helper that saves a packing label and its in-storage serial at warehouse 7,
            // location 70, and wraps that serial in a one-line move request for that warehouse and
            // quantity. Each call makes a new label, so labels A and B stay separate.
            MesMoveCreateSoData Labels(string sn, decimal qty)
            {
                var label = new PackingLabelEx { No = sn, ItemId = item.Id, Qty = qty, Lot = no };
                RF.Save(label);
                RF.Save(new PackingLabelSn { Sn = sn, PackingLabelId = label.Id, ItemId = item.Id, WarehouseId = 7, StorageLocationId = 70,
                    StorerCode = "*", Lpn = "*", ProjectNo = "*", TaskNo = "*", OnhandState = OnhandState.Normal, SNState = SNState.InStorage });
                var data = new MesMoveCreateSoData { BillNo = no, WorkOrderNo = no };
                data.MesLabelDatas.Add(new MesLabelData { LabelNo = sn, LineNo = "1", WarehouseId = 7, Qty = qty });
                return data;
            }
            // 053 模块注册 ICreateSo；编码段算法按应用模块所在的程序集查找（未启动服务端时临时给出）
            var app = new RepositoryMapping.TestApp();
            var module = new CYVIVO.WMS.Shipment.Module();
            module.Initialize(app);
            app.Modules.Add(module);
            // Sets the runtime app only when none is set, and the finally clears it only if it is
            // still this app, so an app that was set before the test stays in place.
            if (AppRuntime.App == null) AppRuntime.App = app;
            List<double> soIds;
            try
            {
                var createSo = AppRuntime.Service.Resolve<ICreateSo>();
                // First call: 3 of the 10 available units. The returned ids are kept for the
                // checks after the finally.
                soIds = createSo.CreateShippingOrderByLes(Labels(no + "A", 3), false);
                // 下一张出库单另取单号；标签数量超过可用库存：拒绝
                numberPart.Config = new FixedSegmentConfig { ContString = no + "B" }.ToString();
                numberPart.Length = no.Length + 1;
                RF.Save(numberPart);
                // 20 exceeds the 7 left (10 − 3), so a ValidationException whose message contains
                // the insufficient-available text is expected, and soIds still holds only the
                // first result.
                Assert.Contains("库存可用量不足", Assert.Throws<ValidationException>(() => createSo.CreateShippingOrderByLes(Labels(no + "B", 20), false)).Message);
            }
            finally { if (AppRuntime.App == app) AppRuntime.App = null; }

            // Single() requires that labels of one warehouse produced exactly one order.
            var so = RF.GetById<ShippingOrder>(soIds.Single());
            Assert.Equal(ShippingOrderState.Delivery, so.OrderState);
            Assert.Equal(7, so.ShippingWareHouseId);
            var dtl = so.ShippingOrderDetailList.Single();
            Assert.Equal(3m, dtl.ShippingQty);
            // 10 − 3 = 7: only the successful call reduced the stock, and the refused call for 20
            // left it unchanged.
            Assert.Equal(7m, RF.GetById<LotLpnOnhand>(onhand.Id).Qty);
            // Label A's serial now carries the AlreadyScan state.
            Assert.Equal(PackingLabelState.AlreadyScan, RF.Query<PackingLabelSn>().Where(p => p.Sn == no + "A").FirstOrDefault().SNState);
        }
    }
}
