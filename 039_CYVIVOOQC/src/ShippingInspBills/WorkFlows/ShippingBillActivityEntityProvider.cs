/*
 * Gives the workflow the ShippingInspBill that an activity works on. The input's variables JSON is
 * parsed as an unqualified-audit variable. If that yields null, a new bill with a fresh number
 * from the controller is returned. Otherwise the existing bill is loaded by BillId with view
 * properties, a missing bill raises a ValidationException, and the current user's employee rights
 * for the bill's factory are checked.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.Common;

namespace CYVIVO.OQC.ShippingInspBills.WorkFlows
{
    /// <summary>
    /// 出货检验单获取活动实体提供者。
    /// </summary>
    public class ShippingBillActivityEntityProvider : IActivityEntityProvider<ShippingInspBill>
    {
        /// <summary>
        /// 根据输入参数获取活动实体。
        /// </summary>
        /// <param name="input">活动实体输入参数。</param>
        /// <returns>返回活动实体。</returns>
        public Entity GetActivityEntity(GetActivityEntityInput input)
        {
            // 出货检验不合格品审理
            UnqualifiedAuditVariable data
                = input.VariablesJson.ToJsonObjectCore<UnqualifiedAuditVariable>();

            // 单据
            if (data == null)
            {
                // Only No is filled in, and the bill is not saved here.
                return new ShippingInspBill()
                {
                    No = AppRuntime.Service
                    .Resolve<ShippingInspBillController>()
                    .GetShipInspBillNo()
                };
            }
            // 单据必须存在
            ShippingInspBill bill = RF.GetById<ShippingInspBill>(data.BillId
                , new EagerLoadOptions().LoadWithViewProperty())
                ?? throw new ValidationException("无法查询到该单据。".L10N());

            // 校验当前用户在单据所属工厂的员工权限。
            AppRuntime.Service.Resolve<EmployeeAuthController>()
                .CheckEmployeeAuth(AppRuntime.IdentityId, factoryId: bill.FactoryId);

            // The bill is returned only after CheckEmployeeAuth has been called for the current
            // identity and the bill's FactoryId.
            return bill;
        }
    }
}
