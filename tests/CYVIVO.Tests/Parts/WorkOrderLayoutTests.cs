/*
 * Checks that replacing a work order's routing layout rebuilds a WIP product version's routing
 * from the new layout XML. The constructor migrates every table the save path writes to, including
 * tables filled by other parts when items are saved. It also sets a fixed login user and inventory
 * organization, and Dispose puts both previous values back. The test builds the rows in dependency
 * order: unit, item, process, old layout, work order, product, then version. It then calls
 * UpdateLayout and compares the stored layout text with the new XML.
 */
using System;
using CYVIVO.Common;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Security;
using CYVIVO.Tech.Processs;
using CYVIVO.WMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 的工单工艺路线：修改工艺路线时，还没有流程卡的在制品按新的路线图生成流程卡
    /// </summary>
    [Collection("DataTests")]
    public class WorkOrderLayoutTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own suffix for
        /// codes and names.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// The field initializer runs before the constructor body overwrites both values, so this
        /// pair holds the values that Dispose must restore.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public WorkOrderLayoutTests()
        {
            PartTables.Migrate(typeof(WorkOrder), typeof(WorkOrderRoutingLayout), typeof(WorkOrderRoutingProcess), typeof(WorkOrderRoutingProcessBom), typeof(WorkOrderRoutingProcessCollectStep),
                typeof(WorkOrderRoutingProcessDefect), typeof(WorkOrderRoutingProcessParameter), typeof(WorkOrderProcessBom), typeof(WorkOrderLog), typeof(Process), typeof(ProcessCollectStep), typeof(ProcessDefect),
                typeof(WipProduct), typeof(WipProductVersion), typeof(WipProductRouting),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(ItemStorage), typeof(ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 3, EmployeeId = 1, Code = "api", Name = "接口用户" });
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        /// <summary>
        /// Builds a minimal routing graph: a start node, one activity bound to processId, and an
        /// end node, joined by two rules. The name goes into both the container Id and the activity
        /// text. Two layouts with different names therefore differ as strings, which lets the final
        /// assertion tell the new layout from the old one even though both use the same process.
        /// </summary>
        private static string Layout(string name, double processId) =>
            $@"<Container Id=""{name}"">
  <Activitys>
    <Activity Id=""S"" Type=""Start"" />
    <Activity Id=""A"" Text=""{name}"" ProcessId=""{processId}"" />
    <Activity Id=""E"" Type=""End"" />
  </Activitys>
  <Rules>
    <Rule Id=""r1"" BeginActivityId=""S"" EndActivityId=""A"" />
    <Rule Id=""r2"" BeginActivityId=""A"" EndActivityId=""E"" />
  </Rules>
</Container>";

        [Fact]
        public void Changing_the_routing_builds_the_card_of_a_product_without_one_from_the_new_routing()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "台" + _tag, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "M" + _tag, Name = "整机" + _tag, UnitId = unit.Id, Type = ItemType.Product };
            RF.Save(item);
            var process = new Process { Code = "P" + _tag, Name = "组装" + _tag, Type = ProcessType.WipProcess };
            RF.Save(process);
            var layout = new WorkOrderRoutingLayout { Layout = Layout("旧路线", process.Id) };
            RF.Save(layout);
            var workOrder = new WorkOrder { No = "WO" + _tag, ProductId = item.Id, PlanQty = 10, OrderQty = 10, FactoryId = 11, WorkShopId = 12, LayoutId = layout.Id, IsNotTriggerSumbit = true };
            RF.Save(workOrder);
            var product = new WipProduct { Puid = "PU" + _tag, WorkOrderId = workOrder.Id };
            RF.Save(product);
            var version = new WipProductVersion { ProductId = product.Id, WorkOrderId = workOrder.Id };
            RF.Save(version);
            // The product is saved a second time because the version needs the product's Id first.
            // Only after that can the product point back to the version through CurrentVersionId.
            product.CurrentVersionId = version.Id;
            RF.Save(product);
            var newLayout = Layout("新路线", process.Id);

            AppRuntime.Service.Resolve<WorkOrderController>().UpdateLayout(workOrder.Id, newLayout);

            // The routing is read by version id. Matching the new XML string exactly shows the
            // card was rebuilt from the new layout and not kept from the old one.
            Assert.Equal(newLayout, AppRuntime.Service.Resolve<WipProductRoutingController>().GetWipProductRouting(version.Id).Layout);
        }
    }
}
