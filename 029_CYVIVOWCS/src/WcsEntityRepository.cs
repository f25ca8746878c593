/*
 * Generic entity repository tied to the WMS data provider through the DataProvider attribute.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.WCS
{
    [DataProvider(typeof(WcsEntityDataProvider))]
    public class WcsEntityRepository<T> : EntityRepository<T> where T : Entity
    {

    }
}
