/*
 * Holds the table mapping for the ProductBomDeck partial entity, the tray rows under a BOM detail.
 * All properties map to ELEC_PROD_BOM_DTL_DECK, and the Point column is widened to MAX length.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.Elec.Core.ProductBoms
{
  /// <summary>
  /// 物料清单明细料盘配置
  /// </summary>
  public partial class ProductBomDeck
  {
    /// <summary>
    /// Entity对象配置类
    /// </summary>
    internal class ProductBomDeckConfig : EntityConfig<ProductBomDeck>
    {
      protected override void ConfigMeta()
      {
        Meta.MapTable("ELEC_PROD_BOM_DTL_DECK").MapAllProperties();
        Meta.Property(ProductBomDeck.PointProperty).ColumnMeta.HasLength("MAX");
        Meta.EnablePhantoms();
      }
    }


  }
}
