/*
 * Maps the semi-finished ASN disk entity onto the ASN_DISK table with all properties and enables
 * phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 半成品入库码盘信息配置
    /// </summary>
    internal class PartAsnDiskConfig : EntityConfig<PartAsnDisk>
    {	
        protected override void ConfigMeta()
		{
            Meta.MapTable("ASN_DISK").MapAllProperties();
            this.Meta.EnablePhantoms();
		}
    }
}
