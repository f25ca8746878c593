/*
 * Blocks deleting a sampling step that is still referenced. It checks category inspection details
 * first and then inspection standard details, each through StandardsController.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 抽样编码被引用不能删除
    /// </summary>
    [DisplayName("抽样编码删除验证规则")]
    [Description("关联抽样编码不能删除")]
    public class SamplingCodeNoReferenceStandardsRule : EntityRule<SamplingStep>
    {
        public SamplingCodeNoReferenceStandardsRule()
        {
            Scope = EntityStatusScopes.Deleted;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            SamplingStep samplingStep = entity as SamplingStep;
            if (AppRuntime.Service.Resolve<StandardsController>().GetCategoryInspectionDetails(samplingStep.Id).Count > 0)
                e.BrokenDescription = "不能删除，抽样过程被分类检验项目关联".L10N();
            // Both checks run even after the first fails. A step referenced by both kinds of
            // detail therefore ends with the second message assigned last.
            if (AppRuntime.Service.Resolve<StandardsController>().GetInspectionStandardDetails(samplingStep.Id).Count > 0)
                e.BrokenDescription = "不能删除，抽样过程被检验标准项目关联".L10N();
        }
    }
}
