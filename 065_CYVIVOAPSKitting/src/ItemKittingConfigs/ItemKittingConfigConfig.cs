/*
 * Maps ItemKittingConfig to the APS_ITEM_KIT_CFG table, mapping every registered property, and
 * enables phantoms for the entity.
 */
using CYVIVO.Core.Items;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.ItemKittingConfigs
{
    /// <summary>
    /// 物料齐套设定配置类
    /// </summary>
    internal class ItemKittingConfigConfig : EntityConfig<ItemKittingConfig>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_ITEM_KIT_CFG").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
