/*
 * Blocks deleting an item while StandardsController reports any item inspection standard linked to
 * its Id, naming the item's Code in the message.
 */
using CYVIVO.Core.Items;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Standards;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 物料被引用不能删除
    /// </summary>
    [DisplayName("物料删除验证规则")]
    [Description("关联物料不能删除")]
    public class ItemNoReferenceStandardsRule : EntityRule<Item>
    {
        public ItemNoReferenceStandardsRule()
        {
            Scope = EntityStatusScopes.Deleted;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Item item = entity as Item;
            // Only the Count of the returned collection matters; zero links lets the deletion
            // through.
            if (AppRuntime.Service.Resolve<StandardsController>().ItemInspectionStandardHasItem(item.Id).Count > 0)
                e.BrokenDescription = "物料[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code, "物料检验标准");
        }
    }
}
