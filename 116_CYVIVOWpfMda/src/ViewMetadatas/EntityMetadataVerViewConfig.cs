/*
 * Configures how entity view metadata versions are displayed: a read-only list, an editable
 * details form, and a query layout used when the view group equals DetailsViewForQueryViewMeta.
 * ConfigView runs for every group and applies the detail setup before branching to QueryViewMeta.
 * The details form shows the three layout fields through IsVisibleProperty. Its getter clears
 * those fields when EditMode is NoneEdit, so evaluating visibility can change the entity.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.WPF;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Mda.ViewMetadatas
{
    using CYVIVO.Mda.Metadatas.Views;
    using CYVIVO.Mda.Metadatas;

    [CompiledPropertyDeclarer]
    public class EntityMetadataVerViewConfig : WPFViewConfig<EntityViewMetadataVer>
    {
        #region extend

        /// <summary>
        /// 是否可见
        /// </summary>
        public static readonly Property<bool> IsVisibleProperty = P<EntityViewMetadataVer>.RegisterExtensionReadOnly<bool>(
            "IsVisible",
            declaringType: typeof(EntityMetadataVerViewConfig),
            getFuntion: GetIsVisible,
            belongPropertys: new IManagedProperty[] { EntityViewMetaBase.EditModeProperty });
        /// <summary>
        /// Getter for IsVisibleProperty, registered with EditModeProperty in belongPropertys. It
        /// returns true only for YesEdit. Any other mode returns false, but only NoneEdit resets
        /// the layout values: a NoneEdit record with DetailColumnsCount 3 comes back with 0 and
        /// both widths at their defaults.
        /// </summary>
        public static bool GetIsVisible(EntityViewMetadataVer me)
        {
            if (me.EditMode == EditMode.NoneEdit)
            {
                me.DetailColumnsCount = 0;
                me.DetailColumnMaxWidth = default;
                me.DetailColumnMinWidth = default;
            }
            return me.EditMode == EditMode.YesEdit;
        }

        #endregion

        /// <summary>
        /// nameof yields the string "QueryViewMeta", so only a view group with exactly that name
        /// selects the query layout, and renaming the method renames the group.
        /// </summary>
        public const string DetailsViewForQueryViewMeta = nameof(QueryViewMeta);

        protected override void ConfigView()
        {
            // This runs before the group check, so every view group, including the query group,
            // gets this detail setup.
            View.UseDetail(3, null, null, 800, null, true);
            if (ViewGroup == EntityMetadataVerViewConfig.DetailsViewForQueryViewMeta)
            {
                QueryViewMeta();
            }
        }
        protected override void ConfigListView()
        {
            using (View.OrderProperties(1))
            {
                //基本元数据
                View.Property(p => p.EntityType).Readonly();
                View.Property(p => p.Name).Readonly();
                View.Property(p => p.Label).Readonly();
                View.Property(p => p.ViewGroup).Readonly();
                View.Property(p => p.VersionNo).Readonly();
            }
        }
        protected override void ConfigDetailsView()
        {
            // Unlike the list, Label is writable here, as are EditMode, Remark,
            // IsLayoutChildrenHorizonal and NotAllowEdit.
            using (View.OrderProperties(1))
            {
                View.HasDetailColumnsCount(4);

                //基本元数据
                View.Property(p => p.EntityType).Readonly();
                View.Property(p => p.Name).Readonly();
                View.Property(p => p.Label);
                View.Property(p => p.ViewGroup).Readonly();

                //授权信息
                View.Property(p => p.AuthModuleType).Readonly();

                //明细布局设置
                View.Property(p => p.DetailColumnsCount).Visibility(IsVisibleProperty);
                // These widths, like DetailColumnsCount above, show only while IsVisibleProperty
                // is true, that is, while EditMode is YesEdit.
                View.Property(p => p.DetailColumnMaxWidth).Visibility(IsVisibleProperty);
                View.Property(p => p.DetailColumnMinWidth).Visibility(IsVisibleProperty);

                //状态
                View.Property(p => p.Extension).Show(ShowInWhere.Nowhere);
                // Like Extension, IsDraft stays declared but is hidden everywhere.
                View.Property(p => p.IsDraft).Show(ShowInWhere.Nowhere);
                View.Property(p => p.VersionNo).Readonly();

                View.Property(p => p.EditMode);
                View.Property(p => p.Remark);
                View.Property(p => p.IsLayoutChildrenHorizonal);
                View.Property(p => p.NotAllowEdit);

                //属性列表
                View.ChildrenProperty(p => p.Propertys).HasLabel("实体属性视图元数据");
                View.ChildrenProperty(p => p.ChildPropertys).HasLabel("实体子属性视图元数据");
                View.ChildrenProperty(p => p.Groups).HasLabel("明细属性分组");
                View.ChildrenProperty(p => p.Commands).HasLabel("命令元数据");
            }
        }
        /// <summary>
        /// Puts the fields in the main title and leaves only Label, Remark and NotAllowEdit
        /// writable. The property children are shown with the PropertyMetaQueryView group from
        /// EntityPropertyMetadataVerViewConfig.
        /// </summary>
        void QueryViewMeta()
        {
            View.HasDetailColumnsCount(4);

            using (View.OrderProperties(1))
            {
                View.Property(p => p.EntityType).Show(ShowInWhere.MainTitle).Readonly();
                View.Property(p => p.Name).Show(ShowInWhere.MainTitle).Readonly();
                View.Property(p => p.Label).Show(ShowInWhere.MainTitle);
                View.Property(p => p.ViewGroup).Show(ShowInWhere.MainTitle).Readonly();
                View.Property(p => p.AuthModuleType).Show(ShowInWhere.MainTitle).Readonly();
                View.Property(p => p.VersionNo).Show(ShowInWhere.MainTitle).Readonly();
                View.Property(p => p.Remark).Show(ShowInWhere.MainTitle);
                View.Property(p => p.NotAllowEdit).Show(ShowInWhere.MainTitle);

                View.ChildrenProperty(p => p.Propertys).Show(ChildShowInWhere.Grid).HasLabel("实体属性视图元数据").UseViewGroup("PropertyMetaQueryView");
                View.ChildrenProperty(p => p.Commands).Show(ChildShowInWhere.Grid).HasLabel("命令元数据");
            }
        }
    }
}
