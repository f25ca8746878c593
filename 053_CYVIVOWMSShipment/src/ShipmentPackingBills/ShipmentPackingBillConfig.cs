/*
 * Maps the shipment packing bill entity to the SHIP_PACK_BILL table, mapping every property and
 * enabling phantoms.
 */
using CYVIVO.MetaModel;
namespace CYVIVO.WMS.Shipment.ShipmentPackingBills
{
    /// <summary>
    /// 发货装箱单
    /// </summary>
    internal class ShipmentPackingBillConfig : EntityConfig<ShipmentPackingBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable(string.Format("SHIP_PACK_BILL")).MapAllProperties().EnablePhantoms();
        }
    }
}
