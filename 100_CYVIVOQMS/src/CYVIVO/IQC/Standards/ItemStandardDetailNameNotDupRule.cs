/*
 * On adding or updating an item inspection standard detail, asks StandardsController whether the
 * same inspection item name is already maintained. If so, it rejects the detail with a message
 * naming it.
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
    /// 物料检验标准检验项目规则
    /// </summary>
    [DisplayName("物料检验标准检验项目规则验证")]
    [Description("物料标准明细列表中的检验项目不能与分类标准中项目重复")]
    public class ItemStandardDetailNameNotDupRule : EntityRule<ItemInspectionStandardDetail>
    {
        public ItemStandardDetailNameNotDupRule()
        {
            Scope = EntityStatusScopes.Adding | EntityStatusScopes.Updated;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemInspectionStandardDetail insDetail = entity as ItemInspectionStandardDetail;
            // The whole comparison is handed to HasSameInspItemName with the full detail; this
            // rule only turns a true result into the message.
            bool hasSameDetail = AppRuntime.Service.Resolve<StandardsController>().HasSameInspItemName(insDetail);

            if (hasSameDetail)
            {
                e.BrokenDescription =
                   "分类检验标准中已维护检验项目{0}".L10nFormat(insDetail.Name);
            }
        }
    }
}
