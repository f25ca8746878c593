/*
 * Maps the ItemInspCharacteristics entity to the ITEM_INSP_CHARACTER table with every property
 * mapped and phantoms enabled.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
	internal class ItemInspCharacteristicsConfig : EntityConfig<ItemInspCharacteristics>
	{
		protected override void ConfigMeta()
		{
            Meta.MapTable("ITEM_INSP_CHARACTER")
               .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
