/*
 * Hooks the client's LoginSuccessed event when the module initializes. After login, each dashboard
 * module returned by DashboardController becomes a root menu entry that opens
 * DashboardPlayerControl, with the module stored as its "Module" parameter.
 */
using System;
using System.Linq;
using CYVIVO.Dashboard;
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using CYVIVO.Runtime;

namespace CYVIVO.Wpf.Dashboard
{
    /// <summary>
    /// 看板的界面模块：登录后，把服务器上已保存的控制台菜单（DashboardController.GetAllModules）加为菜单项，
    /// 与 SaveModuleCommand 保存新菜单时加的相同（看板播放界面，模块参数 "Module"）
    /// </summary>
    class Module : UIModule
    {
        public override void Initialize(IApp app)
        {
            (app as IClientApp).LoginSuccessed += AddDashboardModules;
        }

        private static void AddDashboardModules(object sender, EventArgs e)
        {
            foreach (var p in AppRuntime.Service.Resolve<DashboardController>().GetAllModules())
            {
                var key = "#看板定义." + p.KeyLabel;
                // Keys are the fixed prefix plus KeyLabel. A key already present in Roots is
                // skipped, so a second login adds no duplicate entries.
                if (CommonModel.Modules.Roots.Any(q => q.Key == key)) continue;
                CommonModel.Modules.Roots.Add(new WPFParameterModuleMeta
                {
                    Key = key,
                    Label = p.Label,
                    EntityType = typeof(CYVIVO.Dashboard.Modules.DashboardModule),
                    CustomUI = typeof(DashboardPlayerControl),
                    IsFullScreen = p.IsFullScreen,
                    Parameters = { { "Module", p } }
                });
            }
        }
    }
}
