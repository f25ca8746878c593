/*
 * Validates a new link between an inspection group and an item category, and queries the data
 * source to do so. First, the category must be in the list of small categories of WorkBench type.
 * Second, no existing link may already use the category for the group's inspection type. The first
 * check that fails sets BrokenDescription, and the rule then stops.
 */
using System.ComponentModel;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items; 
using CYVIVO.Items.Items;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.QMS.InspectionGroups
{
    [DisplayName("检验组关联质量分类的质量分类校验")]
    [Description("质量分类要求是最底层的质量分类")]
    public class ItemCategoryLowestRule : EntityRule<InspectGroupItemCategory>
    {
        public ItemCategoryLowestRule()
        {
            // Runs only when a relation is added, not when an existing one is changed.
            Scope = EntityStatusScopes.Add;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            InspectGroupItemCategory relation = entity as InspectGroupItemCategory;
            ItemController itemController = AppRuntime.Service.Resolve<ItemController>();

            //物料质量分类
            bool result = itemController.GetItemSmallCategory(CategoryType.WorkBench, null, null, null).Any(p => p.Id == relation.ItemCategoryId);
            if (!result)
            {
                e.BrokenDescription = "质量分类[{0}]不是最低层级，请选择质量分类的最低层级。".L10nFormat(relation.ItemCategory.Code);
                return;
            }

            //相同检验类型的质量分类不允许重复
            InspectionGroup inspectionGroup = relation.InspectionGroup;
            // A relation with no group skips the duplicate check and passes.
            if (inspectionGroup == null) return;
            InspectionGroupController controller = AppRuntime.Service.Resolve<InspectionGroupController>();
            // Any positive count from the controller for this inspection type and category breaks
            // the rule.
            int count = controller.GetQualityCategory(inspectionGroup.InspectionType.Value, relation.ItemCategoryId);
            if (count > 0)
            {
                e.BrokenDescription = "相同检验类型的质量分类不允许重复".L10N();
            }
        }
    }
}
