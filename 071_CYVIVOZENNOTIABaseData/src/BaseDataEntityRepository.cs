/*
 * Generic entity repository with no members of its own, bound through its DataProvider attribute
 * to BaseDataEntityDataProvider.
 */
using CYVIVO.Common.Domain;
using CYVIVO.Domain;
using static CYVIVO.ZENNOTIA.BaseData.BaseDataEntityDataProvider;

namespace CYVIVO.ZENNOTIA.BaseData
{
    [DataProvider(typeof(BaseDataEntityDataProvider))]
    public class BaseDataEntityRepository<T> : EntityRepository<T> where T : Entity
    {

    }
}
