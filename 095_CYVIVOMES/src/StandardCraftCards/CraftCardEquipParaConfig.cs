/*
 * Configures CraftCardEquPara by adding a persistence-scope rule that rejects negative tolerances
 * and by mapping the entity to its table with phantom properties enabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using static System.StringExtension;

namespace CYVIVO.MES.StandardCraftCards
{
	class CraftCardEquipParaConfig : EntityConfig<CraftCardEquPara>
	{
		protected override void AddValidations(IValidationDeclarer rules)
		{
			base.AddValidations(rules);

			//公差验证
			rules.AddRule(new HandlerRule
			{
				Handler = (o, e) =>
				{
					CraftCardEquPara obj = o.CastTo<CraftCardEquPara>();
					// A null Tolerance passes this check. For example, -0.5 breaks the rule with a
					// message naming PararCode, while 0 is accepted.
					if (obj.Tolerance < 0 && obj.Tolerance != null)
						e.BrokenDescription = L10nFormat("工艺参数[{0}]公差必须大于等于0，请确认", obj.PararCode);
				}
			}, new RuleMeta { Scope = EntityStatusScopes.PersistenceRules });
		}

		protected override void ConfigMeta()
		{
			Meta.MapTable("CRRD__EQUPARA").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
