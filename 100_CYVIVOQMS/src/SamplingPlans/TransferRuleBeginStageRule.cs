/*
 * Validates on add and update that a transfer rule has at least one begin-stage detail, counting
 * both the details held on the entity and those SamplingPlanController returns for the rule id and
 * the held detail ids.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 是否初始检验验证规则。
    /// </summary>
    [DisplayName("转移规则验证")]
    [Description("转移规则明细至少勾选一个初始阶段验证")]
    public class TransferRuleBeginStageRule : Domain.Validation.EntityRule<TransferRule>
    {
        public TransferRuleBeginStageRule()
        {
            Scope = MetaModel.EntityStatusScopes.Add | MetaModel.EntityStatusScopes.Update;
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var model = entity as TransferRule;
            List<double> ids = new List<double>();
            var beginStageList = model.TransferRuleDetailList.Where(p => p.IsBeginStage);
            foreach (var item in model.TransferRuleDetailList)
            {
                ids.Add(item.Id);
            }
            var beginStages = AppRuntime.Service.Resolve<SamplingPlanController>().GetTransferRuleDetails(model.Id, ids);
            // The sum is zero only when neither source has a begin stage; for example, two held
            // details both unchecked and no rows returned fail the rule.
            var count = beginStages.Count() + beginStageList.Count();
            if (count == 0)
            {
                e.BrokenDescription = "转移规则{0}至要勾选一个初始阶段".L10nFormat(model.Code);
            }
        }
    }
}
