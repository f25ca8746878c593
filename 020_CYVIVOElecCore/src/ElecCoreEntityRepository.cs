/*
 * Generic repository that the DataProvider attribute binds to the master-connection elec core data
 * provider.
 */
namespace CYVIVO.Elec.Core
{
    using CYVIVO.Domain;
    using CYVIVO.Domain.ORM;

    [DataProvider(typeof(ElecCoreEntityDataProvider))]
    public class ElecCoreEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
}
