/*
 * Relational data provider whose connection setting name is the fixed string "APS". The name is
 * exposed statically so other code can read it, and the ConnectionStringSettingName override
 * returns the same value.
 */
using CYVIVO.Common;
using CYVIVO.Domain.ORM;

namespace CYVIVO.APS.Kitting
{
    /// <summary>
    /// 表示系统保存实体对象的数据访问方案实现
    /// </summary>
    public class ApsCoreEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 获取数据库连接配置名
        /// </summary>
        public static string ConnectionStringName
        {
            get { return "APS"; }
        }

        /// <summary>
        /// 获取数据访问方案的连接串设置名称
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
