/*
 * Registers the message entity as a module in the WPF client. The registration is deferred:
 * Initialize only subscribes a handler, and the module metadata is added when the app raises
 * ModuleOperations.
 */
using static CYVIVO.AppRuntime;
using CYVIVO.Common;
using CYVIVO.Common.Menus;
using CYVIVO.MetaModel;
using CYVIVO.Wpf.Common.Catalogs;

namespace CYVIVO.Wpf.Messages
{
    public class Module : CYVIVO.Modules.UIModule
    {
        public override void Initialize(IApp app)
        {
            // Outside the WPF UI nothing is subscribed, so no module metadata is added.
            if (Location.IsWPFUI)
            {
                app.ModuleOperations += (s, e) =>
                {
                    CommonModel.Modules.AddModules(new CYVIVO.MetaModel.ModuleMeta[] { new WPFModuleMeta()
                        {
                             Label="系统消息",
                            EntityType=typeof(CYVIVO.Common.Messages.Message)
                        } });
                };

            }
        }
    }
}
