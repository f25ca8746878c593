/*
 * Tests the desktop (WPF) side of the platform in two ways. First, a controller obtained through
 * DataPortalProxy sends its call to the data portal client, which throws a security exception when
 * no licence is present. Second, a WPFViewConfig for the purchase bill shapes the list, details
 * and query view metadata. The view test adds its marker command types to the static
 * WPFCommandNames registries and removes them in finally, so other tests in the DataTests
 * collection see the registries unchanged. A third test checks that a child list appears in a
 * generated view although no config declares it.
 */
using System.Linq;
using Xunit;
using CYVIVO.Common.Platform;
using CYVIVO.DataPortal;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Menus;

namespace CYVIVO.Tests.DesktopClient
{
    // 客户端启动时登记的默认命令与查询命令（按类名引用：WPFCommandNames.ListAdd 等）
    public class ListAddCommand { }
    public class ListSaveCommand { }
    public class QueryCommand { }
    public class PrintCommand { }

    /// <summary>
    /// The list view drops ListSave and adds Print, so its expected commands are ListAdd then
    /// Print. The details view uses three columns, with Supplier inside a group and spanning two of
    /// them.
    /// </summary>
    public class DesktopClientPurchaseWpfViewConfig : WPFViewConfig<MetaTestPurchaseBill>
    {
        protected override void ConfigListView()
        {
            // InlineEdit is what the test later reads back as EditMode.Directly.
            View.InlineEdit();
            // Removes the registered default ListSaveCommand from this list view only.
            View.RemoveCommands(WPFCommandNames.ListSave);
            View.UseCommands(typeof(PrintCommand));
            View.Property(p => p.Code).Readonly().ShowInList(120);
        }

        protected override void ConfigDetailsView()
        {
            View.HasDetailColumnsCount(3);
            // The group is closed when the using statement ends, so only Supplier belongs to it.
            // Code, declared afterwards, stays ungrouped, which the test checks through its null
            // DetailGroup.
            using (View.DeclareGroup("供应商", 1))
                View.Property(p => p.Supplier).ShowInDetail(colSpan: 2);
            View.Property(p => p.Code);
        }

        protected override void ConfigQueryView()
        {
            View.ClearCommands();
            View.Property(p => p.Supplier);
        }
    }

    /// <summary>
    /// 桌面客户端的平台：控制器调用经数据门户客户端到服务器，视图配置生成客户端的视图元数据
    /// </summary>
    [Collection("DataTests")]
    public class DesktopClientTests
    {
        [Fact]
        public void A_controller_call_on_the_client_goes_to_the_data_portal_client_which_refuses_without_a_licence()
        {
            // Calling a method on the proxy sends it through the data portal client instead of
            // running MenuController directly.
            var controller = (MenuController)DataPortalProxy.Create(typeof(MenuController), null);

            // The refusal must be this exact security exception type, and its message must contain
            // the unlicensed-client text.
            var refused = Assert.Throws<CYVIVO.Security.SecurityException>(() => controller.GetPlatformMenu(Platform.Wpf));

            Assert.Contains("客户端未授权", refused.Message);
        }

        [Fact]
        public void A_wpf_view_config_builds_the_views_with_their_default_commands_groups_and_editing()
        {
            // The added types are kept in one array so the finally block removes exactly what was
            // added.
            var registered = new[] { typeof(ListAddCommand), typeof(ListSaveCommand), typeof(PrintCommand) };
            WPFCommandNames.AllDefaultCommands.AddRange(registered);
            WPFCommandNames.QueryCommands.Add(typeof(QueryCommand));
            try
            {
                // Each Create call builds metadata for one view group of the same entity on the
                // WPF platform.
                var list = (WPFEntityViewMeta)UIModel.Views.Create(typeof(MetaTestPurchaseBill), ViewConfig.ListViewGroup, ViewPlatform.WPF);
                var details = (WPFEntityViewMeta)UIModel.Views.Create(typeof(MetaTestPurchaseBill), ViewConfig.DetailsViewGroup, ViewPlatform.WPF);
                var query = (WPFEntityViewMeta)UIModel.Views.Create(typeof(MetaTestPurchaseBill), WPFEntityViewMeta.QueryViewGroup, ViewPlatform.WPF);

                // Assert.Equal on sequences compares element by element, so ListAdd must come
                // before Print.
                Assert.Equal(new[] { typeof(ListAddCommand), typeof(PrintCommand) }, list.Commands.Select(c => c.RuntimeType));
                Assert.Equal(EditMode.Directly, list.EditMode);
                Assert.True(list.FindProperty("Code").IsReadonly);
                Assert.Equal(120, list.FindProperty("Code").GridWidth);

                // The details view is expected to carry no commands even though defaults are
                // registered.
                Assert.Empty(details.Commands);
                Assert.Equal(3, details.DetailColumnsCount);
                var group = Assert.Single(details.DetailGroups);
                Assert.Equal(new[] { "Supplier" }, group.PropertyNames);
                Assert.Same(group, details.FindProperty("Supplier").DetailGroup);
                Assert.Equal(2, details.FindProperty("Supplier").DetailColumnsSpan);
                Assert.Null(details.FindProperty("Code").DetailGroup);

                Assert.Equal(new[] { typeof(QueryCommand) }, query.Commands.Select(c => c.RuntimeType));
                Assert.Equal(new[] { "Supplier" }, query.EntityProperties.Select(p => p.Name));
            }
            finally
            {
                // Removing the types in finally keeps the static registries from leaking them into
                // other tests, even when an assertion fails.
                foreach (var type in registered) WPFCommandNames.AllDefaultCommands.Remove(type);
                WPFCommandNames.QueryCommands.Remove(typeof(QueryCommand));
            }
        }

        [Fact]
        public void A_wpf_view_shows_the_entitys_child_lists_without_a_config_declaring_them()
        {
            // The dashboard definition's settings list, which 114's AddSettingCommand runs on; no config declares it.
            var view = (WPFEntityViewMeta)UIModel.Views.Create(typeof(CYVIVO.Dashboard.Definitions.DashboardDefinition), ViewConfig.ListViewGroup, ViewPlatform.WPF);

            // Assert.Single with a predicate fails if no child, or more than one, has that name.
            var child = Assert.Single(view.ChildrenProperties.OfType<WPFChildrenPropertyViewMeta>(), c => c.Name == "DashboardSettingsList");
            Assert.True(child.IsVisible);
            Assert.Equal(typeof(CYVIVO.Dashboard.Definitions.DashboardSettings), child.ChildType);
        }
    }
}
