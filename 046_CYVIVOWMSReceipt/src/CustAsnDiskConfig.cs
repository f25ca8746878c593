/*
 * Maps CustAsnDisk onto the ASN_DISK table, with every registered property as a column and
 * phantoms enabled.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class CustAsnDiskConfig:EntityConfig<CustAsnDisk>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DISK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
