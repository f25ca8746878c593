/*
 * Calls, through their controllers, the server methods used by print collection and serial entry:
 * traced child serials, item serial management, station load info, and filtered template and
 * number-rule lists. Each test makes its own rows with random or tagged keys so that rows from
 * other runs do not match. The constructor migrates the tables and registers the item stock data
 * service before every test.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 的打印采集与序列号录入调用的服务器方法，经它们的控制器
    /// </summary>
    [Collection("DataTests")]
    public class PrintCollectServerTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public PrintCollectServerTests()
        {
            PartTables.Migrate(typeof(ProductionTrace), typeof(ItemStockData), typeof(CYVIVO.MES.LoadItems.LoadItem), typeof(WorkOrderBom), typeof(CYVIVO.Core.EvtatroTemplates.EvtatroPrintTemplate), typeof(CYVIVO.Common.NumberRules.NumberRule));
            // Registers ItemExtController as the singleton behind IItemStockData, so resolving the
            // interface gives that controller. This is repeated on each test instance.
            AppRuntime.Service.Register<IItemStockData, ItemExtController>(CYVIVO.Services.ServiceLifeStyle.Singleton);
        }

        [Fact]
        public void A_child_serial_traced_under_serial_management_is_used()
        {
            // Both traces share a parent serial. Only C1 is under serial management, C2 is not,
            // and C3 has no trace at all, so only C1 is expected back.
            RF.Save(new ProductionTrace { Sn = "P" + _tag, UseSn = "C1" + _tag, IsSnManage = true, Qty = 1, UseQty = 1 });
            RF.Save(new ProductionTrace { Sn = "P" + _tag, UseSn = "C2" + _tag, IsSnManage = false, Qty = 1, UseQty = 1 });
            var used = AppRuntime.Service.Resolve<WorkOrderController>().GetUsedGiftPackChildSns(new List<string> { "C1" + _tag, "C2" + _tag, "C3" + _tag });
            Assert.Equal(new List<string> { "C1" + _tag }, used);
        }

        [Fact]
        public void The_items_serial_management_is_set_and_read_back()
        {
            // Random.Next excludes its upper bound, so the id falls between 100000 and 899999. It
            // is stored as a double like other entity ids.
            var itemId = (double)new Random().Next(100000, 900000);
            RF.Save(new ItemStockData { ItemId = itemId });
            var controller = AppRuntime.Service.Resolve<ItemExtController>();
            // The first read goes through the interface cast and the second through the class, so
            // both entry points are covered.
            Assert.False(((IItemStockData)controller).GetItemStockDataModel(itemId).IsSnManage);
            controller.SetItemSnManage(itemId, true);
            Assert.True(controller.GetItemStockDataModel(itemId).IsSnManage);
            // The half-step id has no stock data row, so the lookup must return null.
            Assert.Null(controller.GetItemStockDataModel(itemId + 0.5));
        }
    
        [Fact]
        public void A_stations_load_info_lists_the_order_bom_with_the_loaded_quantity()
        {
            var woId = (double)new Random().Next(100000, 900000);
            // Adding 0.25 keeps the item id distinct from the work order id while staying tied to
            // it.
            var itemId = woId + 0.25;
            RF.Save(new WorkOrderBom { WorkOrderId = woId, ItemId = itemId, SingleQty = 2, RequireQty = 10 });
            RF.Save(new ItemStockData { ItemId = itemId, IsSnManage = true });
            // The two loads share the work order, item, resource and process but sit at stations 2
            // and 9. Only the first matches the 1, 2, 3 passed below.
            RF.Save(new CYVIVO.MES.LoadItems.LoadItem { WorkOrderId = woId, ItemId = itemId, ResourceId = 1, StationId = 2, ProcessId = 3, LoadQty = 4, Qty = 3 });
            RF.Save(new CYVIVO.MES.LoadItems.LoadItem { WorkOrderId = woId, ItemId = itemId, ResourceId = 1, StationId = 9, ProcessId = 3, LoadQty = 5, Qty = 5 });
            var controller = AppRuntime.Service.Resolve<CYVIVO.MES.LoadItems.LoadItemController>();
            var list = controller.GetLoadItemViewModelList(1, 2, 3, woId);
            Assert.Single(list);
            // The LoadQty of 4 comes from the station-2 load, not the 5 at station 9, and
            // UnitUsage 2 is the BOM SingleQty.
            Assert.Equal(4, list[0].LoadQty);
            Assert.Equal(2, list[0].UnitUsage);
            Assert.True(list[0].IsSnManage);
            // This record query counts both loads, including the one at station 9.
            Assert.Equal(2, controller.GetLoadItemRecordList(woId, 1, null, 3, null).Count);
        }
    
        [Fact]
        public void The_print_screens_template_and_box_rule_lists_are_filtered()
        {
            RF.Save(new CYVIVO.Core.EvtatroTemplates.EvtatroPrintTemplate { FileName = "T" + _tag + ".btw", EntityType = "E" + _tag, State = State.Valid });
            RF.Save(new CYVIVO.Core.EvtatroTemplates.EvtatroPrintTemplate { FileName = "T" + _tag + "x.btw", EntityType = "E" + _tag, State = State.Invalid });
            // Both template names start with "T" plus the tag, but only the Valid one may be
            // listed.
            var templates = AppRuntime.Service.Resolve<CYVIVO.Core.EvtatroTemplates.EvtatroPrintTemplateController>().GetSnPrintTemplates(string.Empty, null, "T" + _tag);
            Assert.Single(templates);
            RF.Save(new CYVIVO.Common.NumberRules.NumberRule { Code = "B" + _tag, Name = "N" + _tag, Type = CYVIVO.Common.NumberRules.RuleType.PackageBox });
            RF.Save(new CYVIVO.Common.NumberRules.NumberRule { Code = "F" + _tag, Name = "M" + _tag, Type = CYVIVO.Common.NumberRules.RuleType.Form });
            // Both rules contain the tag, but only the PackageBox rule passes the type filter.
            var rules = AppRuntime.Service.Resolve<CYVIVO.Core.Common.NumberRuleExtController>().GetByType(CYVIVO.Common.NumberRules.RuleType.PackageBox, null, _tag);
            Assert.Single(rules);
            Assert.Equal("B" + _tag, rules[0].Code);
        }
    }
}
