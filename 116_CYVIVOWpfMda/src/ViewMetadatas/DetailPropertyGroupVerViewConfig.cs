/*
 * Sets up the detail and selection views of detail property groups with the same three fields:
 * collapsible flag, label and column count.
 */
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.Mda.ViewMetadatas
{
    public class DetailPropertyGroupVerViewConfig : WPFViewConfig<DetailPropertyGroupVer>
    {

        protected override void ConfigView()
        {
            // Registers the Label property as the view's delegate property.
            View.HasDelegate(DetailPropertyGroupVer.LabelProperty);
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Collapsable).Show();
                View.Property(p => p.Label).Show();
                View.Property(p => p.ColumnCount).Show();
            }
        }

        /// <summary>
        /// Mirrors ConfigView field for field, so a change to one list needs the same change here.
        /// </summary>
        protected override void ConfigSelectionView()
        {
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Collapsable).Show();
                View.Property(p => p.Label).Show();
                View.Property(p => p.ColumnCount).Show();
            }
        }


    }
}
