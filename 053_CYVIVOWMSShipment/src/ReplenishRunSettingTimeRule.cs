/*
 * Declares an entity rule on ReplenishRunSetting, labelled as a running-period format check, whose
 * Validate override performs no checks.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 运行设置运行时段格式验证规则
    /// </summary>
    [System.ComponentModel.DisplayName("运行时段格式验证")]
    [System.ComponentModel.Description("运行时段格式验证")]
    public class ReplenishRunSettingTimeRule : EntityRule<ReplenishRunSetting>
    {
        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
        }
    }
}
