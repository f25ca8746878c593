/*
 * Connects two workflow events on the event bus to ResidentBillController: a processing-opinion
 * event and a finished-audit event are each forwarded to the matching handler method. Start must
 * be called for the subscriptions to exist. The shared Instance can be replaced through its
 * setter.
 */
using CYVIVO.Core.Common;
using CYVIVO.IQC.IqcBills;
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.Items;
using CYVIVO.QMS.Common;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.EventMessages.WorkFlows;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;

namespace CYVIVO.IQC.ResidentBills.WorkFlows.Events
{
    /// <summary>
    /// 驻厂检验单审核的事件监听器。
    /// </summary>
    public class ResidentBillAuditEventListener
    {
        /// <summary>
        /// 获取或设置<see cref="ResidentBillAuditEventListener" />的实例。
        /// </summary>
        public static ResidentBillAuditEventListener Instance { get; set; } = new ResidentBillAuditEventListener();

        /// <summary>
        /// 事件监听的入口方法
        /// </summary>
        public void Start()
        {
            //驻厂检验已被判定为不合格品
            AppRuntime.EventBus.Subscribe<ProcessingOpinionDoneEvent>(this, e =>
            {
                // The controller is resolved when each event arrives, not captured at Start, so
                // whatever implementation the service container holds at that moment handles the
                // event.
                AppRuntime.Service.Resolve<ResidentBillController>().ProcessingOpinionDoneHandle(e);
            });
            //处理生成不良品处理报告
            AppRuntime.EventBus.Subscribe<FinishAuditDoneEvent>(this, e =>
            {
                AppRuntime.Service.Resolve<ResidentBillController>().FinishAuditDoneHandle(e);
            });

        }
    }
}
