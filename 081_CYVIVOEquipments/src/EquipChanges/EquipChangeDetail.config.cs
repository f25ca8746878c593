/*
 * Maps the EquipChangeDetail child entity onto table EMS_Equip_Change_Detail, with all properties
 * mapped and phantoms enabled. It declares no validation rules.
 */
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MetaModel;

namespace CYVIVO.Equipments.EquipChanges
{
    ///<summary>设备明细</summary>
    internal class EquipChangeDetailListConfig : EntityConfig<EquipChangeDetail>
    {
        #region Overrides

        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_Equip_Change_Detail").MapAllProperties();

              Meta.EnablePhantoms();
        }
        #endregion //Overrides
    }
}
