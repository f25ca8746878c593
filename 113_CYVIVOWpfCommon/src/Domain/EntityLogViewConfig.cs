/*
 * Configures the WPF list view for EntityLog records so that the property label, old value, new
 * value, creator name and creation date each appear in the list, the advanced filter, the editor
 * and the quick filter.
 */
using CYVIVO.Common.Domain;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Windows;

namespace CYVIVO.Wpf.Common
{
    [CompiledPropertyDeclarer]
    internal class EntityLogViewConfig : WPFViewConfig<EntityLog>
    {
        protected override void ConfigListView()
        {
            // The four ShowInWhere flags are combined with bitwise OR, so one Show call places the
            // property in all four places.
            View.Property(p => p.PropertyLabel).Show(ShowInWhere.ListView|ShowInWhere.AdvancedFilter|ShowInWhere.Editor|ShowInWhere.QuickFilter);
            View.Property(p => p.OldValue).Show(ShowInWhere.ListView|ShowInWhere.AdvancedFilter|ShowInWhere.Editor|ShowInWhere.QuickFilter);
            View.Property(p => p.NewValue).Show(ShowInWhere.ListView|ShowInWhere.AdvancedFilter|ShowInWhere.Editor|ShowInWhere.QuickFilter);
            View.Property(p => p.CreateByName).Show(ShowInWhere.ListView|ShowInWhere.AdvancedFilter|ShowInWhere.Editor|ShowInWhere.QuickFilter);
            View.Property(p => p.CreateDate).Show(ShowInWhere.ListView|ShowInWhere.AdvancedFilter|ShowInWhere.Editor|ShowInWhere.QuickFilter);
        }
    }
}
