/*
 * Requires every detail of a category inspection standard to carry a ProcessId when
 * InspectionTypeController's IsPqcInspType returns true for the standard's inspection type. The
 * message names that type's label.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.SamplingPlans;
using System.Linq;
using CYVIVO.Resources;
using CYVIVO.MetaModel;
using CYVIVO.QMS.InspectionTypes;
using CYVIVO.Services;
using CYVIVO.Core.Common;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// Description:过程检验时，项目明细的工序为必输
    /// </summary>
    [DisplayName("过程检验标准的工序字段不能为空验证规则")]
    [Description("过程检验标准的工序字段不能为空")]
    public class ProcessRequiredCategoryInspectionRull : EntityRule<CategoryInspectionStandard>
    {
        public ProcessRequiredCategoryInspectionRull()
        {
            // No Scope is assigned here, so the rule runs under the scope EntityRule starts with.
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CategoryInspectionStandard categoryInspection = entity as CategoryInspectionStandard;
            // A standard with no InspectionType, or one whose type IsPqcInspType rejects, passes
            // without its details being read.
            if (categoryInspection.InspectionType.HasValue && AppRuntime.Service.Resolve<InspectionTypeController>().IsPqcInspType(categoryInspection.InspectionType.Value))
            {
                // Called with false before DetailList is read, so the Any check below works on the
                // child details this call makes available.
                categoryInspection.GetAllChildData<CategoryInspectionStandard, CategoryInspectionDetail>(false);

                if (categoryInspection.DetailList.Any(p => !p.ProcessId.HasValue))
                {
                    e.BrokenDescription = "过程检验标准[{0}]的项目工序字段不能为空".L10nFormat(
                        categoryInspection.InspectionType.Value.ToLabel());
                }
            }
        }
    }
}
