/*
 * Ties this assembly's entity repositories to a relational data provider that reads its connection
 * settings under the fixed name "APS".
 */
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.APS.AdvancePlan
{
    [DataProvider(typeof(ApsAdvancePlanCoreEntityDataProvider))]
    public class ApsAdvancePlanCoreEntityRepository<T> : EntityRepository<T> where T : Entity
    {

    }

    public class ApsAdvancePlanCoreEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// Static, so code can read the same name without a provider instance;
        /// ConnectionStringSettingName below returns this value.
        /// </summary>
        public static string ConnectionStringName { get { return "APS"; } }

        /// <summary>
        /// 连接字符串名称
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
