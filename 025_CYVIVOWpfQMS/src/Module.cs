/*
 * Subscribes once during initialization, so each time the app raises ModuleOperations,
 * CommonModel.Modules.AddModules is called to register its modules.
 */
using System;
using CYVIVO;
using CYVIVO.Modules;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.QMS
{
    /// <summary>
    /// 模块。
    /// </summary>
    class Module : UIModule
    {
        /// <summary>
        /// 初始化模块。
        /// </summary>
        /// <param name="app">应用程序。</param>
        public override void Initialize(IApp app)
        {
            app.ModuleOperations += new EventHandler(App_ModuleOperations);
        }

        void App_ModuleOperations(object sender, EventArgs e)
        {
            CommonModel.Modules.AddModules();
        }
    }
}
