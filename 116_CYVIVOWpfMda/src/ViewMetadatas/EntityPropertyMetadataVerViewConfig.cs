/*
 * Configures how entity property view metadata rows are displayed. ConfigView declares the extra
 * view group PropertyMetaQueryView on every call, and when that is the current group it applies a
 * reduced property set. The entity metadata query layout uses that group for its property grid.
 * ConfigListView declares the full set, with every field shown in the main title, main grid,
 * navigation title and detail title. Both sets leave Name editable only on unsaved rows and offer
 * editor names from PropertyEditorFactory.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.WPF;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Mda.ViewMetadatas
{
    using CYVIVO.Mda.Metadatas.Views;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Mda.Metadatas;

    /// <summary>
    /// Internal to its assembly, unlike the public EntityMetadataVerViewConfig.
    /// </summary>
    class EntityPropertyMetadataVerViewConfig : WPFViewConfig<EntityPropertyViewMetadataVer>
    {
        protected override void ConfigView()
        {
            View.DeclareExtendViewGroup("PropertyMetaQueryView");

            // This literal must match both the declared group above and the UseViewGroup name in
            // EntityMetadataVerViewConfig.QueryViewMeta, or the reduced set is never applied.
            if (ViewGroup == "PropertyMetaQueryView")
            {
                ConfigProeprtyMetaQueryView();
            }
        }
        protected override void ConfigListView()
        {
            // Name turns read-only once PersistenceStatus is anything but New. A freshly added
            // property row accepts a typed name, while a loaded one does not.
            using (View.OrderProperties(1))
            {
                //基本属性
                View.Property(p => p.Name).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle).Readonly(p => p.PersistenceStatus != PersistenceStatus.New);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.Label).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.IsVisible).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.OrderNo).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.IsReference).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                // The lambda builds a new PropertyEditorFactory each time it is invoked and offers
                // its EditorNames as the drop-down choices.
                View.Property(p => p.EditorName).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle).UseDropDownEditor(() => new PropertyEditorFactory().EditorNames);//主列表标题.导航列表标题.明细标题
                // Config is edited through the editor registered under the name
                // ConfigValueSelectorEditor.
                View.Property(p => p.Config).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle).UseEditor("ConfigValueSelectorEditor");//主列表标题.导航列表标题.明细标题
                View.Property(p => p.GridWidth).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                //布局属性
                View.Property(p => p.DetailColumnsSpan).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.DetailRowSpan).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.DetailHeight).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.HideLabelInDetail).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.XPath).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                //其它
                View.Property(p => p.PropertyType).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle).Readonly();//主列表标题.导航列表标题.明细标题

                // Choices come from the Groups of the row's parent EntityViewMetadataVer, so a
                // property can only pick a group of its own entity metadata. If e is not an
                // EntityPropertyViewMetadataVer or has no parent, the null-conditional chain
                // yields null rather than throwing.
                View.Property(p => p.Group)
                    .HasLabel("明细属性分组").
                    Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle)//主列表标题.导航列表标题.明细标题
                    .UseDataSource((e, p, r) => ((e as EntityPropertyViewMetadataVer)?.EntityViewMetadataVer)?.Groups)
                    .UsePagingLookUpEditor();
            }
        }

        /// <summary>
        /// Uses the same display flags as the list set but omits GridWidth, DetailColumnsSpan,
        /// DetailRowSpan, DetailHeight and Group.
        /// </summary>
        void ConfigProeprtyMetaQueryView()
        {
            using (View.OrderProperties(1))
            {
                //基本属性
                View.Property(p => p.Name).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle).Readonly(p => p.PersistenceStatus != PersistenceStatus.New);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.Label).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.IsVisible).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.OrderNo).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.IsReference).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.EditorName).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle).UseDropDownEditor(() => new PropertyEditorFactory().EditorNames);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.Config).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle).UseEditor("ConfigValueSelectorEditor");//主列表标题.导航列表标题.明细标题
                //布局属性
                View.Property(p => p.HideLabelInDetail).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                View.Property(p => p.XPath).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle);//主列表标题.导航列表标题.明细标题
                //其它
                View.Property(p => p.PropertyType).Show(ShowInWhere.MainTitle | ShowInWhere.MainGrid | ShowInWhere.NavigationTitle | ShowInWhere.DetailTitle).Readonly();//主列表标题.导航列表标题.明细标题
            }
        }
    }
}
