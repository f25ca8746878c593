using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.APS
{
    /// <summary>
    /// APS的实体仓返回实现
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DataProvider(typeof(ApsCoreEntityDataProvider))]
    public class ApsCoreEntityRepository<T> : EntityRepository<T>
        where T : CYVIVO.Domain.Entity
    {
    }
}
