/*
 * Connects sampling-inspection bills to the unqualified-audit workflow. The activity entity
 * provider parses the workflow's variables JSON: without variables it returns a new unsaved bill
 * with a freshly issued number, and with variables it loads the named bill and checks the current
 * employee's rights on its factory. The event listener, once Start is called, hands audit events
 * to SamplingInspBillController.
 */
using System;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Base;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.QMS.Common;
using CYVIVO.Common;

namespace CYVIVO.PQC.SamplingInspBills.WorkFlows
{
    /// <summary>
    /// SamplingInspBillActivityEntityProvider
    /// </summary>
    public class SamplingInspBillActivityEntityProvider : IActivityEntityProvider<SamplingInspBill>
    {
        /// <summary>
        /// GetActivityEntity
        /// </summary>
        /// <param name="input">GetActivityEntityInput</param>
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            // A null result means the JSON held no audit variables, which is treated as the start
            // of a new bill.
            var variable = input.VariablesJson.ToJsonObjectCore<UnqualifiedAuditVariable>();
            if (variable == null)
            {
                var controller = AppRuntime.Service.Resolve<SamplingInspBillController>();
                // The bill is only created in memory here, with nothing but its number set.
                var entity = new SamplingInspBill() {No=controller.GetSamplingInspBillNo() };
                return entity;
            }
            else
            {
                var billId = variable.BillId;
                // View properties are loaded eagerly along with the bill.
                var entity = RF.GetById<SamplingInspBill>(billId, new EagerLoadOptions().LoadWithViewProperty());
                // A missing bill ends the activity with a validation error instead of returning
                // null.
                if (entity == null) throw new Domain.Validation.ValidationException("无法查询到该单据。".L10N());
                AppRuntime.Service.Resolve<EmployeeAuthController>()
                    .CheckEmployeeAuth(AppRuntime.IdentityId, null, entity.FactoryId);
                return entity; 
            }
        }
    }

    /// <summary>
    /// SamplingInspBillAuditEventListener
    /// </summary>
    public class SamplingInspBillAuditEventListener
    {
        /// <summary>
        /// Instance
        /// </summary>
        public static SamplingInspBillAuditEventListener Instance { get; set; } = new SamplingInspBillAuditEventListener();

        /// <summary>
        /// Start
        /// </summary>
        public void Start()
        {
            // Nothing is subscribed until Start runs. The controller is resolved again for each
            // event instead of being held by the listener.
            AppRuntime.EventBus.Subscribe<ProcessingOpinionDoneEvent>(this, e =>
            {
                AppRuntime.Service.Resolve<SamplingInspBillController>().ProcessingOpinionDoneHandle(e);
            });
            // Events marking a finished audit go to FinishAuditDoneHandle, and processing-opinion
            // events go to ProcessingOpinionDoneHandle.
            AppRuntime.EventBus.Subscribe<FinishAuditDoneEvent>(this, e =>
            {
                AppRuntime.Service.Resolve<SamplingInspBillController>().FinishAuditDoneHandle(e);
            });
        }
    }
}
