/*
 * Generic entity repository that is bound, through its attribute, to the PDCA workflow data
 * provider.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.PDCA.WorkFlow
{
    [DataProvider(typeof(PdcaWorkFlowEntityDataProvider))]
    public class PdcaWorkFlowEntityRepository<T>: EntityRepository<T> where T : Entity
    {
        
    }
}
