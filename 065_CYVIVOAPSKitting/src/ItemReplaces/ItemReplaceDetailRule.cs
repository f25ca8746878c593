/*
 * Validates ItemReplaceDetail rows on insert and update. ItemReplaceDetailRule checks that the
 * rate is positive and rejects a row that names its parent's own item.
 * ItemReplaceDetailNotDuplicateRule rejects a second row with the same item under the same parent.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    /// <summary> 
    /// 物料替代规则明细的实体验证规则。
    /// </summary>
    [System.ComponentModel.Description("物料替代规则明细的实体验证规则")]
    [System.ComponentModel.DisplayName("物料替代规则明细的实体验证规则")]
    public class ItemReplaceDetailRule : EntityRule<ItemReplaceDetail>
    {
        public ItemReplaceDetailRule()
        {
            this.Scope = EntityStatusScopes.Insert | EntityStatusScopes.Update;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemReplaceDetail target = entity as ItemReplaceDetail;
            if (target.ReplaceRate <= 0)
            {
                e.BrokenDescription = StringExtension.L10N("替代系数要大于0");
            }
            
            // Both checks write the same BrokenDescription, so when the rate and the item both
            // fail, only this later message remains.
            if (target.ItemId == target.ItemReplace.ItemId)
            {
                e.BrokenDescription = StringExtension.L10N("替代料不可以是自身的物料");
            }
        }
    }
    
    /// <summary> 
    /// 物料替代规则的物料不能重复
    /// </summary>
    [System.ComponentModel.Description("物料替代规则的物料不能重复")]
    [System.ComponentModel.DisplayName("物料替代规则的物料不能重复")]
    public class ItemReplaceDetailNotDuplicateRule : NotDuplicateRule<ItemReplaceDetail>
    {
        public ItemReplaceDetailNotDuplicateRule()
        {
            // Uniqueness is on the pair, so the same replacement item may appear under different
            // parent rules.
            this.Properties.Add(ItemReplaceDetail.ItemIdProperty);
            this.Properties.Add(ItemReplaceDetail.ItemReplaceIdProperty);
            this.Scope = EntityStatusScopes.Insert | EntityStatusScopes.Update;
            
            // The message shows the duplicate row's item code first and the parent rule's item
            // code second, both read through references.
            this.MessageBuilder = e => {
                
                ItemReplaceDetail target = e as ItemReplaceDetail;
                return StringExtension.L10nFormat("物料[{0}]在物料[{1}]的替代规则明细中不能重复!", target.Item.Code, target.ItemReplace.Item.Code);
            };
        }
    }
}
