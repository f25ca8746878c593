/*
 * Binds a generic entity repository, through the DataProvider attribute, to a relational data
 * provider whose connection string setting name is "APS".
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    [DataProvider(typeof(ApsAdvanceSimCoreEntityDataProvider))]
    public class ApsAdvanceSimCoreEntityRepository<T> : EntityRepository<T> where T : Entity { }

    public class ApsAdvanceSimCoreEntityDataProvider : RdbDataProvider
    {
        public static String ConnectionStringName { get { return "APS"; } }

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
