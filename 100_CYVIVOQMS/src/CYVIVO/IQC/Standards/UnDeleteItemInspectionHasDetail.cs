/*
 * Blocks deleting an item inspection standard while its ItemDetailList holds any detail.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Standards;
using CYVIVO.Resources;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 不允许删除物料检验标准如果下面有检验项目明细
    /// </summary>
    [Description("物料检验标准下面有检验项目明细时不允许删除验证")]
    [DisplayName("物料检验标准规则验证")]
    public class UnDeleteItemInspectionHasDetail : EntityRule<ItemInspectionStandard>
    {
        public UnDeleteItemInspectionHasDetail()
        {
            Scope = EntityStatusScopes.Deleted;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemInspectionStandard itemStandard = entity as ItemInspectionStandard;
            // A Count of zero allows the deletion; any detail left in the list blocks it.
            if (itemStandard.ItemDetailList.Count > 0)
            {
                e.BrokenDescription = "物料检验标准下面有检验项目明细时不允许删除验证".L10N();
            }
        }
    }
}
