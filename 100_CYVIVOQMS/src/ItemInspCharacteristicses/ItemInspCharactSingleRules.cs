/*
 * Refuses to add or modify an inspection-characteristics record that switches on both recurring
 * and confirmation inspection.
 */
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    [DisplayName("物料周期检和确认检规则")]
    [Description("物料周期检和确认检只能选择其一规则")]
    public class ItemInspCharactSingleRules : EntityRule<ItemInspCharacteristics>
    {
        public ItemInspCharactSingleRules()
        {
            this.Scope = EntityStatusScopes.Added | EntityStatusScopes.Modified;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemInspCharacteristics info = entity as ItemInspCharacteristics;
            // Only the both-true case is refused, so either flag alone or neither passes.
            // ItemInspCharactRecurInspRules separately requires period data whenever
            // RecurringInspection is true.
            if (info.RecurringInspection && info.ConfirmInspection)
            {
                e.BrokenDescription = "物料{0}周期检和确认检只能选择其一。".L10nFormat(info.Item.Code);
            }
        }
    }
}
