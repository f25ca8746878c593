/*
 * Maps ItemCusotmerAlias onto the Item_Cusotmer_Alias table with all properties and enables
 * phantoms, while DeletePackingLabelConfig disables them.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// ItemCusotmerAliasConfig
    /// </summary>
    internal class ItemCusotmerAliasConfig : EntityConfig<ItemCusotmerAlias>
    {
        protected override void ConfigMeta()
        {
            Meta
                .MapTable("Item_Cusotmer_Alias")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
