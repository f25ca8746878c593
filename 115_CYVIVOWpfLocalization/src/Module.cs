/*
 * Wires localization into the WPF client at start-up. On the client, Initialize installs
 * WpfResourceLocalization as ResourceService.Current. Once all modules are initialized, a
 * background task adds the cultures returned by CultureController to
 * AppRuntime.ResourceService.Cultures and calls Load on the current service. In every case it also
 * registers a module entry for Resource when module operations run.
 */
using CYVIVO.Localization;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System;
using System.Reflection;
using System.Threading.Tasks;
using CYVIVO.Modules;
using CYVIVO.Wpf.Localization;

namespace CYVIVO.Wpf.Localization
{
    /// <summary>
    /// 本地化Wpf模块
    /// </summary>
    public class Module : UIModule
    {
        /// <summary>
        /// 初始化Wpf模块
        /// </summary>
        /// <param name="app">应用程序</param>
        public override void Initialize(IApp app)
        {
            // The resource service and culture loading apply only on the client. The module entry
            // below is registered in every case.
            if (AppRuntime.IsOnClient())
            {
                // Its constructor immediately registers the current culture from the local XML
                // file, or an empty dictionary if there is none.
                ResourceService.Current = new WpfResourceLocalization();
                // Culture loading is deferred until every module has finished initializing.
                app.AllModulesIntialized += App_AllModulesIntialized;
            }
            // Subscribed in every case, so the Resource module entry exists on the client and
            // elsewhere.
            app.ModuleOperations += App_ModuleOperations;
        }
        /// <summary>
        /// 全部初始化完成活动
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        private void App_AllModulesIntialized(object sender, EventArgs e)
        {
            // Runs on the thread pool, so the handler returns at once and start-up does not wait
            // for the controller calls or the file work inside Load.
            Task.Run(() =>
            {
                try
                {
                    var cultureController=AppRuntime.Service.Resolve<CultureController>();
                    var cultures = cultureController.GetCultures();
                    // Cultures are appended without clearing first, so entries already present
                    // stay.
                    foreach (var culture in cultures)
                    {
                        AppRuntime.ResourceService.Cultures.Add(culture);
                    }
                    // Load re-registers the current culture through LoadResources, which may fetch
                    // from the server and rewrite the local file.
                    ResourceService.Current.Load();
                }
                catch (Exception ex)
                {
                    // Any failure is logged to "error_logger" and swallowed, leaving what the
                    // constructor registered in place. The null-conditional skips logging if no
                    // such logger is returned.
                    CYVIVO.Logging.LogManager.GetLogger("error_logger")?.Error(ex);
                }
            });
        }
        /// <summary>
        /// 模块开始进行操作时发生的活动
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">给出的参数</param>
        private void App_ModuleOperations(object sender, EventArgs e)
        {
            // Adds a module entry that points at Resource, the same entity the menu entry in
            // LocalizationWpfMenuInit opens.
            CommonModel.Modules.AddModules(new ModuleMeta[] {
                   new WPFModuleMeta
                   {
                       Label = "本地化",
                       EntityType = typeof(Resource)
                   }
            });
        }
    }
}
