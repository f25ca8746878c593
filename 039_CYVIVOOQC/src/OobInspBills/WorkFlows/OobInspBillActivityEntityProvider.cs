/*
 * Supplies the entity a workflow activity works on for outbound inspection bills. It returns
 * either a new bill or an existing one, depending on the workflow variables JSON.
 */
using CYVIVO.Core.Common;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.QMS.Common;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.OQC.OobInspBills.WorkFlows
{
    /// <summary>出货检单验活动实体提供者。</summary>
    public class OobInspBillActivityEntityProvider : IActivityEntityProvider<OobInspBill>
    {
        /// <summary>
        /// 获取实例。
        /// </summary>
        /// <param name="input">输入参数。</param>
        /// <returns>实例。</returns>
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var uaVar = input.VariablesJson.ToJsonObjectCore<UnqualifiedAuditVariable>();
            // When the variables are absent, it returns a new bill object carrying only a freshly
            // generated number, and no auth check runs.
            if (uaVar == null)
            {
                return new OobInspBill { No = this.Resolve<OobInspBillController>().GetOobInspBillNo() };
            }

            var bill = RF.GetById<OobInspBill>(uaVar.BillId, new EagerLoadOptions().LoadWithViewProperty());
            if (bill == null)
                throw new ValidationException("无法查询到该单据。".L10N());
            // Auth is checked only for a bill that was found, against the current identity and the
            // bill's warehouse.
            this.Resolve<EmployeeAuthController>().CheckEmployeeAuth(AppRuntime.IdentityId, bill.WarehouseId);
            return bill;
        }
    }
}
