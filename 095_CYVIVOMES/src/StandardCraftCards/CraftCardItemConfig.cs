/*
 * Configures CraftCardItem by mapping it and all its properties to its table with phantoms
 * enabled. It also adds a persistence-scope rule forbidding duplicate combinations of card, item
 * and spin plate.
 */
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.MES.StandardCraftCards;
using static System.StringExtension;

namespace CYVIVO.MES.StandardCraftCards
{
	class CraftCardItemConfig : EntityConfig<CraftCardItem>
	{
		protected override void AddValidations(IValidationDeclarer rules)
		{
			base.AddValidations(rules);

			#region 工艺【工艺卡编码】+【版本】+【物料编码】+【喷丝板编码】不可重复
			// Duplicates are judged on the three ids together, so one item may appear twice on the
			// same card only with different spin plates.
			rules.AddRule(new NotDuplicateRule
			{
				Properties =
				{
					CraftCardItem.CraftCardIdProperty,
					CraftCardItem.ItemIdProperty,
					CraftCardItem.SpinPlateIdProperty,
				},
				MessageBuilder = o => L10N("【工艺卡编码】+【版本】+【物料编码】+【喷丝板编码】不可重复")
			}, new RuleMeta { Scope = EntityStatusScopes.PersistenceRules });
			#endregion
		}

		protected override void ConfigMeta()
		{
			Meta.MapTable("CRAFT_CARD_ITEM").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
