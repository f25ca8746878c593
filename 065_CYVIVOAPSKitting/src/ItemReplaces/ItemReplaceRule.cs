/*
 * Validates ItemReplace on insert and update. ItemReplaceRule bounds MaxItemCount.
 * ItemReplaceNotDuplicateRule asks ItemReplaceService whether the plant, customer, product, item
 * and extended-property combination already exists, passing the rule's own Id along with it.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary> 
    /// 物料替代规则的实体验证规则。
    /// </summary>
    [System.ComponentModel.Description("物料替代规则的实体验证规则")]
    [System.ComponentModel.DisplayName("物料替代规则的实体验证规则")]
    public class ItemReplaceRule : EntityRule<ItemReplace>
    {
        public ItemReplaceRule()
        {
            this.Scope = EntityStatusScopes.Insert | EntityStatusScopes.Update;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemReplace target = entity as ItemReplace;
            // Null skips the check and 0 passes; for example, -1 sets the broken description.
            if (target.MaxItemCount != null && target.MaxItemCount < 0)
            {
                e.BrokenDescription = StringExtension.L10N("替代物料款数要大于等于0的整数");
            }
        }
    }
    
    /// <summary> 
    /// 工厂、客户、产品、物料及扩展属性的组合不能重复
    /// </summary>
    [System.ComponentModel.Description("工厂、客户、产品、物料及扩展属性的组合不能重复")]
    [System.ComponentModel.DisplayName("工厂、客户、产品、物料及扩展属性的组合不能重复")]
    public class ItemReplaceNotDuplicateRule : EntityRule<ItemReplace>
    {
        public ItemReplaceNotDuplicateRule()
        {
            this.Scope = EntityStatusScopes.Insert | EntityStatusScopes.Update;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemReplace target = (entity as ItemReplace);
            // The nullable plant, customer and product ids are passed as they are, null included.
            // ItemExtPropName and the limits are not part of the key, and the service's boolean
            // answer alone decides whether the rule breaks.
            var isExist = AppRuntime.Service.Resolve<ItemReplaceService>().IsExistsItemReplace(target.Id, target.PlantId, target.CustomerId, target.ProductId, target.ItemId, target.ItemExtProp);
            if (isExist)
            {
                e.BrokenDescription = StringExtension.L10N("工厂、客户、产品、物料及扩展属性的组合不能重复");
            }
        }
    }
}
