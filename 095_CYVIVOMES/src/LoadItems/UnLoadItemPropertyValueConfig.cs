/*
 * Maps the unload-item property value entity onto table WIP_PROP_VAL under discriminator
 * UNLOADITEM, with all properties mapped and phantoms disabled.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.LoadItems
{
    class UnLoadItemPropertyValueConfig : EntityConfig<UnLoadItemPropertyValue>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_PROP_VAL").MapAllProperties();

            Meta.EnableDiscriminator("UNLOADITEM");
            Meta.DisablePhantoms();
        }
    }
}
