/*
 * Maps the equipment fault to defect link entity onto table ELEC_EQUIP_FAULT_DEFECT with all its
 * properties and enables phantoms.
 */
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Elec.MES.EquipFaults
{
    class EquipFaultAndDefectConfig : EntityConfig<EquipFaultAndDefect>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("ELEC_EQUIP_FAULT_DEFECT").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
