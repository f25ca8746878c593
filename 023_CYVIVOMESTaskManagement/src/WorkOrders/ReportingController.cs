/*
 * Declares the reporting domain controller, an empty DomainController subclass.
 */
using CYVIVO.Domain;

namespace CYVIVO.MES.TaskManagement.WorkOrders
{
    /// <summary>
    /// 报工控制器
    /// </summary>
    public class ReportingController : DomainController
    {
        public ReportingController()
        {
        }
    }
}
