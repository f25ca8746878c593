/*
 * Relational data provider whose connection string setting name is the constant "WMS", which
 * transactions elsewhere also use.
 */
using CYVIVO.Data;
using CYVIVO.Domain.ORM;

namespace CYVIVO.WCS
{
    public class WcsEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "WMS";

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }

    }
}
