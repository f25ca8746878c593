/*
 * Blocks deletion of a fixture task unless its State is New. The rule is scoped to deletes only
 * and is flagged to connect to the data source.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
namespace CYVIVO.EMS.Fixtures
{
    /// <summary>
    /// 工装任务删除验证规则
    /// </summary>
    [DisplayName("工装任务删除验证规则")]
    [Description("工装任务单据状态不是新建不能删除")]
    public class UndeleteFixtureTaskRules : EntityRule<FixtureTask>
    {
        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public UndeleteFixtureTaskRules()
        {
            // Scope limits the rule to deletion, so edits to non-New tasks are not checked here.
            Scope = EntityStatusScopes.Deleted;
            ConnectToDataSource = true;
        }

        /// <summary>
        /// 实现验证
        /// </summary>
        /// <param name="entity">工装任务实体</param>
        /// <param name="e">规则执行参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var obj = entity as FixtureTask;
            // Any state other than New, for example a handled task, sets BrokenDescription, and
            // the delete is reported as broken.
            if (obj.State != FixtureTaskState.New)
            {
                e.BrokenDescription = "工装任务【单据状态】不是【新建】不能删除".L10N();
            }
        }
    }
}
