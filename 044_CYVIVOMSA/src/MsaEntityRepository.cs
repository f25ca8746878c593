using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.MSA
{
    /// <summary>
    /// MsaEntityRepository
    /// </summary>
    [DataProvider(typeof(MsaEntityDataProvider))]
    public class MsaEntityRepository<T> : EntityRepository<T> where T : Entity
    {

    }
}
