/*
 * Supplies the relational data provider for the APS scheduling entities and points it at the
 * database connection configured under the name "APS".
 */
using CYVIVO.APS.Common.Calendars;
using CYVIVO.Domain.ORM;
using CYVIVO.Items.Units;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.APS.Scheduling
{
	using CYVIVO;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Domain;
    using CYVIVO.Domain.ORM;

    /// <summary>
    /// ApsCoreEntityRepository的NEW数据提供器
    /// </summary>
    public class ApsCoreEntityDataProvider : RdbDataProvider
    {

        /// <summary>
        /// 数据库连接字符串名
        /// </summary>
        public static string ConnectionStringName { get { return "APS"; } }
        /// <summary>
        /// The base provider picks its connection setting through this override, so changing
        /// ConnectionStringName retargets it.
        /// </summary>
        protected override string ConnectionStringSettingName { get { return ConnectionStringName; } }

        #region 构造函数

        public ApsCoreEntityDataProvider()
        {
        }
        #endregion

    }
}
