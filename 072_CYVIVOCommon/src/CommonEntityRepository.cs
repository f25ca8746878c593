/*
 * Generic repository that reads and writes entities through CommonEntityDataProvider.
 */
using CYVIVO.Domain;

namespace CYVIVO.Common
{
    [DataProvider(typeof(CommonEntityDataProvider))]
    public class CommonEntityRepository<T> : EntityRepository<T>
         where T : Entity
    { }
}
