/*
 * Relational data provider whose repositories connect through the "master" connection string,
 * which Module also migrates.
 */
using CYVIVO.Domain.ORM;

namespace CYVIVO.Common
{
    public class CommonEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "master";

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
