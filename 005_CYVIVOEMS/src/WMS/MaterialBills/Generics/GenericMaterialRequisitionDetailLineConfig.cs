/*
 * Maps GenericMaterialBillDetailLine to the EMS_MATERIA_REQUISITION_LINE table, mapping every
 * registered property and enabling phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.WMS.MaterialBills.Generics
{
    class GenericMaterialRequisitionDetailLineConfig : EntityConfig<GenericMaterialBillDetailLine>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("EMS_MATERIA_REQUISITION_LINE").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
