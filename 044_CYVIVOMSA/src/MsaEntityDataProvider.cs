/*
 * Points MSA entity persistence at the connection string named QMS, which the stability-analysis
 * transaction code also reuses through the public constant.
 */
using CYVIVO.Domain.ORM;

namespace CYVIVO.MSA
{
    /// <summary>
    /// 实体获取默认数据提供者
    /// </summary>
    public class MsaEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 连接字符串名称
        /// </summary>
        public const string ConnectionStringName = "QMS";

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
