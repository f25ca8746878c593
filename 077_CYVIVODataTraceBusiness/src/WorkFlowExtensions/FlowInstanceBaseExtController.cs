using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    /// <summary>
    /// Registered in place of FlowInstanceBaseController once all modules are initialized. It adds
    /// no members in this file.
    /// </summary>
    public class FlowInstanceBaseExtController : FlowInstanceBaseController
    {
    }
}
