/*
 * Configures persistence metadata for PackingLabelSaleRet: the entity maps to the
 * PACK_LABEL_SALERET table with all its registered properties, phantoms are enabled and data sync
 * is disabled.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt.SaleRetReceipt
{
    /// <summary>
    /// 销售退货新标签
    /// </summary>
    internal class PackingLabelNewConfig : EntityConfig<PackingLabelSaleRet>
    {
        /// <summary>
        /// 实体元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta
                .MapTable("PACK_LABEL_SALERET")
                .MapAllProperties();
            this.Meta.EnablePhantoms();
            this.Meta.DisableDataSync();
        }
    }
}
