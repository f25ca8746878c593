/*
 * Gives the workflow the PatrolInspBill an activity works on. If no UnqualifiedAuditVariable can
 * be read from the input's variables JSON, it returns a new, unsaved bill carrying a newly issued
 * number. Otherwise it loads the bill named by BillId together with its process and work order
 * links. It throws a ValidationException when that bill is not found. Before returning the bill,
 * it checks the current identity's employee authority for the bill's factory.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.Common;

namespace CYVIVO.PQC.PatrolInspBills.WorkFlows
{
    public class PatrolInspBillActivityEntityProvider : IActivityEntityProvider<PatrolInspBill>
    {
        public Domain.Entity GetActivityEntity(GetActivityEntityInput input)
        {
            //生成本地单据
            var variablesJObj = Core.Common.JsonHelper.ToJsonObjectCore<UnqualifiedAuditVariable>(input.VariablesJson);
            if (variablesJObj == null)
            {
                return new PatrolInspBill
                {
                    No = AppRuntime.Service.Resolve<PatrolInspBillController>().GetPatrolInspBillNo(),
                };
            }
            var patrolInspBill = AppRuntime.Service.Resolve<PatrolInspBillController>().GetPatrolInspBillWithProcessWo(variablesJObj.BillId);
            if (patrolInspBill == null) throw new ValidationException("无法查询到该单据。".L10N());
            // This check runs after the load because it needs the bill's FactoryId. The bill is
            // returned only once this call completes.
            AppRuntime.Service.Resolve<EmployeeAuthController>().CheckEmployeeAuth(AppRuntime.IdentityId,factoryId: patrolInspBill.FactoryId);
            return patrolInspBill;

        }
    }
}
