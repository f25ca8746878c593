/*
 * Subscribes, on server processes other than the schedule server, to work-order-finished events
 * and, for each event, asks the work-order trace controller to advance the running trace flow's
 * blocking activities. A static Instance is created eagerly, and Start must be called to
 * subscribe.
 */
using CYVIVO.MES.WorkOrders;
using CYVIVO.Threading;
using System;
using System.Threading;
using System.Reflection;
using System.Diagnostics;

namespace CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder
{
    public class WorkOrderFinishListener
    {
        private readonly CancellationTokenSource cancelToken = new CancellationTokenSource();
        /// <summary>
        /// 预防拿到空对象
        /// </summary>
        public static WorkOrderFinishListener Instance { get; set; } = new WorkOrderFinishListener();

        public void Start()
        {
            try
            {
                // Subscribes only on a server and not in the schedule server process, judged by
                // process or entry-assembly name; elsewhere Start does nothing.
                if (AppRuntime.IsOnServer() && !IsOnScheduleServer())
                {
                    AppRuntime.Logger.Info("启动工单完工消息监听。");
                    //订阅工单完工消息
                    AppRuntime.EventBus.Subscribe<WorkOrderFinishedEvent>(this, (queueInfo) => TriggerDataTraceWorkflow(queueInfo));
                }
            }
            catch (Exception ex)
            {
                // A failed subscription is logged and not rethrown, so startup continues without
                // the listener.
                AppRuntime.Logger.Error("启动工单完工消息监听失败。", ex);
            }
        }


        public bool IsOnScheduleServer()
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            var name = assembly?.GetName().Name;
            // Either the process name or the entry assembly name matching marks the schedule
            // server; a null entry assembly leaves only the process check.
            return Process.GetCurrentProcess().ProcessName == "CYVIVO.ScheduleServer"
            || name == "CYVIVO.ScheduleServer";
        }

        private void TriggerDataTraceWorkflow(WorkOrderFinishedEvent queueInfo)
        {
            AppRuntime.Logger.Info("接收到工单完工消息触发请求。");
            // Handling runs inside AsyncHelper.InvokeSafe; the controller is resolved per event
            // and handed the finished work order's id.
            Threading.AsyncHelper.InvokeSafe(() =>
            {
                var controller = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>();
                controller.TriggerWorkFlowDataTraceBlockingActivity(queueInfo.WorkOrder.Id);
            });
        }
    }
}
