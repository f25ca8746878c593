/*
 * Maps RetAsnDisk to the ASN_DISK table with all its properties, then enables phantoms.
 */
using CYVIVO.MetaModel;
namespace CYVIVO.WMS.Receipt
{
    internal class RetAsnDiskConfig : EntityConfig<RetAsnDisk>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DISK").MapAllProperties();
            this.EnablePhantoms();
        }
    }


}
