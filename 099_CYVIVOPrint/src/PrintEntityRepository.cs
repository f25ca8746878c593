using CYVIVO.Domain;

namespace CYVIVO.Print
{
    /// <summary>
    /// CYVIVO.Print 模块的实体仓库。
    /// </summary>
    [DataProvider(typeof(PrintEntityDataProvider))]
    public class PrintEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
}
