/*
 * Maps ProductRepairParam to table ELEC_PROD_REPAIR_PARAM, mapping every registered property and
 * enabling phantoms in the metadata.
 */
using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.Elec.MES.Repairs
{
    internal class ProductRepairParamConfig : EntityConfig<ProductRepairParam>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ELEC_PROD_REPAIR_PARAM")
                .MapAllProperties()
                .EnablePhantoms();
        }
    }
}
