/*
 * Refuses to add or modify an inspection-characteristics record that has recurring inspection
 * switched on but lacks a period type or an interval period.
 */
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    [DisplayName("物料周期检完整性验证规则")]
    [Description("勾选物料周期检时，间隔周期、周期类型必填验证规则")]
    public class ItemInspCharactRecurInspRules : EntityRule<ItemInspCharacteristics>
    {
        public ItemInspCharactRecurInspRules()
        {
            this.Scope = EntityStatusScopes.Added | EntityStatusScopes.Modified;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemInspCharacteristics info = entity as ItemInspCharacteristics;
            // The null checks treat both period fields as nullable. With RecurringInspection
            // false, both may stay empty. The message names the item code.
            if (info.RecurringInspection && (info.PeriodType == null || info.IntervalPeriod == null))
            {
                e.BrokenDescription = "物料{0}勾选 物料周期检 时，周期类型与间隔周期不可空".L10nFormat(info.Item.Code);
            }
        }
    }
}
