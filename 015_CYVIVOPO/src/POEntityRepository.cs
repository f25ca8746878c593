/*
 * Generic repository base whose attribute binds every entity type T to POEntityDataProvider.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.PO
{
    [DataProvider(typeof(POEntityDataProvider))]
    public class POEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
}
