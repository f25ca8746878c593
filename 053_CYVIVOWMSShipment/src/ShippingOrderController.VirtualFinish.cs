/*
 * Handles virtual-warehouse outbound by passing the remote feed event unchanged to the shared
 * create-and-finish routine.
 */
using CYVIVO.EventMessages.Shipment;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 虚仓（线边仓）出库：创建发运单并完成出库，生成的单号回写到各事件的 ShippingOrderNo
        /// </summary>
        /// <param name="remoteData"></param>
        public virtual void CreateShippingOrderAndFinishForVirtual(RemoteWorkFeedSOEvent remoteData)
        {
            // The virtual variant adds no steps of its own, so overriding this method is where
            // differences would go.
            CreateShippingOrderAndFinish(remoteData);
        }
    }
}
