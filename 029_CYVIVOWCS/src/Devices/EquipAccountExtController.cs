/*
 * Fetches the first EquipAccount whose Code exactly equals code, or the default when none matches.
 */
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.WCS.Instructs;

namespace CYVIVO.WCS.Devices
{
    public class EquipAccountExtController : DomainController
    {
        public virtual EquipAccount GetEquipAccountByCode(string code)
        {
            return this.Query<EquipAccount>().Where(p => p.Code == code).FirstOrDefault();
        }
    }
}
