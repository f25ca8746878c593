/*
 * Validates a definition's layer conditions on save. At least one must exist and each needs a
 * name; at most one may have ConditionType Code, and at most one may have ConditionType Project.
 * Only one message is reported, and a blank name stops further checks.
 */
namespace CYVIVO.SPC.ControlChartDefinitions
{
    using Domain;
    using System;
    using Domain.Validation;
    using MetaModel;
    using System.ComponentModel;
    using CYVIVO.Resources;
using CYVIVO.Core.Common;
    using System.Linq;

    /// <summary>
    /// 控制图定义保存验证规则： 层别条件.
    /// </summary>
    [DisplayName("控制图定义保存验证规则"), Description("控制图定义中必须配置层别条件")]
    public class ControlChartLayerConditionRules : EntityRule<ControlChartDefinition>
    {
        /// <summary>
        /// Initializes a new instance of the ControlChartLayerConditionRules class.
        /// </summary>
        public ControlChartLayerConditionRules()
        {
            Scope = EntityStatusScopes.Modified;
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="e">The RuleArgs.</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var ent = entity as ControlChartDefinition;
            // An empty list sets the message but does not return. The later checks find nothing to
            // count, so this message stands.
            if (ent.LayerConditionList.Count == 0) e.BrokenDescription = "必须配置层别条件".L10N();

            foreach (var cond in ent.LayerConditionList)
            {
                if (string.IsNullOrEmpty(cond.Name))
                {
                    e.BrokenDescription = "层别条件字段名称不能为空".L10N();
                    return;
                }
            }

            ent.GetAllChildData<ControlChartDefinition, LayerCondition>(false);
            // Code duplicates are checked first, so when both kinds repeat only the Code message
            // is set. Example: two Code conditions plus two Project conditions report the Code
            // message.
            if (ent.LayerConditionList.Count(p=>p.ConditionType == ConditionType.Code) >1)
            {
                e.BrokenDescription = "层别条件最多只能有一个查询标识为编码的条件".L10N();
            }
            else if (ent.LayerConditionList.Count(p => p.ConditionType == ConditionType.Project)>1)
            {
                e.BrokenDescription = "层别条件最多只能有一个查询标识为项目名称的条件".L10N();
            }
        }
    }
}
