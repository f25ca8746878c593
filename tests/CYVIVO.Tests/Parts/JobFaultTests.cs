/*
 * Runs jobs end to end through resolved controllers, each against only the tables it migrates with
 * PartTables.Migrate. The jobs are number rules producing form numbers, a module config saved and
 * read back, process orders generated from a production order, unarranged load, combined batches
 * and files found by process name. Tests that need application modules run inside WithModules,
 * which installs a temporary application and puts back the previous one afterwards. Random tags
 * from Tag make codes unique, so rows left by other runs do not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.Simulations;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Items;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrderBoms;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.Module;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Sort;
using CYVIVO.Core.Common;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.ESop.ProdNoteFiles;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Configs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 新用户在新库上经各部件控制器走过的作业：编码规则生成单号、模块配置的读取、生产订单生成工序单、未排产负荷、合批、按工序名查文件
    /// </summary>
    [Collection("DataTests")]
    public class JobFaultTests
    {
        /// <summary>
        /// Static, so SortInterceptor.Intercept is called at most once no matter how many tests go
        /// through WithModules.
        /// </summary>
        private static bool _sortIntercepted;

        /// <summary>
        /// The first eight hex characters of a new GUID, giving a fresh suffix on every call.
        /// </summary>
        private static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// 072 的模块启动时接上排序拦截；编码算法与模块配置按应用模块所在的程序集查找（未启动服务端时临时给出）
        /// </summary>
        private static void WithModules(Action job)
        {
            if (!_sortIntercepted) { SortInterceptor.Intercept(); _sortIntercepted = true; }
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new CYVIVO.WCS.Module());
            var previous = AppRuntime.App;
            // The test app is installed only when no app is set, so a running app stays in place;
            // the finally block restores the previous value even when the job throws.
            if (previous == null) AppRuntime.App = app;
            try { job(); }
            finally { AppRuntime.App = previous; }
        }

        [Fact]
        public void A_number_has_its_segments_in_the_order_of_the_rule()
        {
            PartTables.Migrate(typeof(NumberRule), typeof(NumberRuleDetail), typeof(NumberSegment), typeof(DateSequence), typeof(Sequence));
            WithModules(() =>
            {
                var code = "PO" + Tag();
                // The rule has the code as prefix, the yyyyMMdd date format and a serial width of
                // 4.
                var rule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule(code, code, DateFormat.yyyyMMdd, 4);

                var no = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(rule.Id).Single();

                // For a fresh rule the expected number is the code, then today's date as yyyyMMdd,
                // then serial 1 padded to four digits.
                Assert.Equal(code + DateTime.Today.ToString("yyyyMMdd") + "0001", no);
            });
        }

        [Fact]
        public void A_rule_whose_serial_has_no_key_gives_a_second_number()
        {
            // Unlike the dated rule above, DateSequence is not migrated for this rule.
            PartTables.Migrate(typeof(NumberRule), typeof(NumberRuleDetail), typeof(NumberSegment), typeof(Sequence));
            WithModules(() =>
            {
                // 数据迁移建的单号规则：固定前缀 + 不分键的流水号
                var code = "RC" + Tag();
                var rule = AppRuntime.Service.Resolve<NumberRuleExtController>().CreateFormNoNumberRule(code, code, 4);
                var numbers = AppRuntime.Service.Resolve<NumberRuleController>();

                // Two calls on the same rule must advance the serial from 0001 to 0002, so the
                // serial is kept between calls even though it has no key.
                Assert.Equal(code + "0001", numbers.GenerateSegment(rule.Id).Single());
                Assert.Equal(code + "0002", numbers.GenerateSegment(rule.Id).Single());
            });
        }

        [Fact]
        public void The_wms_to_qms_switch_saved_for_the_inspection_is_read_by_046()
        {
            PartTables.Migrate(typeof(Config), typeof(ConfigDetail));
            WithModules(() =>
            {
                // 模块配置界面列出的配置项（由应用的模块得出），按它保存（实体类型为报检单）
                ModuleConfigRepository.DicModuleConfigList = new Dictionary<EntityList<ModuleConfig>, int?>();
                var item = RF.GetAll<ModuleConfig>().Single(p => p.Config is AsnIqcQmsConfig);
                Assert.Equal(typeof(AsnIqcInspection).GetQualifiedName(), item.EntityType);
                var configs = AppRuntime.Service.Resolve<ConfigController>();
                // Reuses a saved config for this type name and entity type when one exists,
                // otherwise starts a new one, so the test also passes on a database that already
                // holds it.
                var config = configs.Get(item.TypeName, item.EntityType) ?? new Config { TypeName = item.TypeName, EntityType = item.EntityType };
                // Only the first detail is used. A new detail gets the default category and is
                // added only when new, so an existing detail is overwritten rather than doubled.
                var detail = config.ConfigDetailList.FirstOrDefault() ?? new ConfigDetail { Category = DefaultCategory.Default.Id };
                if (detail.IsNew) config.ConfigDetailList.Add(detail);
                // The value is serialized with the config-value serializer settings, so the reader
                // can deserialize AsnIqcQmsRule as true.
                detail.Value = DomainJsonConvert.SerializeObject(new AsnIqcQmsConfigValue { AsnIqcQmsRule = true }, ConfigValueSerializerSettings.Settings);
                RF.Save(config);

                // A true result shows that the switch saved under the inspection entity type is
                // the one the inspection controller reads.
                Assert.True(AppRuntime.Service.Resolve<AsnIqcInspectionController>().GetQmsConfig());
            });
        }

        /// <summary>
        /// 物料、一道制程的制程路线与指定该路线的生产订单
        /// </summary>
        private static ProductOrder NewProductOrder(out double processTechId)
        {
            // 保存物料时其他部件的提交处理写入的表
            PartTables.Migrate(typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            // One tag is shared by the unit, item, tech, route, node and order codes, so they stay
            // unique together.
            var tag = Tag();
            var unit = new Unit { Code = tag, Name = "个" };
            RF.Save(unit);
            var item = new Item { Code = tag, Name = "草坪", UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            var tech = new ProcessTech { Code = tag, Name = "簇绒" };
            RF.Save(tech);
            // Handed back through the out parameter so the load test can build a process order on
            // the same tech.
            processTechId = tech.Id;
            var route = new ProcessTechRoute { Code = tag, Name = tag, Qty = 1 };
            var node = new ProcessTechRouteNode { Code = tag, No = 1, BatchRatio = 1, ProcessTechId = tech.Id };
            // The node gets its id before it joins the route's node list and is saved with the
            // route.
            node.GenerateId();
            route.ProcessTechRouteNodeList.Add(node);
            RF.Save(route);
            // Quantity 10 on a route of one node with batch ratio 1; both delivery dates are a
            // week ahead.
            var order = new ProductOrder { Code = tag, Qty = 10, Priority = 1, ItemId = item.Id, ProcessTechRouteId = route.Id,
                RequireDelivery = DateTime.Today.AddDays(7), PromiseDelivery = DateTime.Today.AddDays(7) };
            RF.Save(order);
            return order;
        }

        [Fact]
        public void A_new_production_order_gets_its_process_orders()
        {
            PartTables.Migrate(typeof(ProductOrder), typeof(ProcessTechOrder), typeof(ProcessTechRoute), typeof(ProcessTechRouteNode), typeof(ProductOrderRelation),
                typeof(ItemPropertyValue), typeof(ItemPlanEx), typeof(ProcessTechRNodeItem), typeof(ProductionOrderBom), typeof(CriticalEventRule));
            var order = NewProductOrder(out _);

            // Order ids go in as a list; the message must contain the success text, and the
            // single-node route must yield exactly one process order for the order.
            var message = AppRuntime.Service.Resolve<ProductOrderController>().GenerateTechOrder(new List<double> { order.Id });

            Assert.Contains("生成制程单成功", message);
            Assert.Equal(1, RF.Query<ProcessTechOrder>().Where(p => p.ProductOrderId == order.Id).Count());
        }

        [Fact]
        public void The_unarranged_load_of_a_production_order_is_read_from_the_view_over_the_demand_view()
        {
            PartTables.Migrate(typeof(ProductOrder), typeof(ProcessTechOrder), typeof(ProcessTechRoute), typeof(ProcessTechRouteNode));
            var order = NewProductOrder(out var processTechId);
            // Saved straight into UNARRANGE with 10 unarranged, equal to the order quantity, so
            // the load query has one row to report.
            var step = new ProcessTechOrder { Code = order.Code, ProductOrderId = order.Id, ProcessTechId = processTechId,
                OrderState = ProcessTechOrderState.UNARRANGE, UnArrageQty = 10 };
            RF.Save(step);

            var load = AppRuntime.Service.Resolve<APLoadingController>().GetUnArrangeLoading(new List<double> { order.Id });

            // The load must hold exactly one row, and it must name this process order.
            Assert.Equal(new[] { step.Id }, load.Select(p => p.ProcessTechOrderId));
        }

        [Fact]
        public void Only_orders_of_one_combined_batch_count_as_combined()
        {
            PartTables.Migrate(typeof(ProcessTechOrder));
            var tag = Tag();
            // Each order gets a fresh code and the same ProcessTechId of 7; a null combined code
            // marks a single order.
            ProcessTechOrder Order(string combined)
            {
                var order = new ProcessTechOrder { Code = "PT" + Tag(), ProcessTechId = 7, CombinedOrderCode = combined };
                RF.Save(order);
                return order;
            }
            var single = Order(null);
            var otherSingle = Order(null);
            var combinedA = Order(tag);
            var combinedB = Order(tag);
            var orders = AppRuntime.Service.Resolve<ProcessTechOrderController>();

            // Asking with a single order must not pull in the other single order, so null combined
            // codes do not group orders together.
            Assert.DoesNotContain(otherSingle.Id, orders.GetCombinedProcessTechOrder(new List<double> { single.Id }).Select(p => p.Id));
            // Asking with one combined order returns both orders that share its tag, compared
            // after sorting ids.
            Assert.Equal(new[] { combinedA.Id, combinedB.Id }, orders.GetCombinedProcessTechOrder(new List<double> { combinedA.Id }).Select(p => p.Id).OrderBy(id => id));
        }

        [Fact]
        public void Files_are_found_by_the_name_of_their_process()
        {
            PartTables.Migrate(typeof(ProdNoteFile), typeof(ProdNoteFileProcess), typeof(Process), typeof(CYVIVO.CSM.Customers.Customer));
            ProdNoteFile File(ProcessNameEnum name)
            {
                // The name gets a random suffix while PrimaryName holds the enum value, so the
                // lookup must work from PrimaryName, not the exact name.
                var process = new Process { Code = Tag(), Name = name.ToString() + Tag(), PrimaryName = name };
                RF.Save(process);
                var file = new ProdNoteFile { Code = Tag(), FileName = "sop.pdf", ProdNoteFileType = ProdNoteFileType.General };
                file.ProdNoteFileProcessList.Add(new ProdNoteFileProcess { ProcessId = process.Id });
                RF.Save(file);
                return file;
            }
            var tufting = File(ProcessNameEnum.Tufting);
            var winding = File(ProcessNameEnum.Winding);

            // Only Tufting is asked for, so the tufting file must be found and the winding file
            // left out.
            var found = AppRuntime.Service.Resolve<ProdNoteFileController>()
                .GetProdNoteFiles(new List<string> { "none" }, new List<ProcessNameEnum> { ProcessNameEnum.Tufting }, null).Select(p => p.Id).ToList();

            Assert.Contains(tufting.Id, found);
            Assert.DoesNotContain(winding.Id, found);
        }
    }
}
