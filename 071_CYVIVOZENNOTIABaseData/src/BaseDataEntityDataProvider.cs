/*
 * Relational data provider that reports the ConnectionStringName constant as the connection-string
 * setting it uses.
 */
using CYVIVO.Common.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.ZENNOTIA.BaseData
{
    public class BaseDataEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "master";

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
