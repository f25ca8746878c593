/*
 * Configures ItemInbound with a uniqueness rule over item and inbound type, and maps it to the
 * ITEM_IN_BOUND table with phantoms enabled.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Items.ItemInbounds
{
    /// <summary>
    /// 实体类--物料与入库类型配置
    /// </summary>
    internal class ItemInboundConfig: EntityConfig<ItemInbound>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The rule checks the two properties as a pair, so one item may appear once for each
            // inbound type. The duplicate message is localized.
            rules.Add(
                new NotDuplicateRule
                {
                    Properties = {
                        ItemInbound.ItemIdProperty,
                        ItemInbound.InboundTypeProperty
                        },
                    MessageBuilder = e => { return "物料与入库类型不能重复添加".L10N(); }
                });

            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            var inboundMeta = this.Meta.MapTable("ITEM_IN_BOUND")
                   .MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
