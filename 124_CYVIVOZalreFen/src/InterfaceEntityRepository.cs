/*
 * Generic entity repository adding only a DataProvider attribute naming
 * InterfaceEntityDataProvider.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.ZalreFen
{
    [DataProvider(typeof(InterfaceEntityDataProvider))]
    public class InterfaceEntityRepository<T> : EntityRepository<T>
        where T : Entity
    {
    }
}
