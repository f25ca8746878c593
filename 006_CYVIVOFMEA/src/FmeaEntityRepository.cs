/*
 * Generic entity repository that adds no members and is tied to the FMEA data provider by its
 * attribute.
 */
using CYVIVO.Domain;

namespace CYVIVO.FMEA
{

    [DataProvider(typeof(FmeaEntityDataProvider))]
    public class FmeaEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
}
