/*
 * Rejects an MsaPlan being added or modified when its analysis dimension is anything other than
 * Linear and no analysis method is set.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Core;
using System.ComponentModel;
using CYVIVO.Domain;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 当分析维度不为线性时，分析方法必录的业务规则
    /// </summary>
    [DisplayName("当分析维度不为线性时，分析方法必录")]
    [Description("当分析维度不为线性时，分析方法必录")]
    public class AnalysisMethodRule : EntityRule<MsaPlan>
    {
        public AnalysisMethodRule()
        {
            // The rule runs only for added or modified plans, and because it reads only the plan's
            // own fields it asks for no data source connection.
            Scope = EntityStatusScopes.Added | EntityStatusScopes.Modified;
            ConnectToDataSource = false;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var msaPlan = entity as MsaPlan;

            // Linear plans may leave the method empty, while Stability, Deviation or Grr plans
            // without one break the rule.
            if (msaPlan.AnalysisDimension != AnalysisDimension.Linear)
            {
                if (msaPlan.AnalysisMethod == null)
                {
                    e.BrokenDescription = "[分析方法]不能为空。".L10nFormat();
                }
            }
        }
    }
}
