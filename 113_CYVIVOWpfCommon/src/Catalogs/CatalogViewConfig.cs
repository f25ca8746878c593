/*
 * Configures Catalog views: the list is edited inline, and the selection view shows Code, Name and
 * Description.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.Wpf;

namespace CYVIVO.Wpf.Common.Catalogs
{
  internal class CatalogViewConfig : WPFViewConfig<Catalog>
  {
    protected override void ConfigListView()
    {
      View.InlineEdit();
      // Whether Code is read-only follows DataEntityStatus.IsEditStatusProperty instead of a fixed
      // value.
      View.Property(p => p.Code).Readonly(DataEntityStatus.IsEditStatusProperty);
      View.Property(p => p.Name);
      View.Property(p => p.Description);
    }

    protected override void ConfigSelectionView()
    {
      View.Property(p => p.Code);
      View.Property(p => p.Name);
      View.Property(p => p.Description);
    }
  }


}
