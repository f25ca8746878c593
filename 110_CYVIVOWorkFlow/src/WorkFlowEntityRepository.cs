/*
 * Routes repositories of workflow entities to a relational data provider that reads the connection
 * string setting named "master".
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.WorkFlow {
    [DataProvider(typeof(WorkFlowEntityDataProvider))]
    public class WorkFlowEntityRepository<T> : EntityRepository<T> where T : Entity {
    }

    public class WorkFlowEntityDataProvider : RdbDataProvider {
        public const string ConnectionStringName = "master";

        protected override string ConnectionStringSettingName => ConnectionStringName;
    }
}
