/*
 * Binds PDCA workflow entity storage to the connection string setting named QMS.
 */
using CYVIVO.Domain.ORM;

namespace CYVIVO.PDCA.WorkFlow
{
    public class PdcaWorkFlowEntityDataProvider : RdbDataProvider
    {
        public static readonly string ConnectionStringName = "QMS";

        protected override string ConnectionStringSettingName => ConnectionStringName;
    }
}
