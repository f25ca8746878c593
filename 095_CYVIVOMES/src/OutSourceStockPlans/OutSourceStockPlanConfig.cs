/*
 * Declares how outsourced stock plan entities are validated and stored: a rule rejects duplicate
 * No and LineNo pairs on add or update, and the entity maps to one table with phantoms enabled.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.OutSourceStockPlans
{
    class OutSourceStockPlanConfig : EntityConfig<OutSourceStockPlan>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            // Uniqueness covers the No and LineNo pair together, so a line number may repeat under
            // a different No.
            var r = new NotDuplicateRule
            {
                Properties = { OutSourceStockPlan.NoProperty, OutSourceStockPlan.LineNoProperty },
                MessageBuilder = o => "已经存在相同的计划明细行号".L10N()
            };
            rules.AddRule(r, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }


        protected override void ConfigMeta()
        {
            Meta.MapTable("OS_STOCK_PLAN").MapAllProperties();

            // ImmediateInventory gets no column, so it is neither saved to nor loaded from the
            // table.
            Meta.Property(OutSourceStockPlan.ImmediateInventoryProperty).DontMapColumn();


            Meta.EnablePhantoms();
        }
    }
}
