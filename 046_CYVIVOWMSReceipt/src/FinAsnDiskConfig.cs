/*
 * Maps FinAsnDisk to the ASN_DISK table with every property as a column, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    internal class FinAsnDiskConfig : EntityConfig<FinAsnDisk>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DISK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
