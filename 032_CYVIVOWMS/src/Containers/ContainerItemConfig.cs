/*
 * Maps ContainerItem to the CONTAINER_ITEM table with all its properties and enables phantoms.
 */
using CYVIVO.MetaModel;
namespace CYVIVO.WMS.Containers
{
    class ContainerItemConfig:EntityConfig<ContainerItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("CONTAINER_ITEM").MapAllProperties();
            Meta.EnablePhantoms();
        }

    }
}
