/*
 * On Initialize, subscribes App_ModuleOperations to the app's ModuleOperations event and calls
 * AddPropertyEditor; both method bodies are empty, so the subscription is the only lasting effect.
 */
using System;

namespace CYVIVO.Wpf.QMS.WorkBench
{
    public class Module : CYVIVO.Modules.UIModule
    {
        static void AddPropertyEditor(IApp app)
        {
        }

        public override void Initialize(IApp app)
        {
            app.ModuleOperations += App_ModuleOperations;
            AddPropertyEditor(app);
        }
        private void App_ModuleOperations(object sender, EventArgs e)
        {
        }
    }
}
