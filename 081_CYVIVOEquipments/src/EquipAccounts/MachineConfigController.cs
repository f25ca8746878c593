/*
 * Returns every MachineConfig whose EquipAccountId equals the given id, without paging, with
 * view-property loading requested so ConfigurationType is available from the linked account.
 */
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Equipments.EquipAccounts
{
    public class MachineConfigController : DomainController
    {
        public virtual EntityList<MachineConfig> GetData(double equipAccountId)
        {
            var entities = this.Query<MachineConfig>().Where(p => p.EquipAccountId == equipAccountId).ToList((PagingInfo)null, new EagerLoadOptions().LoadWithViewProperty());

            return entities;
        }
    }
}
