/*
 * Subscribes to work-order creation events on the application event bus and starts a data-trace
 * workflow for the created work order. Start picks the handler once. In a server process other
 * than the schedule server, the controller is resolved and called in-process. Otherwise the
 * handler logs in through the API controller with configured request parameters and posts a remote
 * request naming the same controller method and work order id. No subscription exists until Start
 * is called on an instance, such as the shared Instance.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.ERPInterface.Common.Helper;

namespace CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder
{
    public class WorkOrderCreateListener
    {
        private readonly CancellationTokenSource cancelToken = new CancellationTokenSource();

        public static WorkOrderCreateListener Instance { get; set; } = new WorkOrderCreateListener();

        public WorkOrderCreateListener()
        {
        }

        public void Start()
        {
            try
            {
                // The else branch covers both non-server processes and the schedule server, so
                // both reach the workflow through the remote API path.
                if (AppRuntime.IsOnServer() && !IsOnScheduleServer())
                {
                    AppRuntime.Logger.Info("启动工单创建消息监听。");
                    AppRuntime.EventBus.Subscribe<WorkOrderCreateEvent>(this, p =>
                    {
                        StartDataTraceWorkflow(p);
                    });
                }
                else
                {
                    AppRuntime.Logger.Info("调度启动工单创建消息监听。");
                    AppRuntime.EventBus.Subscribe<WorkOrderCreateEvent>(this, p =>
                    {
                        StartDataTraceWorkflowByApi(p);
                    });
                }
            }
            catch (Exception ex)
            {
                // Subscription failures are only logged, so startup goes on with no listener
                // registered.
                AppRuntime.Logger.Error("启动工单创建消息监听失败。", ex);
            }
        }

        public bool IsOnScheduleServer()
        {
            // GetEntryAssembly can return null when there is no managed entry point, in which
            // case the name is null here.
            var cu = Assembly.GetEntryAssembly()?.GetName().Name;
            var cp = Process.GetCurrentProcess().ProcessName;

            // Either name matching is enough, so a host whose entry assembly is null is still
            // recognised by its process name.
            return (cp == "CYVIVO.ScheduleServer" || cu == "CYVIVO.ScheduleServer");
        }

        /// <summary>
        /// 启动工单追溯流程
        /// </summary>
        /// <param name="queueInfo"></param>
        private void StartDataTraceWorkflow(WorkOrderCreateEvent queueInfo)
        {
            AppRuntime.Logger.Info("接收到工单创建消息触发请求。");
            // The controller is resolved anew for each event rather than held by the listener.
            AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().StartWoWorkFlowAsync(queueInfo.WorkOrderId);
        }

        /// <summary>
        /// 调度启动工单追溯流程
        /// </summary>
        /// <param name="queueInfo"></param>
        private void StartDataTraceWorkflowByApi(WorkOrderCreateEvent queueInfo)
        {
            AppRuntime.Logger.Info("调度启动工单追溯流程。");

            // The login happens on every event, and its context is attached to the request so the
            // remote call runs as that user.
            var r = ParamHelper.GetRequestParameter();
            var ctx = AppRuntime.Service.Resolve<ApiRequestController>().Login(r.Uri, r.UserName, r.Password);
            AppRuntime.Logger.Info("登录请求成功。");
            ApiHelper api = new ApiHelper();
            api.ApiUrl = r.Uri;
            WebApiRequest webRequest = new WebApiRequest()
            {
                ApiType = "WorkOrderDataTraceWorkFlowController",
                Parameters = new object[] { queueInfo.WorkOrderId },
                Method = "StartWoWorkFlowAsync",
                Context = ctx,
            };
            // The string response is not inspected, so a remote failure shows only if Post itself
            // throws.
            api.Post<string>(webRequest);
        }


    }
}
