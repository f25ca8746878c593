/*
 * Registers the workflow module's controllers and helper services with the application container
 * when the module is initialized. Every registration uses the transient lifestyle, so each resolve
 * returns a new instance. Controllers are registered against their interfaces, so callers depend
 * only on the interface. The two helper types are registered as themselves.
 */
using CYVIVO.WorkFlow.WorkFlows;
using Elsa.Models;
using Microsoft.Extensions.DependencyInjection;
using CYVIVO.WorkFlow.Activities.Audit;
using CYVIVO.WorkFlow.Base.Common.Interfaces;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;
using CYVIVO.WorkFlow.Controller;
using CYVIVO.WorkFlow.Core.ActivityEntity;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Log;
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Interfaces;
using WorkFlowVersionModel = Elsa.Models.WorkflowDefinition;

namespace CYVIVO.WorkFlow
{
	public class Module : DomainModule
	{
		/// <summary>
		/// Runs once per module load and only registers services, so anything resolved later sees
		/// these mappings.
		/// </summary>
		public override void Initialize(IApp app)
		{
			//注册Controller
			AppRuntime.Service.Register<IAuditController, AuditController>(ServiceLifeStyle.Transient);
			AppRuntime.Service.Register<ITrunController, TrunController>(ServiceLifeStyle.Transient);
			AppRuntime.Service.Register<IWorkflowController, WorkflowController>(ServiceLifeStyle.Transient);
			AppRuntime.Service.Register<IRejectController, RejectController>(ServiceLifeStyle.Transient);

			// Registered as its own concrete type, so callers resolve
			// ActivityEntityProviderFactory directly rather than through an interface.
			AppRuntime.Service.Register<ActivityEntityProviderFactory>(ServiceLifeStyle.Transient);
			AppRuntime.Service.Register<WorkFlowCategoryManage>(ServiceLifeStyle.Transient);
			AppRuntime.Service.Register<Common.Organizations.Interface.IWorkFlowOrgTree, WorkflowOrgController>(ServiceLifeStyle.Transient);
			// FlowInstanceController.CancelFlowInstance resolves ICyvivoWorkflow through
			// AppRuntime.Service, so this registration has to stay.
			AppRuntime.Service.Register<ICyvivoWorkflow, CyvivoWorkflowController>(ServiceLifeStyle.Transient);
		}
	}


}
