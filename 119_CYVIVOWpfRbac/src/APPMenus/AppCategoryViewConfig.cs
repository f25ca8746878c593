/*
 * Defines how app categories appear. Name is registered as the delegate property, and the list,
 * query and selection views each declare their own set of visible properties.
 */
using CYVIVO.Rbac.APPMenus;

namespace CYVIVO.Wpf.Rbac.APPMenus
{
    class AppCategoryViewConfig : WPFViewConfig<AppCategory>
    {
        protected override void ConfigView()
        {
            this.View.HasDelegate<AppCategory>(AppCategory.NameProperty);

            this.View.UseDefaultBehaviors<AppCategory>();
        }
        protected override void ConfigListView()
        {
            this.View.UseDefaultCommands<AppCategory>();

            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.SortNo);

            // The audit fields are shown explicitly with Show(), whereas Code, Name and SortNo are
            // only declared.
            this.View.Property(p => p.CreateByName).Show();
            this.View.Property(p => p.CreateDate).Show();
            this.View.Property(p => p.UpdateByName).Show();
            this.View.Property(p => p.UpdateDate).Show();
        }

        /// <summary>
        /// The query and selection views expose only Code and Name, so categories are searched and
        /// picked by these two fields.
        /// </summary>
        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
        }

        protected override void ConfigSelectionView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Name);
        }
    }
}
