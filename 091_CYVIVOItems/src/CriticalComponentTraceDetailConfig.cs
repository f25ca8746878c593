/*
 * Maps the trace record to its own table with every registered property, and turns on the same
 * InvOrg and phantom settings as the collect configuration.
 */
using CYVIVO.MetaModel;
using System.Linq.Expressions;
using CYVIVO.Domain;
namespace CYVIVO.Items
{
    internal class CriticalComponentTraceDetailConfig : EntityConfig<CriticalComponentTraceDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_COMPONENT_TRACE_DTL")
                .MapAllProperties();
            Meta.EnableInvOrg();
            Meta.EnablePhantoms();
        }
    }
}
