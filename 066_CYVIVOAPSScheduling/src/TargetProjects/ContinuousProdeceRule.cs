/*
 * Rejects a continuous-production record whose factory, process tech and continuation parameter
 * match an existing record. It queries TargetProjectController for records with that combination
 * and compares the record against the first match.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.APS.Scheduling.TargetProjects
{
    /// <summary>
    /// 连续生产参数非重复验证
    /// </summary>
    [DisplayName("连续生产参数非重复验证")]
    [Description("连续生产参数非重复验证")]
    public class ContinuousProdeceRule : EntityRule<ContinuousProduce>
    {

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ContinuousProduce continuous = entity as ContinuousProduce;
            ContinuousProduce continuousCheck = AppRuntime.Service.Resolve<TargetProjectController>().GetContinuousProduceList(continuous.FactoryId, continuous.ProcessTechId, continuous.ContinueParam).FirstOrDefault();
            if (continuousCheck != null)
            {
                // Same Id means the match is this record itself, e.g. re-saving record 10 finds
                // record 10, so the check passes.
                if (continuous.Id == continuousCheck.Id)
                {
                    return;
                }
                // Only a changed entity is flagged; an unchanged record that matches another
                // record's combination raises no error.
                if (continuous.IsDirty)
                {
                    e.BrokenDescription = "工厂、制程、连续生产参数不允许完全相同!".L10N();
                }
            }
        }
    }
}
