/*
 * When a category inspection detail is added, looks up the stored category standard matching its
 * parent's inspection type, quality category, version and customer. It rejects the detail if that
 * standard already holds a detail with the same inspection mode and name.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.QMS.Standards;
using CYVIVO.Services;
using CYVIVO.Utils;
using System.ComponentModel;
using System.Linq;
using CYVIVO.MetaModel;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 物料检验项目明细规则
    /// </summary>
    [DisplayName("分类检验项目明细规则验证")]
    [Description("同一检验类型同一质量分类同一版本的检验项目不能相同")]
    public class CategoryInspStandardDetailRule : EntityRule<CategoryInspectionDetail>
    {
        public CategoryInspStandardDetailRule()
        {
            Scope = EntityStatusScopes.Adding;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            //当前项目被添加到哪个物料检验中
            CategoryInspectionDetail detail = entity as CategoryInspectionDetail;
            CategoryInspectionStandard ins = detail.CategoryInspection;
            if (ins == null)
                return;

            // InspectionType and QualityCategoryId are read with .Value, so the parent must have
            // both set. Only the first matching standard is examined.
            CategoryInspectionStandard item = AppRuntime.Service.Resolve<StandardsController>().GetCategoryStandardsByCustomer(ins.InspectionType.Value, ins.QualityCategoryId.Value, ins.Version, ins.CustomerId).FirstOrDefault();
            if (item == null)
                return;

            // A clash needs both fields equal: an existing mode 3 detail named X blocks a new mode
            // 3 X, but a new mode 4 X passes.
            if (item.DetailList.Any(p => p.InspectionModeId == detail.InspectionModeId && p.Name == detail.Name))
            {
                e.BrokenDescription = "检验类型 {0} 质量分类 {1} 版本号 {2} 的检验标准在相同检验方式下已经存在检验项目 {3}".L10nFormat(
                EnumViewModel.EnumToLabel(item.InspectionType), item.QualityCategory.Name, item.Version, detail.Name);
            }
        }
    }
}
