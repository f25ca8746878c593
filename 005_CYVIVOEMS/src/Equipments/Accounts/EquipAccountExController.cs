/*
 * Gives the equipment account service a query over EquipAccount, passing the flag through
 * unchanged.
 */
using CYVIVO.Domain;
using CYVIVO.Interfaces;

namespace CYVIVO.EMS.Equipments.Accounts
{
    public class EquipAccountExController : DomainController, IEquipAccountService
    {
        public virtual IEntityQueryer MakeExistQuery(bool b) => Query<EquipAccount>(b);
    }
}
