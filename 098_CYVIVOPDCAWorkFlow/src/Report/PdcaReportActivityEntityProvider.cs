/*
 * Supplies the Improvement entity for a report workflow activity. When there are no bill
 * variables, it returns a new bill with a fresh correction number. Otherwise it loads the stored
 * bill with its view properties and checks the employee's authorization before returning it.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.PDCA.Report;
using CYVIVO.PDCA.WorkFlow.Report.Activities.Bill;
using CYVIVO.QMS.Common;
using CYVIVO.WorkFlow.Base.Common;

namespace CYVIVO.PDCA.WorkFlow.Report
{
    public class PdcaReportActivityEntityProvider : IActivityEntityProvider<Improvement>
    {
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var variable = JsonHelper.ToJsonObjectCore<PdcaReportBillVariable>(input.VariablesJson);
            // When the variables JSON yields no object, a new Improvement is built instead of
            // loading an existing one.
            if (variable == null)
            {
                return new Improvement { CorrectionNo = AppRuntime.Service.Resolve<CreatePdcaReportController>().CreateBillNo() };
            }
            else
            {
                var head = RF.GetById<Improvement>(variable.BillId,
                    new EagerLoadOptions()
                    .LoadWithViewProperty());
                if (head == null)
                {
                    throw new ValidationException("无法查询到该单据。".L10N());
                }
                else
                {
                    // Checks the current identity against the bill's warehouse and factory before
                    // the bill is handed to the activity.
                    AppRuntime.Service.Resolve<EmployeeAuthController>()
                        .CheckEmployeeAuth(AppRuntime.IdentityId, head.WarehouseId, head.FactoryId);
                    return head;
                }
            }

        }
    }
}
