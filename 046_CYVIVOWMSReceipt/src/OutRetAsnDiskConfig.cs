/*
 * Maps outsourced-return pallet rows to table ASN_DISK with all properties, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class OutRetAsnDiskConfig : EntityConfig<OutRetAsnDisk>
    {
        protected override void ConfigMeta()
        {
            // 映射数据表
            Meta.MapTable("ASN_DISK").MapAllProperties();

            // 虚似数据库表
            Meta.EnablePhantoms();
        }
    }
}
