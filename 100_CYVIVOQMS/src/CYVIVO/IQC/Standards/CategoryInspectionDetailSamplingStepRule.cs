/*
 * When a category inspection detail is added under a parent standard, restricts its sampling step
 * by the parent's inspection type. FirstInspection needs a Fixed sampling method, and Pqc may not
 * use Plan. Other types, and details without a parent, pass.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.QMS.Standards;
using CYVIVO.Core.Inspections;
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.QMS.SamplingPlans;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 分类检验项目明细首检验证规则
    /// </summary>
    [DisplayName("产品检验标准类型为首检、巡检规则验证")]
    [Description("首检、巡检抽样过程验证")]
    public class CategoryInspectionDetailSamplingStepRule : EntityRule<CategoryInspectionDetail>
    {
        public CategoryInspectionDetailSamplingStepRule()
        {
            Scope = EntityStatusScopes.Adding;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CategoryInspectionDetail categoryInspDetail = entity as CategoryInspectionDetail;
            
            //非首检和巡检类型的不验证
            if (categoryInspDetail.CategoryInspection != null)
            {
                CategoryInspectionStandard categoryStd = categoryInspDetail.CategoryInspection;
                //首检只能是固定抽样
                if (categoryStd.InspectionType == InspectionType.FirstInspection
                    && categoryInspDetail.SamplingStep?.SamplingMethod != SamplingMethod.Fixed)
                {
                    // A detail with no SamplingStep yields a null method, which differs from
                    // Fixed, so under FirstInspection a missing step fails too.
                    e.BrokenDescription = "首检的抽样过程只能是固定抽样".L10nFormat();
                }

                //巡检禁止抽样方案
                if (categoryStd.InspectionType == InspectionType.Pqc
                    && categoryInspDetail.SamplingStep?.SamplingMethod == SamplingMethod.Plan)
                {
                    // Under Pqc a missing step compares null with Plan and passes. Only one of the
                    // two checks can fire, since the type matches at most one of them.
                    e.BrokenDescription = "巡检的抽样过程不能是抽样方案".L10nFormat();
                }
            }
        }
    }
}
