/*
 * When the module initializes, registers UnqualifiedAuditController as the scoped implementation
 * of IUnqualifiedAuditEventService. Resolving the interface then yields one controller per scope,
 * built with its constructor dependencies.
 */
namespace CYVIVO.QMS.WorkFlow;

using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.Modules;
using CYVIVO.QMS.WorkFlow.Controller;
using CYVIVO.Services;

/// <summary>
/// 模块
/// </summary>
public class Module : DomainModule
{
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="app">应用服务</param>
    public override void Initialize(IApp app)
    {
        AppRuntime.Service.Register<IUnqualifiedAuditEventService, UnqualifiedAuditController>(ServiceLifeStyle.Scoped);
    }
}
