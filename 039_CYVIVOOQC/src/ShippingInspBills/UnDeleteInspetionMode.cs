/*
 * Refuses to delete an inspection mode while a shipping inspection bill uses it. The rule asks the
 * shipping-inspection controller whether any bill has the mode's Id, and runs only for deletes
 * with a data-source connection.
 */
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 检验方式被引用时不允许删除验证
    /// </summary>
    [DisplayName("检验方式规则验证")]
    [Description("检验方式被引用时不允许删除验证")]
    public class UnDeleteInspetionMode : EntityRule<InspectionMode>
    {
        public UnDeleteInspetionMode()
        {
            Scope = EntityStatusScopes.Delete;
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, RuleArgs e)
        {
            var inspectionMode = entity as InspectionMode;

            bool hasShippingMode = AppRuntime.Service
                .Resolve<ShippingInspBillController>()
                .ShipBillHasInspectionMode(inspectionMode.Id);
            // The message names the mode by Name: mode X gives 检验方式X已被成品检验单引用，不允许删除 before
            // localization.
            if (hasShippingMode)
                e.BrokenDescription = "检验方式{0}已被成品检验单引用，不允许删除"
                .L10nFormat(inspectionMode.Name);
        }
    }
}
