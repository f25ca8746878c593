/*
 * Supplies the ResidentBill that a workflow activity works on, chosen from the activity's JSON
 * variables.
 */
using CYVIVO.Core.Common;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.IQC.ResidentBills;
using CYVIVO.QMS.Common;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.Domain;

namespace CYVIVO.IQC.ResidentBills.WorkFlows
{
    /// <summary>
    /// 驻厂检验单的活动实体提供器。
    /// </summary>
    public class ResidentBillActivityEntityProvider : IActivityEntityProvider<ResidentBill>
    {
        /// <summary>
        /// 根据活动环境信息返回相应的活动实体。
        /// </summary>
        /// <param name="input">活动环境信息。</param>
        /// <returns>活动实体。</returns>
        public Domain.Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var variable = input.VariablesJson.ToJsonObjectCore<UnqualifiedAuditVariable>();
            // When the variables deserialize to null, a new bill is returned carrying a number
            // generated by ResidentBillController.
            if (variable == null)
            {
                return new ResidentBill { No = AppRuntime.Service.Resolve<ResidentBillController>().GetResidentBillNo() };
            }

            // An existing bill is loaded by BillId with its view properties. A missing bill raises
            // a ValidationException, and the bill is returned only after the current identity
            // passes the employee authorization check for the bill's warehouse.
            var entity = RF.GetById<ResidentBill>(variable.BillId, new Domain.EagerLoadOptions().LoadWithViewProperty());
            if (entity == null)
                throw new Domain.Validation.ValidationException("无法查询到该单据。".L10N());
            AppRuntime.Service.Resolve<EmployeeAuthController>().CheckEmployeeAuth(AppRuntime.IdentityId, entity.WarehouseId);

            return entity;
        }
    }
}
