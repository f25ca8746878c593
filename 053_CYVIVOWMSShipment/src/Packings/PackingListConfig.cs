/*
 * Maps RePackingList to the RE_PKG_LIST table with all of its properties and enables phantoms for
 * it.
 */
namespace CYVIVO.WMS.Shipment.Packings
{
    using CYVIVO.MetaModel;
    
    class PackingListConfig:EntityConfig<RePackingList>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RE_PKG_LIST").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
