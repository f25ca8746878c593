/*
 * Points the relational data provider at the connection string setting named "master".
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.WMS
{
    public class WmsWorkFlowEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "master";

        protected override string ConnectionStringSettingName => ConnectionStringName;
    }
}
