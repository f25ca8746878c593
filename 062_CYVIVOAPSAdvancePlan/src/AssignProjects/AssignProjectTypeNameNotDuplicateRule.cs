/*
 * Runs the same check as the code rule, but keyed on AssignProjectType plus Name: an AssignProject
 * repeating an existing type and name pair fails, with a message quoting the Name and the type.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// 分配方案类型非重复验证规则
    /// </summary>
    [DisplayName("分配方案类型名称非重复验证规则")]
    [Description("名称、类别不能重复")]
    class AssignProjectTypeNameNotDuplicateRule : NotDuplicateRule<AssignProject>
    {
        /// <summary>
        /// 分配方案类型非重复验证规则
        /// </summary>
        public AssignProjectTypeNameNotDuplicateRule()
        : base()
        {
            this.Properties.Add(AssignProject.AssignProjectTypeProperty);
            this.Properties.Add(AssignProject.NameProperty);
            // Scope matches the code rule, so both Initialized and Changed entities get checked.
            this.Scope = CYVIVO.MetaModel.EntityStatusScopes.Initialized | CYVIVO.MetaModel.EntityStatusScopes.Changed;
            this.MessageBuilder = e =>
            {
                var entity = e as AssignProject;
                return $"名称[{entity.Name}]在类别[{entity.AssignProjectType}]已维护，不允许重复维护！";
            };
        }
    }
}
