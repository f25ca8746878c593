/*
 * Configures CatalogType views. The list view shows Code and Name read-only, with Description
 * lacking that flag. The query and selection views show the same three properties.
 */
using CYVIVO.Wpf;
using CYVIVO;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.Wpf.Common.Catalogs
{
  internal class CatalogTypeViewConfig : WPFViewConfig<CatalogType>
  {
    protected override void ConfigListView()
    {
      View.Property(p => p.Code).Readonly(true);
      View.Property(p => p.Name).Readonly(true);
      View.Property(p => p.Description);
    }

    protected override void ConfigQueryView()
    {
      View.Property(p => p.Code);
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
