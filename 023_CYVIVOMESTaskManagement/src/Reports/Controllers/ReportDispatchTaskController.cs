namespace CYVIVO.MES.TaskManagement.Reports.Controllers
{
    /// <summary>
    /// Declares no members of its own and relies entirely on DomainController.
    /// </summary>
    public class ReportDispatchTaskController : DomainController
    {
    }
}
