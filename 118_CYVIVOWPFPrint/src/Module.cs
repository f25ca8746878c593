/*
 * Registers two WPF modules, one for print tasks and one for print-task history, and only when the
 * app runs under the WPF UI; the registration waits for the app's ModuleOperations event instead
 * of running inside Initialize.
 */
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using CYVIVO.Print;
using CYVIVO.Wpf.Print.Tests;
using System;

namespace CYVIVO.Wpf.Print
{
    class Module : UIModule
    {
        public override void Initialize(IApp app)
        {
            if (AppRuntime.Location.IsWPFUI)
            {
                app.ModuleOperations += ClientApp_ModuleOperations;
            }
        }

        private void ClientApp_ModuleOperations(object sender, EventArgs e)
        {
            // The history module sets TryAutoLoadData to false, so its list does not load data by
            // itself when opened.
            CommonModel.Modules.AddModules(new ModuleMeta[] {
                new WPFModuleMeta
                {
                    Label="打印任务",
                    EntityType=typeof(PrintTask)
                },
                 new WPFModuleMeta
                {
                    Label="打印任务记录",
                    EntityType=typeof(PrintTaskHistory),
                     TryAutoLoadData = false
                }
            });
        }
    }
}
