/*
 * Registers, at module start-up, ReportController and BurnTaskReportService as the implementations
 * other modules receive for IWipTaskReport and IBurnTaskReport.
 */
using CYVIVO.MES.BurnRecords;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.MES.TaskManagement
{
    /// <summary>
    /// 任务管理模块：注册给其它模块调用的报工服务
    /// </summary>
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            //过站报工、烧录报工
            AppRuntime.Service.Register<IWipTaskReport, ReportController>();
            AppRuntime.Service.Register<IBurnTaskReport, BurnTaskReportService>();
        }
    }
}
