/*
 * Checks that menus built by the menu controller for the desktop platform carry a module key that
 * finds the client's registered module again. The test clears the desktop menus so that
 * initialization runs. It then registers a module meta and installs a temporary app with a test
 * module, so the menu-init type in this assembly is found. After calling WpfMenuInit it reads back
 * the single menu. The finally block restores the app, unregisters the module and deletes the
 * desktop menus it made.
 */
using System.Collections.Generic;
using CYVIVO.Common.Menus;
using CYVIVO.Common.Platform;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using CYVIVO.Rbac.Menus;
using CYVIVO.Rbac.Users;
using Xunit;

namespace CYVIVO.Tests.ClientMenuQuery
{
    /// <summary>菜单初始化按模块的程序集找菜单定义（IWpfMenuInit）</summary>
    public class ClientMenuTestModule : DomainModule
    {
        /// <summary>
        /// There is nothing to set up; the module exists only so the menu search looks in this
        /// assembly.
        /// </summary>
        public override void Initialize(IApp app) { }
    }

    /// <summary>用户界面的菜单（叶子：模块键由实体类型生成）</summary>
    public class ClientMenuTestMenuInit : IWpfMenuInit
    {
        /// <summary>
        /// This leaf gives a label and an entity type but no module key. The key on the saved menu
        /// therefore comes from the entity type.
        /// </summary>
        public List<MenuDto> GetMenuDtos() => new List<MenuDto> { new MenuDto { Label = "用户", EntityType = typeof(User) } };
    }

    /// <summary>
    /// 桌面客户端的菜单：103 的菜单按模块键找到客户端登记的模块，模块打开时加载数据
    /// </summary>
    [Collection("DataTests")]
    public class ClientMenuQueryTests
    {
        [Fact]
        public void A_menu_made_by_the_menu_controller_finds_the_module_of_its_entity_which_loads_its_list()
        {
            PartTables.Migrate(typeof(Menu));
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
            // 菜单初始化只在本平台还没有菜单时进行
            DB.Delete<Menu>().Where(p => p.Platform == Platform.Wpf || p.Platform == null).Execute();
            // 119 登记的用户模块
            var module = new WPFModuleMeta { Label = "用户", EntityType = typeof(User), IsOnlyAdmin = true };
            CommonModel.Modules.AddModules(module);
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new ClientMenuTestModule());
            var previous = AppRuntime.App;
            AppRuntime.App = app;
            var controller = AppRuntime.Service.Resolve<MenuController>();
            try
            {
                // An empty string is what a successful initialization returns.
                Assert.Equal(string.Empty, controller.WpfMenuInit());
                var menu = Assert.Single(controller.GetPlatformMenu(Platform.Wpf));

                var found = Assert.IsType<WPFModuleMeta>(CommonModel.Modules.FindModule(menu.ModuleKey));

                // Finding the same instance shows the menu's key resolves to the meta registered
                // above.
                Assert.Same(module, found);
                Assert.True(found.TryAutoLoadData);
            }
            finally
            {
                AppRuntime.App = previous;
                CommonModel.Modules.Roots.Remove(module);
                DB.Delete<Menu>().Where(p => p.Platform == Platform.Wpf).Execute();
            }
        }
    }
}
