/*
 * Validation rule that marks a quota broken when its Sam is zero or negative.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.ProcessTechs;
namespace CYVIVO.APS.ProcessTechs
{
    /// <summary>
	/// 验证设计
	/// </summary>
    [DisplayName("工艺定额不能为负数验证")]
    [Description("工艺定额不能为负数")]
    public class ProcessTechSamRule : EntityRule<ProcessTechSam>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var processTechSam = entity as ProcessTechSam;
            // 0 fails and 0.5 passes, which is stricter than the MinValue(0) attribute on
            // SamProperty.
            if (processTechSam.Sam <= 0)
            {
                e.BrokenDescription = "工艺定额必须大于0!".L10N();
            }
        }
    }
}
