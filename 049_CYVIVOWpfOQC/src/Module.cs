/*
 * Hooks this module into app startup. Initialize subscribes to ModuleOperations, whose handler
 * adds CommonModel's modules, and registers a handler that maps four editor names to editor types
 * once all modules have been initialized.
 */
using System;
using System.Xml.Serialization;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO;

namespace CYVIVO.Wpf.OQC
{
    public class Module : CYVIVO.Modules.UIModule
    {
        private static void AddNewPropertyEditor(IApp app)
        {
            //Block蓝图新增扩展PropertyEditor
            
            app.AllModulesIntialized += (o, e) =>
            {
                // Each Set call binds a name to an editor type in the block UI property editor
                // factory, so that editor can be found under that name.
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set("TipsEditor", typeof(CYVIVO.Wpf.Common.Editors.TipsEditor));
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set("ErrorEditor", typeof(CYVIVO.Wpf.Common.Editors.ErrorEditor));
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set("BarcodeEditor", typeof(CYVIVO.Wpf.Common.Editors.BarcodeEditor));
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set("EnumButtonEditor", typeof(CYVIVO.Wpf.Common.Editors.EnumButtonEditor));
            };
        }

        public override void Initialize(IApp app)
        {
            app.ModuleOperations += App_ModuleOperations;
            AddNewPropertyEditor(app);
		}

		private void App_ModuleOperations(object sender, EventArgs e)
        {
            CommonModel.Modules.AddModules();
        }
	}
}
