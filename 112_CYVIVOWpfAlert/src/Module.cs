/*
 * Hooks the alert UI into the app. On module operations it adds an alerter configuration module to
 * the common model. Once all modules are initialized, it maps three custom editor names to their
 * editor types.
 */
using System;
using CYVIVO.Alert;
using CYVIVO.Common.Alert;
using CYVIVO.MetaModel;
using CYVIVO.Modules;

namespace CYVIVO.Wpf.Alert
{
	class Module : UIModule
	{
		public override void Initialize(IApp app)
		{
            app.ModuleOperations += AddDevModules;
            AddNewPropertyEditors(app);
        }
        /// <summary>
        /// 添加自定义编辑器
        /// </summary>
        /// <param name="app"></param>
        private static void AddNewPropertyEditors(IApp app)
        {
            // The editors are registered in the handler for AllModulesIntialized, not during
            // Initialize itself.
            app.AllModulesIntialized += (o, e) =>
            {
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set(AlerterConfigValueSelectorEditor.EditorName, typeof(AlerterConfigValueSelectorEditor));
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set(ReceiverSetSelectorEditor.EditorName, typeof(ReceiverSetSelectorEditor));
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set(MessageTemplateSelectorEditor.EditorName, typeof(MessageTemplateSelectorEditor));
            };
        }
        private static void AddDevModules(object sender, EventArgs e)
        {
            var modules = CommonModel.Modules;
            modules.AddModules(new WPFModuleMeta
            {
                Label = "预警配置",
                EntityType = typeof(Alerter)
            });
        }
    }
}
