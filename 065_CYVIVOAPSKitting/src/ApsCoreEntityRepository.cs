using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using System.Linq.Expressions;

namespace CYVIVO.APS.Kitting
{
    /// <summary>
    /// 表示系统保存实体对象的仓库实现
    /// </summary>
    [DataProvider(typeof(ApsCoreEntityDataProvider))]
    public class ApsCoreEntityRepository<T> : EntityRepository<T>
      where T : Entity
    {
        /// <summary>
        /// 初始化类<see cref="ApsCoreEntityRepository&lt;T&gt;"/>的新实例。
        /// </summary>
        public ApsCoreEntityRepository() { }
    }
}
