/*
 * Fails a new or modified ItemKittingConfig when ItemKittingConfigService.ExistsItemKittingConfig
 * reports a match for its id, product and item. The localized message names the item, with the
 * product put in front when one is set.
 */
using System.ComponentModel;
using CYVIVO.APS.Kitting.ItemKittingConfigs;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ItemKittingConfigs
{
    [DisplayName("物料齐套设置非重复验证规则")]
    [Description("产品、物料不允许重复")]
    public class ItemKittingConfigNotDuplicateRule : EntityRule<ItemKittingConfig>
    {
        public ItemKittingConfigNotDuplicateRule() : base()
        {
            // Only entities in the New or Modified status are checked.
            this.Scope = EntityStatusScopes.New | EntityStatusScopes.Modified;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemKittingConfig itemKittingConfig = entity as ItemKittingConfig;
            ItemKittingConfigService service = AppRuntime.Service.Resolve<ItemKittingConfigService>();
            var isDuplicate = service.ExistsItemKittingConfig(itemKittingConfig.Id,itemKittingConfig.ProductId, itemKittingConfig.ItemId);
            if (isDuplicate)
            {
                string description = "物料【{0}】不允许重复".L10nFormat(itemKittingConfig.Item.Name);
                if (itemKittingConfig.ProductId.HasValue)
                {
                    // The product prefix is added only when ProductId has a value, so Product.Name
                    // is read only in that case.
                    description = "产品【{0}】、".L10nFormat(itemKittingConfig.Product.Name) + description;
                }
                e.BrokenDescription = description;
            }
        }
    }
}
