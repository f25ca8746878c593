/*
 * Maps the bill to table PKG_REQ_BILL, maps all its registered properties, and enables phantoms
 * for it.
 */
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment.PackingRequireBills;
namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
   internal class PackingRequireBillConfig : EntityConfig<PackingRequireBill>
   {
      protected override void ConfigMeta()
      {
          Meta.MapTable("PKG_REQ_BILL").MapAllProperties();
          Meta.EnablePhantoms();
      }
   }
}
