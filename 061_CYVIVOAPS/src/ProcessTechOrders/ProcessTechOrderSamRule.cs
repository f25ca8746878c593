/*
 * Rule that breaks a ProcessTechOrderSam whose Sam is zero or negative by setting a localized
 * BrokenDescription. It is stricter than the property's MinValue(0), so, for example, Sam = 0
 * fails here.
 */
using CYVIVO;
using CYVIVO.APS.ProductionOrders;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// 制程工艺单工艺定额的标准工时验证
    /// </summary>
    [DisplayName("制程工艺单工艺定额的标准工时验证")]
    [Description("制程工艺单工艺定额必须大于0")]
    public class ProcessTechOrderSamRule : EntityRule<ProcessTechOrderSam>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var p = entity as ProcessTechOrderSam;
            if (p.Sam <= 0)
            {
                e.BrokenDescription = "工艺定额必须大于0!".L10N();
            }
        }
    }
}
