/*
 * Module start-up for the common WPF layer. It registers the report engines and, once all modules
 * have initialized, maps editor names to editor types. In the WPF client it also hooks the login,
 * inventory-org change, view-meta creation and module-menu events, and loads the Stimulsoft
 * license. After a login or an org switch, widget modules are fetched from WidgetController and
 * rebuilt as menu roots before the home page is shown.
 */
using CYVIVO.AutoUI;
using CYVIVO.Common.Announcements;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Configs.Global;
using CYVIVO.Common.Configs.Module;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Portals;
using CYVIVO.Common.Prints;
using CYVIVO.Common.Sender;
using CYVIVO.Data;
using CYVIVO.Logging;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Runtime;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Configs;
using CYVIVO.Wpf.Common.NumberRules;
using CYVIVO.Wpf.Common.Portals.Editors;
using CYVIVO.Wpf.Common.Sender;
using CYVIVO.Wpf.Common.Prints;
using System;
using System.Linq;
using CYVIVO.Wpf.Editors;
using CYVIVO.Modules;
using CYVIVO.Wpf.Common.Catalogs;
using CYVIVO.Wpf.Common.Editors;

namespace CYVIVO.Wpf.Common
{
    partial class Module : UIModule
    {
        public override void Initialize(IApp app)
        {
            // This call only subscribes; the editor registrations run later, when
            // AllModulesIntialized fires.
            AddNewPropertyEditors(app);

            ReportFactory.Current.Register(new CyvivoReport());
            ReportFactory.Current.Register(new BarTenderReport());
            ReportFactory.Current.Register(new CyvivoDevReport());

            // The casts to IClientApp happen only in the WPF UI. If app did not implement that
            // interface, the cast would throw InvalidCastException.
            if (AppRuntime.Location.IsWPFUI)
            {
                ((IClientApp)app).LoginSuccessed += ClientApp_LoginSuccessed;
                ((IClientApp)app).ChangedInvOrg += ClientApp_ChangedInvOrg;
                
                EntityViewMetaFactory.MetaCreated += EntityViewMetaFactory_MetaCreated;
                ((IClientApp)app).ModuleOperations += ClientApp_ModuleOperations;
                // The license file is looked up in a stimulsoft folder under the application base
                // directory.
                var licenseKeyFile = AppDomain.CurrentDomain.BaseDirectory + @"\stimulsoft\License.key";

                // If the license file is absent, the inline string is loaded instead.
                if (System.IO.File.Exists((licenseKeyFile)))
                {
                    Stimulsoft.Base.StiLicense.LoadFromFile(licenseKeyFile);
                }
                else
                {
                    Stimulsoft.Base.StiLicense.LoadFromString(
                        "YOUR_STIMULSOFT_LICENSE_KEY");
                }
            }
        }

        private void ClientApp_ModuleOperations(object sender, EventArgs e)
        {
            // Adds the fixed admin menu entries each time the event fires. The Host cluster entry
            // has no EntityType.
            CommonModel.Modules.AddModules(
                new WPFModuleMeta { Label = "编码规则", EntityType = typeof(NumberRule) },
                new WPFModuleMeta { Label = "模板设置", EntityType = typeof(PrintTemplate) },
                new WPFModuleMeta { Label = "快码", EntityType = typeof(CatalogType) },
                new WPFModuleMeta { Label = "全局配置项", EntityType = typeof(GlobalConfig) },
                new WPFModuleMeta { Label = "模块配置项", EntityType = typeof(ModuleConfig) },
                new WPFModuleMeta { Label = "Host集群", },
                new WPFModuleMeta { Label = "推送模块管理", EntityType = typeof(PushPlug), TryAutoLoadData = true },
                new WPFModuleMeta { Label = "首页小部件管理", EntityType = typeof(Widget) },
                new WPFModuleMeta { Label = "公告", EntityType = typeof(Announcement) },
                new WPFModuleMeta { Label = "打印配置", EntityType = typeof(PrintConfig) },
                new WPFModuleMeta { Label = "推送方式", EntityType = typeof(Pusher) }
                );
        }

        /// <summary>
        /// The org-change and login events share one refresh path.
        /// </summary>
        private void ClientApp_ChangedInvOrg(object sender, EventArgs e) => ReloadToHomePage();

        private void ClientApp_LoginSuccessed(object sender, EventArgs e) => ReloadToHomePage();

        private void ReloadToHomePage()
        {
            LoadModules();
            WidgetContainer.ShowHomePage();
        }

        private void AddNewPropertyEditors(IApp app)
        {
            // These keys are the same strings that the Use*Editor extensions write into
            // EditorName, so metadata naming an editor resolves to these types.
            app.AllModulesIntialized += (o, e) =>
            {
                BlockUIFactory.PropertyEditorFactory.Set("CategoryConfigValueEditor", typeof(CategoryConfigValueEditor));
                BlockUIFactory.PropertyEditorFactory.Set("ConfigValueEditor", typeof(ConfigValueEditor));
                BlockUIFactory.PropertyEditorFactory.Set("BarcodeConfigEditor", typeof(BarcodeConfigEditor));
                BlockUIFactory.PropertyEditorFactory.Set("PushPlugConfigValueEditor", typeof(PushPlugConfigValueEditor));
                BlockUIFactory.PropertyEditorFactory.Set("CatalogEditor", typeof(CatalogEditor));
                BlockUIFactory.PropertyEditorFactory.Set("PrinterEditor", typeof(Editors.PrinterEditor));
                BlockUIFactory.PropertyEditorFactory.Set("ConfigCategoryEditor", typeof(ConfigCategoryEditor));
                BlockUIFactory.PropertyEditorFactory.Set("BarcodeEditor", typeof(BarcodeEditor));
                BlockUIFactory.PropertyEditorFactory.Set("ErrorEditor", typeof(ErrorEditor));
                BlockUIFactory.PropertyEditorFactory.Set("TipsEditor", typeof(TipsEditor));
                BlockUIFactory.PropertyEditorFactory.Set("EnumButtonEditor", typeof(EnumButtonEditor));
                BlockUIFactory.PropertyEditorFactory.Set("FileSelectEditor", typeof(FileSelectEditor));
                BlockUIFactory.PropertyEditorFactory.Set("NumberSegmentEditor", typeof(NumberSegmentEditor));
                BlockUIFactory.PropertyEditorFactory.Set("MulEnumEditor", typeof(MulEnumEditor));
                // These two types are resolved by assembly-qualified name from CYVIVO.Client.
                // Type.GetType returns null when the type cannot be found.
                BlockUIFactory.PropertyEditorFactory.Set("ReceiverSetSelectorEditor", Type.GetType("CYVIVO.Wpf.Alert.ReceiverSetSelectorEditor, CYVIVO.Client"));
                BlockUIFactory.PropertyEditorFactory.Set("MessageTemplateSelectorEditor", Type.GetType("CYVIVO.Wpf.Alert.MessageTemplateSelectorEditor, CYVIVO.Client"));
            };
        }

        private void LoadModules()
        {
            // Any root whose key contains WidgetKeyLabel is removed first, so repeated logins or
            // org switches do not stack duplicate widget menus.
            try
            {
                // 先移除 
                CommonModel.Modules.Roots.Where(p => p.Key.Contains("WidgetKeyLabel")).ToList().ForEach(p =>
                {
                    // Removal iterates over the ToList copy, so Roots is not changed while it is
                    // being enumerated.
                    CommonModel.Modules.Roots.Remove(p);
                });

                WidgetController dataService = AppRuntime.Service.Resolve<WidgetController>();
                foreach (var module in dataService.GetAllModules())
                {
                    // Each widget module becomes a root keyed WidgetKeyLabel plus its name. For
                    // example, a module named Sales gives WidgetKeyLabelSales, which the removal
                    // filter above matches.
                    CommonModel.Modules.Roots.Add(new WPFParameterModuleMeta()
                    {
                        Key = $"WidgetKeyLabel{module.Name}",
                        Label = module.Name,
                        EntityType = typeof(Widget)
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures while removing, resolving or fetching are logged and swallowed.
                // ReloadToHomePage still shows the home page with whatever roots remain.
                LogManager.Logger.Error("首页小部件菜单加载失败", ex);
            }
        }
    }
}
