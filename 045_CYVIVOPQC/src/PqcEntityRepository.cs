/*
 * A generic repository bound by attribute to PqcEntityDataProvider.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.PQC
{
    [DataProviderAttribute(typeof(PqcEntityDataProvider))]
    public class PqcEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
}
