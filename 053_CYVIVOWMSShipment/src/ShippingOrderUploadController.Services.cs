/*
 * Adds a private generic helper returning whatever Service.Resolve gives for the requested type.
 */
namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController
    {
        /// <summary>
        /// 从服务容器取 T
        /// </summary>
        private T ___Service<T>()
        {
            return Service.Resolve<T>();
        }
    }
}
