/*
 * Registers the schedule UI. Initialize hooks ModuleOperations to add a WPF module entry for
 * JobConfig. Once all modules are initialized, it maps the two editor names to CronEditor and
 * MethodParameterEditor, so JobConfigViewConfig's UseEditor strings resolve to them.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using CYVIVO.Wpf.Schedule.Editor;
using System;

namespace CYVIVO.Wpf.Schedule
{
    public class Module : UIModule
    {
        public override void Initialize(IApp app)
        {
            app.ModuleOperations += AddDevModules;
            AddNewPropertyEditors(app);
        }

        static void AddDevModules(object sender, EventArgs e)
        {
            CommonModel.Modules.AddModules(new ModuleMeta[] { new WPFModuleMeta()
            {
                Label = "调度任务设置",
                EntityType = typeof(JobConfig),
            } });
        }

        private static void AddNewPropertyEditors(IApp app)
        {
            // Registration waits for AllModulesIntialized, after every module's Initialize has
            // run.
            app.AllModulesIntialized += (o, e) =>
            {
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set(CronEditor.EditorName, typeof(CronEditor));
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set(MethodParameterEditor.EditorName, typeof(MethodParameterEditor));
            };
        }
    }
}
