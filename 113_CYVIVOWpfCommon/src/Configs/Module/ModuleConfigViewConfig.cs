/*
 * View configuration for ModuleConfig. It defines list, detail and selection layouts, plus an
 * extended view group for editing a single setting's value. The list and detail views group rows
 * by DomainName and show the descriptive properties read-only. They differ in the command attached
 * and in whether the DetailList children are visible. ConfigView declares the extended group and,
 * when that group is the one being configured, applies the entity-type layout.
 */
namespace CYVIVO.Wpf.Common.Configs.Module
{
    using CYVIVO;
    using CYVIVO.Common.Configs;
    using CYVIVO.Common.Configs.Global;
    using CYVIVO.Common.Configs.Module;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel.View;
    using CYVIVO.Wpf.Command;
    using System.Linq;
    using System.Linq.Expressions;

    internal class ModuleConfigViewConfig : WPFViewConfig<ModuleConfig>
    {
        /// <summary>
        /// Name of the extended view group. ConfigView compares ViewGroup against the same literal
        /// text.
        /// </summary>
        public const string EntityTypeConfigView = "EntityTypeConfigView";
        protected override void ConfigView()
        {
            base.ConfigView();
            base.View.HasDelegate(ConfigViewModel.NameProperty);
            base.View.DeclareExtendViewGroup(new[] { "EntityTypeConfigView" });
            // When the extended group is requested, the domain name label is set and the
            // entity-type layout is applied after the base configuration.
            if (this.ViewGroup == "EntityTypeConfigView")
            {
                base.View.DomainName("配置项");
                this.ConfigEntityTypeConfigView();
            }
        }

        protected override void ConfigListView()
        {
            base.View.GroupBy(ModuleConfig.DomainNameProperty);
            // The list view carries the edit command. The details view gets the category save
            // command, and the entity-type view the single-value save command.
            base.View.UseCommands(typeof(ModuleConfigEditCommand));
            base.View.Property(p => p.Name).Readonly();
            base.View.Property(p => p.Description).Readonly();
            base.View.Property(p => p.DefaultValue).Readonly();
            base.View.Property(p => p.DomainName).Readonly();
            base.View.Property(p => p.TypeName).Readonly();
            base.View.Property(p => p.EntityType).Readonly();
            base.View.Property(p => p.DisplayValue).Readonly().
                UseListSetting(delegate (WPFPropertySetting p)
                {
                    // 0x12c is 300, the list grid width for the DisplayValue column.
                    p.ListGridWidth = 0x12cL;
                });
            // Child rows are hidden in the list, unlike the details view below.
            base.View.ChildrenProperty(p => p.DetailList).IsVisible = false;
        }

        protected override void ConfigDetailsView()
        {
            base.View.GroupBy(ModuleConfig.DomainNameProperty);
            base.View.UseCommands(typeof(ModuleCategoryConfigEditSaveCommand));
            using (base.View.DeclareGroup("配置项信息", 2, false))
            {
                base.View.Property(p => p.Name).Readonly();
                base.View.Property(p => p.Description).Readonly();
                base.View.Property(p => p.DefaultValue).Readonly();
                base.View.Property(p => p.DomainName).Readonly();
                base.View.Property(p => p.TypeName).Readonly();
                base.View.Property(p => p.EntityType).Readonly();
            }
            // The details view keeps the DetailList children visible, alongside the category save
            // command.
            base.View.ChildrenProperty(p => p.DetailList);
        }

        protected override void ConfigSelectionView()
        {
            // The selection view shows the same six descriptive properties read-only, without
            // grouping or commands.
            base.View.Property(p => p.Name).Readonly();
            base.View.Property(p => p.Description).Readonly();
            base.View.Property(p => p.DefaultValue).Readonly();
            base.View.Property(p => p.DomainName).Readonly();
            base.View.Property(p => p.TypeName).Readonly();
            base.View.Property(p => p.EntityType).Readonly();
        }

        private void ConfigEntityTypeConfigView()
        {
            base.View.GroupBy(ModuleConfig.DomainNameProperty);
            base.View.UseCommands(typeof(ModuleConfigEditSaveCommand));
            using (base.View.OrderProperties(1))
            {
                using (base.View.DeclareGroup("配置项信息", 2, false))
                {
                    base.View.Property(p => p.Name).ShowInDetail().Readonly();
                    base.View.Property(p => p.Description).ShowInDetail().Readonly();
                    base.View.Property(p => p.DefaultValue).ShowInDetail().Readonly();
                    base.View.Property(p => p.DomainName).ShowInDetail().Readonly();
                    base.View.Property(p => p.TypeName).ShowInDetail().Readonly();
                    base.View.Property(p => p.EntityType).ShowInDetail().Readonly();
                    // DisplayValue is the one property in this layout left editable, using the
                    // ConfigValueEditor editor.
                    base.View.Property(p => p.DisplayValue).UseEditor("ConfigValueEditor").ShowInDetail(null, 2, null).Readonly(false);
                }
                // Child detail rows stay hidden here, so the value editor above is the only
                // editable field.
                base.View.ChildrenProperty(p => p.DetailList).IsVisible = false;
            }
        }
    }
}
