/*
 * Binds DataSyncEntityRepository<T> to a data provider that reads its connection from the setting
 * named by the static ConnectionStringName, whose value is "master".
 */
namespace CYVIVO.DataTrace.Base
{
    using CYVIVO.Domain;
    using CYVIVO.Domain.ORM;

    [DataProvider(typeof(DataSyncEntityDataProvider))]
    public class DataSyncEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }

    public class DataSyncEntityDataProvider : RdbDataProvider
    {
        public static readonly string ConnectionStringName = "master";

        protected override string ConnectionStringSettingName
        {
            get
            {
                return ConnectionStringName;
            }
        }
    }
}
