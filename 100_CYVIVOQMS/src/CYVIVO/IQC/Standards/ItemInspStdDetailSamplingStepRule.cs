/*
 * When an item inspection standard detail is added under a parent standard, restricts its sampling
 * step by the parent's inspection type. FirstInspection needs a Fixed sampling method, and Pqc may
 * not use Plan. Other types, and details without a parent, pass.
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
    /// 物料检验项目明细首检验证规则
    /// </summary>
    [DisplayName("产品检验标准类型为首检、巡检规则验证")]
    [Description("首检、巡检抽样过程验证")]
    public class ItemInspStdDetailSamplingStepRule : EntityRule<ItemInspectionStandardDetail>
    {
        public ItemInspStdDetailSamplingStepRule()
        {
            Scope = EntityStatusScopes.Adding;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemInspectionStandardDetail itemInspDetail = entity as ItemInspectionStandardDetail;
            
            //非首检和巡检类型的不验证
            if (itemInspDetail.ItemInspection != null)
            {
                ItemInspectionStandard itemInspStd = itemInspDetail.ItemInspection;
                //首检只能是固定抽样
                if (itemInspStd.InspectionType == InspectionType.FirstInspection
                    && itemInspDetail.SamplingStep?.SamplingMethod != SamplingMethod.Fixed)
                {
                    // With no SamplingStep the method is null, which is not Fixed, so a
                    // FirstInspection detail lacking a step fails here.
                    e.BrokenDescription = "首检的抽样过程只能是固定抽样".L10nFormat();
                }

                //巡检禁止抽样方案
                if (itemInspStd.InspectionType == InspectionType.Pqc
                    && itemInspDetail.SamplingStep?.SamplingMethod == SamplingMethod.Plan)
                {
                    // A Pqc detail without a step compares null with Plan and passes; the type can
                    // match only one of the two checks.
                    e.BrokenDescription = "巡检的抽样过程不能是抽样方案".L10nFormat();
                }
            }
        }
    }
}
