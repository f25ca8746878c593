/*
 * Generic entity repository whose data access goes through WmsWorkFlowEntityDataProvider.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.WMS
{
    [DataProvider(typeof(WmsWorkFlowEntityDataProvider))]
    public class WmsWorkFlowEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
}
