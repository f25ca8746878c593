/*
 * Binds the generic repository to a relational data provider that takes its connection from the
 * setting named "master". The public ConnectionStringName constant is also passed to transaction
 * scopes in the signature controller, so repository access and those transactions use the same
 * connection setting.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Log;

namespace CYVIVO.MED.Core
{
    [DataProvider(typeof(MedCoreDataProvider))]
    public class MedCoreRepository<T> : EntityRepository<T> where T : Entity
    {
        public MedCoreRepository()
        {
        }
    }

    public class MedCoreDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "master";

        protected override string ConnectionStringSettingName
        {
            get
            {
                return ConnectionStringName;
            }
        }

        public MedCoreDataProvider()
        {
        }
    }
}
