/*
 * Pairs a generic repository with a data provider. The DataProvider attribute binds
 * MesCoreEntityRepository<T> to MesCoreEntityDataProvider, which takes its connection from the
 * "MES" setting name.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.MES
{
    [DataProvider(typeof(MesCoreEntityDataProvider))]
    public class MesCoreEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }

 

    public class MesCoreEntityDataProvider : RdbDataProvider
    {
        public  const string ConnectionStringName = "MES";

        protected override string ConnectionStringSettingName
        {
            get
            {
                return ConnectionStringName;
            }
        }
    }
}
