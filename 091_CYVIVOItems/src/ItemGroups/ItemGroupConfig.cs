/*
 * Maps ItemGroup to the ITEM_GROUP table with all of its registered properties and enables
 * phantoms on its metadata.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Items.ItemGroups
{
    /// <summary>
    /// 实体类--物料组配置
    /// </summary>
    internal class ItemGroupConfig: EntityConfig<ItemGroup>
    {
        protected override void ConfigMeta()
        {
            var itemGroupMeta = this.Meta.MapTable("ITEM_GROUP")
                   .MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
