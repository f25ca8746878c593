/*
 * Blocks deleting a quality classification (ItemCategory) while any inspection group still links
 * to it. It asks InspectionGroupController.InspectionGroupHasQuality and, on a hit, sets a
 * localised broken-rule message naming the category.
 */
namespace CYVIVO.QMS.InspectionGroups
{
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Items;
    using CYVIVO.MetaModel;

    [DisplayName("质量分类删除验证规则"), Description("关联质量分类不能删除")]
    public class ItemNoReferenceRule : EntityRule<ItemCategory>
    {
        public ItemNoReferenceRule()
        {
            // Runs only for entities being deleted. ConnectToDataSource is set because the check
            // queries stored group links.
            this.Scope = EntityStatusScopes.Deleted;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var p = entity as ItemCategory;
            var inspectionGroup = this.Service<InspectionGroupController>();
            var result = inspectionGroup.InspectionGroupHasQuality(p.Id);
            if (result)
                e.BrokenDescription = "质量分类{0}已被检验组引用，不允许删除".L10nFormat(p.Name);
        }
    }
}
