/*
 * Relational data provider for PO entities that reads its connection string from the setting named
 * by ConnectionStringName, which is WMS.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Data;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Services;
using CYVIVO.Domain.ORM;

namespace CYVIVO.PO
{
    public class POEntityDataProvider : RdbDataProvider
    {
        public  const string ConnectionStringName = "WMS";
        protected override string ConnectionStringSettingName { get { return ConnectionStringName; } }
     }
}
