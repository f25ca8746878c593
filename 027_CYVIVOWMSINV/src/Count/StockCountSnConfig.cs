/*
 * Maps the serial-count entity to table INV_STOCK_COUNT_SN with all its properties, and enables
 * phantoms for it.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.Count
{
    class StockCountSnConfig : EntityConfig<StockCountSn>
    {
        /// <summary>
        /// 配置实体
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_STOCK_COUNT_SN").MapAllProperties();
            Meta.EnablePhantoms();
        }        
    }
}
