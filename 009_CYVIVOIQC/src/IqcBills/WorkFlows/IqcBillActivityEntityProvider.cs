/*
 * Supplies the IqcBill that a workflow step works on. When there are no variables, it starts a new
 * unsaved bill that carries a fresh number. Otherwise it loads the bill named in the variables and
 * checks the current identity's rights on that bill's warehouse.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Core.Common;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;

namespace CYVIVO.IQC.IqcBills.WorkFlows
{
    /// <summary>
    /// 不合格品处理流程，获取流程数据提供者
    /// </summary>
    public class IqcBillActivityEntityProvider : IActivityEntityProvider<IqcBill>
    {
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            var variable = input.VariablesJson.ToJsonObjectCore<UnqualifiedAuditVariable>();
            if (variable == null)//流程开启的第一步，启动流程
            {
                return new IqcBill { No = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillNo() };
            }
            else
            {
                // Eager-loads view properties. A missing bill raises a localized
                // ValidationException instead of returning null.
                var entity = RF.GetById<IqcBill>(variable.BillId, new EagerLoadOptions().LoadWithViewProperty());
                if (entity == null) throw new ValidationException("无法查询到该单据。".L10N());
                // The warehouse check runs before the bill is returned, so an unauthorised caller
                // never receives the entity.
                AppRuntime.Service.Resolve<CYVIVO.QMS.Common.EmployeeAuthController>().CheckEmployeeAuth(AppRuntime.IdentityId, entity.WarehouseId);
                return entity;
            }
        }
    }
}
