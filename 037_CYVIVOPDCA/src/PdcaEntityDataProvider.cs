/*
 * Sends every PdcaEntityRepository<T> through PdcaEntityDataProvider. That relational provider
 * finds its connection string by the setting name held in ConnectionStringName.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.PDCA
{
    [DataProvider(typeof(PdcaEntityDataProvider))]
    public class PdcaEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }

    public class PdcaEntityDataProvider : RdbDataProvider
    {
        public static readonly string ConnectionStringName = "QMS";
        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
