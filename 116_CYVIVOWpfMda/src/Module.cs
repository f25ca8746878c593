/*
 * Registers this WPF metadata module and hooks it into the app's lifecycle events. Initialize only
 * subscribes handlers. One adds two fixed menu modules. One runs after metadata compiles: it may
 * show the database migration dialog, then on a background task it merges stored module records
 * into the registered modules or adds them. Another registers a custom property editor once all
 * modules are initialized. The view-meta factory is also hooked so stored view settings override
 * coded ones, and in debugging mode customize-UI commands are added to new views.
 */
using System;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.PropertyGrid;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.Modules;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Mda.DbManagement;
using CYVIVO.Wpf.Mda.ViewMetadatas;
using CYVIVO.Wpf.Mda.ViewMetadatas.Commands;
using CYVIVO.Wpf.Mda.ViewMetadatas.Editors;
using CYVIVO.Mda.Metadatas.Controllers;
using System.Threading.Tasks;

namespace CYVIVO.Wpf.Mda
{
    /// <summary>
    /// 模块定义
    /// </summary>
    [Module]
    class Module : UIModule
    {
        /// <summary>
        /// 启动级别
        /// </summary>
        protected override int SetupLevel
        {
            get { return -1; }
        }

        /// <summary>
        /// 初始化模块
        /// </summary>
        public override void Initialize(IApp app)
        {
            #region 积木化配置

            // The two built-in modules are added when the app raises ModuleOperations, not during
            // Initialize itself.
            app.ModuleOperations += (s, e) =>
            {
                CommonModel.Modules.AddModules(
                     new WPFModuleMeta { Label = "实体元数据字典", EntityType = typeof(EntityMetadata) },
                     new WPFModuleMeta { Label = "控制器元数据", EntityType = typeof(ControllerMetadata) }
                    );
            };

            #endregion

            // Database generation and merging of stored module records wait until the app raises
            // MetaCompiled.
            app.MetaCompiled += App_MetaCompiled;

            AddNewPropertyEditor(app);

            // Subscribes now, so every later view-meta config read can be patched from stored
            // settings.
            AssignValueMethod();

            // Customize-UI commands are attached only when AppRuntime reports debugging enabled;
            // otherwise views keep their configured commands.
            if (AppRuntime.IsDebuggingEnabled)
                AttachCommandMethod();
        }

        /// <summary>
        /// 赋值元数据配置方法
        /// </summary>
        private static void AssignValueMethod()
        {
            //使用数据库已有配置覆盖原有配置
            EntityViewMetaFactory.ConfigRead += (EntityViewMeta viewMeta, Type entityType, string viewGroup) =>
            {
                // Only WPF view metas are patched; any other kind is returned unchanged.
                WPFEntityViewMeta wPFEntityViewMeta = viewMeta as WPFEntityViewMeta;
                if (wPFEntityViewMeta == null)
                {
                    return;
                }
                // Views of the five view-metadata version types are skipped, so their own layouts
                // always stay as coded.
                if (entityType.Equals(typeof(EntityViewMetadataVer)) || entityType.Equals(typeof(EntityPropertyViewMetadataVer)) || entityType.Equals(typeof(EntityChildrenPropertyViewMetadataVer)) || entityType.Equals(typeof(DetailPropertyGroupVer)) || entityType.Equals(typeof(CommandMetadataVer)))
                {
                    return;
                }
                EntityViewMetadata EntityViewMetadata;

                // The cache key joins the entity's qualified name and the view group with a colon;
                // for example, type name X with group ListView gives "X:ListView".
                bool isExisted = AppRuntime.Service.Resolve<ViewMetadatasController>().GetViewMetadata().ContainsKey($"{entityType.GetQualifiedName()}:{viewGroup}");
                if (isExisted)
                {
                    // A cached entry is used when present; otherwise the controller loads from the
                    // database, which can yield null.
                    EntityViewMetadata = AppRuntime.Service.Resolve<ViewMetadatasController>().GetCacheViewdata($"{entityType.GetQualifiedName()}:{viewGroup}");
                }
                else
                {
                    EntityViewMetadata = AppRuntime.Service.Resolve<ViewMetadatasController>().LoadMetadataFromDatabase(entityType.GetQualifiedName(), viewGroup);
                }
                // With nothing stored for this type and view group, the coded view meta stays
                // untouched.
                if(EntityViewMetadata == null)
                {
                    return;
                }
                // Stored settings are applied to the WPF meta in this order: entity-level view,
                // properties, child properties, then commands.
                ViewMetadatasComparision.CompareEntityViewMeta(EntityViewMetadata, wPFEntityViewMeta);

                ViewMetadatasComparision.ComparePopertyViewMeta(EntityViewMetadata, wPFEntityViewMeta);

                ViewMetadatasComparision.CompareChildrenPropertyViewMeta(EntityViewMetadata, wPFEntityViewMeta);

                ViewMetadatasComparision.CompareCommandMeta(EntityViewMetadata, wPFEntityViewMeta);
            };
        }
        private static void AttachCommandMethod()
        {
            // Runs for each view meta the factory creates.
            EntityViewMetaFactory.MetaCreated += (s, e) =>
            {
                Type type = e.Meta.EntityType;
                // Query views get only the query-customize command and return early, so they never
                // also receive the general customize command below.
                if (e.Meta.ViewGroup == "QueryView")
                {
                    // The shared command-name slot is reassigned before UseCommands reads it, on
                    // every matching creation.
                    WPFCommandNames.CustomizeQueryUI = typeof(QueryViewCustomizeUICommand);
                    e.Meta.AsWPFView().UseCommands(WPFCommandNames.CustomizeQueryUI);
                    return;
                } 
                // Views of the five version types get no CustomizeUI command, matching the
                // exclusion in AssignValueMethod.
                if (!(type.Equals(typeof(EntityViewMetadataVer)) || type.Equals(typeof(EntityPropertyViewMetadataVer)) || type.Equals(typeof(EntityChildrenPropertyViewMetadataVer)) || type.Equals(typeof(DetailPropertyGroupVer)) || type.Equals(typeof(CommandMetadataVer))))
                {
                    WPFCommandNames.CustomizeUI = typeof(CustomizeUICommand);
                    e.Meta.AsWPFView().UseCommands(WPFCommandNames.CustomizeUI);
                }
            };
        }
        /// <summary>
        /// 增加自定义配置编辑器
        /// </summary>
        /// <param name="app"></param>
        private static void AddNewPropertyEditor(IApp app)
        {
            app.AllModulesIntialized += (o, e) =>
            {
                // Maps the editor name to its type in the property editor factory, once every
                // module has initialized.
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set("ConfigValueSelectorEditor", typeof(ConfigValueSelectorEditor));
            };
        }

        /// <summary>
        /// 实体元数据编译后执行的代码
        /// </summary>
        private void App_MetaCompiled(object sender, EventArgs e)
        {
            // Runs before the background task is started.
            GenerateDatabase();
            // The merge runs on a thread-pool task, so this handler returns without waiting, and
            // CommonModel.Modules is changed from that task.
            Task.Run(() =>
            {
                MetadatasComparision metadatasComparision = new MetadatasComparision();
                foreach (var module in RF.GetAll<ModuleMetadata>())
                {
                    // Finds the already registered root module with the same key, or null when
                    // there is none.
                    WPFModuleMeta wpfModuleMeta = CommonModel.Modules.Roots.FirstOrDefault(f => f.Key == module.Key) as WPFModuleMeta;

                    // An override record with a matching root updates that module, and an override
                    // record with no match is ignored. A non-override record always becomes a new
                    // module.
                    if (module.IsOverride && wpfModuleMeta != null)
                    {

                        metadatasComparision.CompareModuleMeta(module, wpfModuleMeta);
                    }
                    else if (!module.IsOverride)
                    {
                        // Type.GetType yields null for a type name it cannot resolve, so
                        // EntityType, BlocksTemplate or CustomUI may end up null.
                        CommonModel.Modules.AddModules(
                            new WPFModuleMeta
                            {
                                Label = module.Name,
                                EntityType = Type.GetType(module.EntityType),
                                AggtBlocksName = module.AggtBlocksName,
                                BlocksTemplate = Type.GetType(module.Template),
                                CustomUI = Type.GetType(module.CustomUi),
                                IsFullScreen = module.IsFullScreen,
                                Key = module.Key,
                                ViewGroup = module.ViewGroup,
                                TryAutoLoadData = module.TryAutoLoadData,
                                IsOnlyAdmin = module.IsOnlyAdmin
                               
                            });
                    }
                }
            }
            );
        }

        /// <summary>
        /// 如果配置项dev.generateDbOnStartup为true，则弹出更新数据库窗口。
        /// </summary>
        private void GenerateDatabase()
        {
            // Defaults to false when the config key is absent, so no dialog appears.
            if (AppRuntime.Config.Get<bool>("dev.generateDbOnStartup", false))
            {
                // The window calls go through the main thread, as WPF windows require.
                ClientRuntime.MainThread.InvokeIfRequired(() =>
                {
                    // The main window is hidden while the migration dialog is shown, and shown
                    // again once ShowWindow returns.
                    Application.Current.MainWindow.Hide();
                    DbMigrationDialog.ShowWindow(true);
                    Application.Current.MainWindow.Show();
                });
            }
        }
    }
}
