/*
 * Maps WaveShippingOrderDetail onto the WAVE_SHIPPING_ORDER_DTL table.
 */
using CYVIVO.Core;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次-发运单明细的配置
    /// </summary>
    internal class WaveShippingOrderDetailConfig : EntityConfig<WaveShippingOrderDetail>
    {
        /// <summary>
        /// 配置实体。
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the entity's registered properties in one call, instead of one
            // at a time.
            this.Meta.MapTable("WAVE_SHIPPING_ORDER_DTL").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
