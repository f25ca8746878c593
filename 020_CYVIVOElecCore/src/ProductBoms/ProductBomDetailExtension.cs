/*
 * Adds two extension properties to ProductBomDetail from a static declarer class. Gssp is a string
 * labelled as the point position, and DeckList is a child list of ProductBomDeck rows. Static
 * getter and setter methods read and write each one through the detail's own GetProperty and
 * SetProperty. A separate config class widens the Gssp column to MAX length.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.Elec.Core.ProductBoms
{
  [CompiledPropertyDeclarer]
  public static class ProductBomDetailExtension
  {
    /// <summary>
    /// 点位
    /// </summary>
    [Label("点位")]
    public static readonly Property<string> GsspProperty = P<ProductBomDetail>.RegisterExtension<string>("Gssp", typeof(ProductBomDetailExtension));
    
    /// <summary>
    /// Reads the value stored under the extension name "Gssp" on the given detail.
    /// </summary>
    public static string GetGssp(this ProductBomDetail me)
    {
      return me.GetProperty(GsspProperty);
    }
    public static void SetGssp(this ProductBomDetail me, string value)
    {
      me.SetProperty(GsspProperty, value);
    }

    //明细板
    public static readonly ListProperty<EntityList<ProductBomDeck>> DeckListProperty = P<ProductBomDetail>.RegisterExtensionList<EntityList<ProductBomDeck>>("DeckList", typeof(ProductBomDetailExtension));
    /// <summary>
    /// This getter is declared without "this", so it is called as
    /// ProductBomDetailExtension.GetDeckList(detail) rather than detail.GetDeckList().
    /// </summary>
    public static EntityList<ProductBomDeck> GetDeckList(ProductBomDetail me)
    {
      return me.GetProperty<EntityList<ProductBomDeck>>(DeckListProperty);
    }
    public static void SetDeckList(this ProductBomDetail me, EntityList<ProductBomDeck> value)
    {
      me.SetProperty(DeckListProperty, value);
    }

  }

  internal class ProductBomDetailExtensionConfig : EntityConfig<ProductBomDetail>
  {
    /// <summary>
    /// Adds only the Gssp column length to ProductBomDetail's mapping. The rest of that entity's
    /// mapping is not set here.
    /// </summary>
    protected override void ConfigMeta()
    {
      Meta.Property(ProductBomDetailExtension.GsspProperty).ColumnMeta.HasLength("MAX");
    }
  }
}
