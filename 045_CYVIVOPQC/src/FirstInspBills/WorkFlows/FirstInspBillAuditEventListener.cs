/*
 * Subscribes the first-inspection bill controller to two audit workflow events, processing-opinion
 * done and finish-audit done, once Start is called on the shared Instance.
 */
using CYVIVO.EventMessages.Inspection;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.Services;
using System;

namespace CYVIVO.PQC.FirstInspBills.WorkFlows
{
    /// <summary>
    /// 不良审核通过事件监听类
    /// </summary>
    public class FirstInspBillAuditEventListener
    {
        /// <summary>
        /// 开始监听消息
        /// </summary>
        public void Start()
        {
            //处理意见，处理方案暂时合并为一个事件，都是整个单据相关的决策
            AppRuntime.EventBus.Subscribe<ProcessingOpinionDoneEvent>(this,
                e => { AppRuntime.Service.Resolve<FirstInspBillController>().ProcessingOpinionDoneHandle(e); });

            // Each delivery resolves the controller afresh from AppRuntime.Service and passes the
            // event straight to its handler.
            AppRuntime.EventBus.Subscribe<FinishAuditDoneEvent>(this,
                e => { AppRuntime.Service.Resolve<FirstInspBillController>().FinishAuditDoneHandle(e); });
        }

        /// <summary>
        /// 实例
        /// </summary>
        public static FirstInspBillAuditEventListener Instance { get; set; } = new FirstInspBillAuditEventListener();
    }
}
