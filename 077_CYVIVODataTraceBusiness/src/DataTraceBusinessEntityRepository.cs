/*
 * Wires this module's entity repositories to a relational data provider that takes its connection
 * settings from the entry named by ConnectionStringName.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.DataTrace.Business
{
    [DataProvider(typeof(DataTraceBusinessEntityDataProvider))]
    public class DataTraceBusinessEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }

    public class DataTraceBusinessEntityDataProvider : RdbDataProvider
    {
        public static readonly string ConnectionStringName = "MES";
        protected override string ConnectionStringSettingName => ConnectionStringName;
    }
}
