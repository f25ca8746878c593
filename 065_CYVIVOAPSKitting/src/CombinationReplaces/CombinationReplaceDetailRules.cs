/*
 * Defines two validation rules for combination replace detail rows, and each applies only to new
 * or modified rows. One rejects a row whose main item equals its replacement item. The other
 * rejects rows that repeat the same group, main item, replacement item and parent rule.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.CombinationReplaces 
{
    /// <summary>
    /// 替代料和主料不可一致规则
    /// </summary>
    [DisplayName("替代料和主料不可一致规则")]
    [Description("替代料和主料不可一致规则")]
	public class CombinationReplaceDetailRule : EntityRule<CombinationReplaceDetail>
	{
		public CombinationReplaceDetailRule()
		{
			Scope = EntityStatusScopes.Modified | EntityStatusScopes.New;
		}

		protected override void Validate(IEntity entity, RuleArgs e)
		{
            CombinationReplaceDetail bo = entity as CombinationReplaceDetail;

            // Only the ids are compared, so id 5 as both item and replacement breaks the rule
            // whatever the extended property values are.
            if(bo.ItemId == bo.ReplaceItemId)
            {
                e.BrokenDescription = "替代料不可以是自身的物料".L10N();
            }
        }


    }

    /// <summary>
    /// 组合替代规则明细不能重复
    /// </summary>
    [DisplayName("组合替代规则明细不能重复")]
    [Description("组合替代规则明细不能重复")]
    public class CombinationReplaceDetailNotDuplicateRule : NotDuplicateRule<CombinationReplaceDetail>
	{
		public CombinationReplaceDetailNotDuplicateRule()
		{
			// CombinationReplaceId is part of the key, so the same group and item pair may repeat
			// under different parent rules.
			Properties.Add(CombinationReplaceDetail.CombinationGroupProperty);
			Properties.Add(CombinationReplaceDetail.ItemIdProperty);
			Properties.Add(CombinationReplaceDetail.ReplaceItemIdProperty);
            Properties.Add(CombinationReplaceDetail.CombinationReplaceIdProperty);
            Scope = EntityStatusScopes.Modified | EntityStatusScopes.New;

            MessageBuilder = e =>
            {
                var data = e as CombinationReplaceDetail;
                return "组合[{0}]、主物料[{1}]、替代物料[{2}]的组合替代规则明细出现重复!".L10nFormat(data.CombinationGroup, data.Item.Name, data.ReplaceItem.Name);
            };
        }
	}
}
