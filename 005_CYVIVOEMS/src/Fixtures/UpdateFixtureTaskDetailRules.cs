/*
 * Requires every fixture task detail to have a positive quantity. The rule runs when a detail is
 * created or modified. It sets a localized broken description when Qty is 0 or less.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.EMS.Fixtures
{
    /// <summary>
    /// 工装任务明细验证规则
    /// </summary>
    [DisplayName("工装任务数量大于0验证规则")]
    [Description("工装任务数量大于0验证规则")]
    public class UpdateFixtureTaskDetailRules : EntityRule<FixtureTaskDetail>
    {
        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public UpdateFixtureTaskDetailRules()
        {
            // The flags are combined with OR, so the rule runs for new details and for edited
            // ones, but not on delete.
            Scope = EntityStatusScopes.Created | EntityStatusScopes.Modified;
            ConnectToDataSource = true;
        }

        /// <summary>
        /// 实现验证
        /// </summary>
        /// <param name="entity">工装任务明细实体</param>
        /// <param name="e">规则执行参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var obj = entity as FixtureTaskDetail;
            // Zero counts as invalid too: a Qty of 0 or -1 breaks the rule, while 1 passes.
            if (obj.Qty <= 0)
            {
                e.BrokenDescription = "工装任务明细【数量】必须大于0".L10N();
            }
        }
    }
}
