/*
 * Binds the generic ShipmentEntityRepository to ShipmentEntityDataProvider, which takes its
 * connection from the setting named by ConnectionStringName.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.WMS
{
    [DataProvider(typeof(ShipmentEntityDataProvider))]
    public class ShipmentEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }

    public class ShipmentEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// Module's querying handler checks the sender against this provider type.
        /// </summary>
        public const string ConnectionStringName = "WMS";

        protected override string ConnectionStringSettingName 
            => ConnectionStringName;
    }
}
