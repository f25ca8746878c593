/*
 * Sets up the detail view of child-property view metadata. Its fields are listed in an ordering
 * scope starting at 1, and Extension is hidden.
 */
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
namespace CYVIVO.Wpf.Mda.ViewMetadatas
{
    public class EntityChildrenPropertyMetadataVerViewConfig : WPFViewConfig<EntityChildrenPropertyViewMetadataVer>
    {
        protected override void ConfigView()
        {
            using (View.OrderProperties(1))
            {
                // The name can be edited only while the record is transient; once it is persisted,
                // the name is read-only.
                View.Property(p => p.Name).Show().Readonly(p => p.PersistenceStatus != PersistenceStatus.Transient);
                View.Property(p => p.Label).Show();
                View.Property(p => p.IsVisible).Show();
                View.Property(p => p.OrderNo).Show();
                View.Property(p => p.IsReadonly).Show();
                // The view group is picked from ViewConfig.DefaultViewGroups in a drop-down.
                View.Property(p => p.ViewGroup).UseDropDownEditor(() => ViewConfig.DefaultViewGroups).Show();
                View.Property(p => p.AttachType).Show();
                View.Property(p => p.Extension).Hide();
            }
        }
    }
}
