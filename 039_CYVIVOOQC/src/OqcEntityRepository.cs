/*
 * Routes every OqcEntityRepository<T> to OqcEntityDataProvider through the DataProvider attribute,
 * and that relational provider always reports "QMS" as its connection-string setting name.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.OQC
{
    /// <summary>
    /// 出货检验实体仓库
    /// </summary>
    [DataProvider(typeof(OqcEntityDataProvider))]
    public class OqcEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }

    /// <summary>
    /// 出货检验数据提供程序
    /// </summary>
    public class OqcEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 连接字符串名称
        /// </summary>
        public static readonly string ConnectionStringName = "QMS";

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
