/*
 * Hooks this module into application start-up: Initialize subscribes to ModuleOperations, whose
 * handler passes an empty ModuleMeta array to CommonModel.Modules.AddModules, and then calls
 * AddNewPropertyEditor with the app.
 */
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using System;

namespace CYVIVO.Wpf.PQC
{
    public class Module : UIModule
    {
        private static void AddNewPropertyEditor(IApp app)
        {
            app.AllModulesIntialized += (o, e) =>
            {
            };
        }

        public override void Initialize(IApp app)
        {
            app.ModuleOperations += App_ModuleOperations;

            AddNewPropertyEditor(app);
        }

        private void App_ModuleOperations(object sender, EventArgs e)
        {
            CommonModel.Modules.AddModules(
                Array.Empty<ModuleMeta>());
        }
    }
}
