/*
 * Rejects a fixture task detail whose pair of task id and fixture model id matches an existing
 * detail. A model may still appear under different tasks. The error message names the duplicated
 * model.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.EMS.Fixtures
{
    /// <summary>
    /// 工装任务明细验证规则
    /// </summary>
    [DisplayName("工装任务明细验证规则")]
    [Description("工装任务明细不能重复")]
    public class NotDuplicateFixtureModel : NotDuplicateRule<FixtureTaskDetail>
    {
        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public NotDuplicateFixtureModel()
        {   
            // Both properties together form the uniqueness key; with only the model id, the same
            // model could not appear on two tasks.
            Properties.Add(FixtureTaskDetail.FixtureTaskIdProperty);
            Properties.Add(FixtureTaskDetail.FixtureModelIdProperty);
            MessageBuilder = e =>
            {
                FixtureTaskDetail obj = e as FixtureTaskDetail;
                // Reads the model through the FixtureModel reference and puts its Name into the
                // localized message.
                return "已存在工装型号[{0}]的工装任务明细".L10nFormat(obj.FixtureModel.Name);
            };
        }

    }
}
