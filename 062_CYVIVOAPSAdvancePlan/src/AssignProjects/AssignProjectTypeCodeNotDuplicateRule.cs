/*
 * Rejects an AssignProject whose pair of AssignProjectType and Code already exists. The
 * constructor adds both properties to the NotDuplicateRule key list, and the failure message
 * reports the entity's Code and type.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// 分配方案类型非重复验证规则
    /// </summary>
    [DisplayName("分配方案类型编码非重复验证规则")]
    [Description("编码、类别不能重复")]
    class AssignProjectTypeCodeNotDuplicateRule : NotDuplicateRule<AssignProject>
    {
        /// <summary>
        /// 分配方案类型非重复验证规则
        /// </summary>
        public AssignProjectTypeCodeNotDuplicateRule()
        : base()
        {
            this.Properties.Add(AssignProject.AssignProjectTypeProperty);
            this.Properties.Add(AssignProject.CodeProperty);
            // The two status scopes are OR-ed as flags, so the check covers entities in either
            // status.
            this.Scope = CYVIVO.MetaModel.EntityStatusScopes.Initialized | CYVIVO.MetaModel.EntityStatusScopes.Changed; 
            this.MessageBuilder = e =>
                {
                    var entity = e as AssignProject;
                    return $"编码[{entity.Code}]在类别[{entity.AssignProjectType}]已维护，不允许重复维护！";
                };
        }
    }
}
