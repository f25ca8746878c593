/*
 * A relational data provider whose connection string setting name is "QMS", exposed through a
 * public static field.
 */
namespace CYVIVO.PQC
{
    using CYVIVO.Domain.ORM;

    public class PqcEntityDataProvider : RdbDataProvider
    {
        public static readonly string ConnectionStringName = "QMS";

        protected override string ConnectionStringSettingName {
            get {
                return ConnectionStringName;
            }
        }
    }
}
