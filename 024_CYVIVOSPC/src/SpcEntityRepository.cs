using CYVIVO.Domain;

namespace CYVIVO.SPC
{
    /// <summary>
    /// SPC实体集仓储。
    /// </summary>
    /// <typeparam name="T">实体类。</typeparam>
    [DataProvider(typeof(SpcEntityDataProvider))]
    public class SpcEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
}
