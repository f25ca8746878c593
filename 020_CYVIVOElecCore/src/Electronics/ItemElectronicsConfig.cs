/*
 * Maps ItemElectronics to the ITEM_ELECTRONICS table. It maps every property, then takes the five
 * Ext strings back out of column mapping and enables phantoms.
 */
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.Electronics {
  #region Configuration

  /// <summary>
  /// Entity: ItemElectronics Meta Info Configuration
  /// </summary>
  internal class ItemElectronicsConfig : EntityConfig<ItemElectronics>
  {
    protected override void ConfigMeta()
    {
      // MapAllProperties must come first; the DontMapColumn calls below then override it for the
      // Ext strings only.
      Meta.MapTable("ITEM_ELECTRONICS").MapAllProperties();
      Meta.Property(ItemElectronics.WarmingHourLowLimitExtProperty).DontMapColumn();
      Meta.Property(ItemElectronics.MixStayHourExtProperty).DontMapColumn();
      Meta.Property(ItemElectronics.OpenStayHourExtProperty).DontMapColumn();
      Meta.Property(ItemElectronics.PasExtProperty).DontMapColumn();
      Meta.Property(ItemElectronics.ElecSenExtProperty).DontMapColumn();
      Meta.EnablePhantoms();
    }
  }
  #endregion Configuration
}
