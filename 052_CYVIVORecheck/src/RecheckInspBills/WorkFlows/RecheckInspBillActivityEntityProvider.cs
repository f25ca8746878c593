/*
 * Gives the workflow the RecheckInspBill an activity works on, found through the bill id in the
 * workflow variables JSON.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.QMS.Common;
using CYVIVO.WorkFlow.Base.Common;

namespace CYVIVO.Recheck.RecheckInspBills.WorkFlows
{
    public class RecheckInspBillActivityEntityProvider : IActivityEntityProvider<RecheckInspBill>
    {
        /// <summary>
        /// 自定义实现活动主体对象的取得方法
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var variable = JsonHelper.ToJsonObjectCore<UnqualifiedAuditVariable>(input.VariablesJson);
            // No variables means no existing bill, so a new unsaved bill with a freshly drawn
            // number is returned instead.
            if (variable == null)
            {
                var result = new RecheckInspBill();
                result.No = AppRuntime.Service.Resolve<RecheckInspBillController>().GetRecheckInspBillNo();
                return result;
            }
            // Loads view properties eagerly. A missing bill is a validation error, and the current
            // identity must pass the employee check for the bill's warehouse before the bill is
            // returned.
            var bill = RF.GetById<RecheckInspBill>(variable.BillId, new EagerLoadOptions().LoadWithViewProperty());
            if (bill == null)
                throw new Domain.Validation.ValidationException("无法查询到该单据。".L10N());

            AppRuntime.Service.Resolve<EmployeeAuthController>().CheckEmployeeAuth(AppRuntime.IdentityId, bill.WarehouseId);

            return bill;
        }
    }
}
