/*
 * Maps ScadaEquipAccount onto EMS_EQUIP_ACCOUNT with phantom fields enabled, then calls
 * DisableInvOrg.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Equipments.Accounts
{
    internal class ScadaEquipAccountConfig : EntityConfig<ScadaEquipAccount>
    {


        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_EQUIP_ACCOUNT").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.DisableInvOrg();
        }
    }

}
