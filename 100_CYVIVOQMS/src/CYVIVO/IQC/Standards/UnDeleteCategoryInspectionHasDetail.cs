/*
 * Blocks deleting a category inspection standard while its DetailList holds any detail.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.QMS.Standards;
using CYVIVO.Resources;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 不允许删除分类检验标准如果下面有检验项目明细
    /// </summary>
    [Description("分类检验标准下面有检验项目明细时不允许删除验证")]
    [DisplayName("分类检验标准规则验证")]
    public class UnDeleteCategoryInspectionHasDetail : EntityRule<CategoryInspectionStandard>
    {
        public UnDeleteCategoryInspectionHasDetail()
        {
            Scope = EntityStatusScopes.Deleted;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CategoryInspectionStandard categoryInspection = entity as CategoryInspectionStandard;
            // Only an empty DetailList lets the deletion through; a single detail is enough to
            // block it.
            if (categoryInspection.DetailList.Count > 0)
            {
                e.BrokenDescription = "分类检验标准下面有检验项目明细时不允许删除".L10N();
            }
        }
    }
}
