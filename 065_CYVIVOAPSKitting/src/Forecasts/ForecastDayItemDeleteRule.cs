/*
 * Blocks deleting an Item that ForecastService reports as referenced by forecast orders, by
 * setting a localized broken-rule message that names the item.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System.ComponentModel;

namespace CYVIVO.APS.Kitting.Forecasts
{

    [DisplayName("物料删除验证规则")]
    [Description("被预测订单引用的物料,不允许删除")]
    public class ForecastDayItemDeleteRule : EntityRule<Item>
    {
        public ForecastDayItemDeleteRule()
        {
            // Limits the rule to deletes, so inserting or updating items skips this check.
            this.Scope = EntityStatusScopes.Delete;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Item item = entity as Item;
            ForecastService service=AppRuntime.Service.Resolve<ForecastService>();
            var exsit=service.IsExistsItem(item.Id);
            // Only an explicit true breaks the rule; otherwise the description stays unset and
            // this rule lets the delete go ahead.
            if (exsit == true)
            {
                e.BrokenDescription = "物料【{0}】被预测订单引用,不允许删除!".L10nFormat(item.Name);
                return;
            }
        }
    }
}
