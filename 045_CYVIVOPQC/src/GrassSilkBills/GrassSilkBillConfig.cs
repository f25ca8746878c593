/*
 * Maps GrassSilkBill entities to the PQC_GRASS_SILK_BILL table, mapping all properties, and
 * enables phantoms for them.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.PQC.GrassSilkBills
{
    class GrassSilkBillConfig: EntityConfig<GrassSilkBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_GRASS_SILK_BILL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
