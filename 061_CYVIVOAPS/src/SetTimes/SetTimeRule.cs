/*
 * Validates a SetTime before workflow invocation. It rejects rules whose front and behind objects
 * are both the text "NULL", or are two different markers among "*", "!" and "=".
 */
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.APS.SetTimes
{
    [DisplayName("设置时间规则表验证规则")]
    [Description("前对象后对象不能同时为空")]
    public class SetTimeRule : EntityRule<SetTime>
    {
        public SetTimeRule()
        {
            Scope = CYVIVO.MetaModel.EntityStatusScopes.BeforeInvokeWorkflow;
        }

        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            var setTime = entity as SetTime;
            if (setTime.FrontObject == "NULL" && setTime.BehindObject == "NULL")
            {
                e.BrokenDescription = "前后对象不能同时为空".L10N();
            }
            List<string> logicLabel = new List<string>() { "*", "!", "=" };
            // Equal markers such as "*" and "*" pass, while "*" with "=" fails. If both checks
            // fail, this later assignment replaces the first message.
            if (logicLabel.Contains(setTime.FrontObject) && logicLabel.Contains(setTime.BehindObject) && setTime.FrontObject != setTime.BehindObject)
            {
                e.BrokenDescription = "前后对象“*”、“！”、“=”不可混用".L10N();
            }
        }
    }
}
