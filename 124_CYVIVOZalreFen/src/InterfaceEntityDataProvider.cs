/*
 * Overrides the base provider's connection string setting name with the constant INTERFACE.
 */
using CYVIVO.Domain.ORM;

namespace CYVIVO.ZalreFen
{
    public class InterfaceEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = @"INTERFACE";

        protected override string ConnectionStringSettingName => ConnectionStringName;
    }
}
