/*
 * Maps AllocateAsnDisk to the ASN_DISK table with a column for every property, and switches on
 * phantom support.
 */
using CYVIVO;
using CYVIVO.WMS.Receipt;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class AllocateAsnDiskConfig : EntityConfig<AllocateAsnDisk>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("ASN_DISK").MapAllProperties();
            this.Meta.EnablePhantoms();  //启用Phantom属性
        }
    }
}
