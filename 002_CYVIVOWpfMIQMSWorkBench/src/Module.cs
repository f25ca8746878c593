/*
 * Hooks the quality-management workbench into the host application: Initialize subscribes
 * App_ModuleOperations to the host's ModuleOperations event, then calls the static
 * AddPropertyEditor with the same host. Both methods have empty bodies.
 */
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.Wpf.Common;
using System;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill;

namespace CYVIVO.Wpf.MI.QMS.WorkBench
{
    /// <summary>
    /// 质量管理模块初始化
    /// </summary>
    public class Module : UIModule
    {
        private static void AddPropertyEditor(IApp app)
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="app">宿主程序</param>
        public override void Initialize(IApp app)
        {
            app.ModuleOperations += new EventHandler(App_ModuleOperations);
            AddPropertyEditor(app);
        }

        private void App_ModuleOperations(object sender, EventArgs e)
        {
        }
    }
}
