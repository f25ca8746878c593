/*
 * Requires every detail of an item inspection standard to carry a ProcessId when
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
    public class ProcessRequiredItemInspectionRull : EntityRule<ItemInspectionStandard>
    {
        public ProcessRequiredItemInspectionRull()
        {
            // No Scope is assigned, so the rule runs under the scope EntityRule starts with.
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemInspectionStandard itemInspection = entity as ItemInspectionStandard;
            // A standard lacking an InspectionType, or with a type IsPqcInspType rejects, passes
            // without its details being examined.
            if (itemInspection.InspectionType.HasValue && AppRuntime.Service.Resolve<InspectionTypeController>().IsPqcInspType(itemInspection.InspectionType.Value))
            {
                // Runs with false before ItemDetailList is read, so the check below sees the child
                // details this call makes available.
                itemInspection.GetAllChildData<ItemInspectionStandard, ItemInspectionStandardDetail>(false);

                if (itemInspection.ItemDetailList.Any(p => !p.ProcessId.HasValue))
                {
                    e.BrokenDescription = "过程检验标准[{0}]的项目工序字段不能为空".L10nFormat(
                        itemInspection.InspectionType.Value.ToLabel());
                }
            }
        }
    }
}
