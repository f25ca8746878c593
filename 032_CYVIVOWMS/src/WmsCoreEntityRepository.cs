/*
 * Gives WMS entities a generic repository whose data provider takes its connection string from the
 * setting named "WMS".
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.WMS
{
    [DataProvider(typeof(WmsCoreEntityDataProvider))]
    public class WmsCoreEntityRepository<T> : EntityRepository<T> where T : Entity { }

    public class WmsCoreEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "WMS";
        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
