/*
 * Pairs a generic repository for any Entity type with a relational data provider through the
 * DataProvider attribute, and the provider supplies "EMS" as its connection string setting name.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.EMS.EquipMaint
{
    [DataProvider(typeof(EquipMaintEntityDataProvider))]
    public class EquipMaintEntityRepository<T> : EntityRepository<T> where T : Entity
    {
        public EquipMaintEntityRepository()
        {
        }
    }

    internal class EquipMaintEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "EMS";

        protected override string ConnectionStringSettingName => ConnectionStringName;

        public EquipMaintEntityDataProvider()
        {
        }
    }
}
