/*
 * Supplies the workflow with the FirstInspBill it acts on, chosen by whether the variables JSON
 * parses into an UnqualifiedAuditVariable.
 */
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Core.Common;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.FirstInspBills.WorkFlows
{
    ///<summary>
    /// 流程实体提供者
    ///</summary>
    public class FirstBillActivityEntityProvider : IActivityEntityProvider<FirstInspBill>
    {
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var unqualifiedAuditVariable = JsonHelper.ToJsonObjectCore<UnqualifiedAuditVariable>(input.VariablesJson);
            // No variables means a new flow, so an unsaved bill carrying only a freshly issued
            // number is returned.
            if (unqualifiedAuditVariable == null)
            {
                //新建状态时给工作流提供的流程对象
                var bill = new FirstInspBill
                {
                    No = AppRuntime.Service.Resolve<FirstInspBillController>().GetFirstInspBillNo(),
                };
                return bill;

            }
            else
            {
                // Otherwise the existing bill is loaded with its processes by BillId, and a
                // missing bill raises a ValidationException.
                var outBill = AppRuntime.Service.Resolve<FirstInspBillController>().GetFirstInspBillWithProcess(unqualifiedAuditVariable.BillId);
                if (outBill == null)
                {
                    throw new ValidationException("无法查询到该单据。".L10N());
                }
                // The current identity and the bill's factory go to CheckEmployeeAuth before the
                // bill is handed back.
                AppRuntime.Service.Resolve<EmployeeAuthController>().CheckEmployeeAuth(AppRuntime.IdentityId, null, outBill.FactoryId);
                return outBill;
            }
        }
    }
}
