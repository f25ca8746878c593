using System.Collections.Generic;
using CYVIVO.WMS.Shipment.Interfaces;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    /// <summary>
    /// 出库服务（由出库模块的出库控制器实现并登记）
    /// </summary>
    public interface IShipmentService
    {
        /// <summary>
        /// 按应出数量发货
        /// </summary>
        /// <param name="submitData">提交数据</param>
        /// <param name="tranceferErp">是否上传ERP</param>
        void DeliverySoData(List<SubmitDeliverySoData> submitData, bool tranceferErp = true);

        /// <summary>
        /// 发运单上传ERP
        /// </summary>
        /// <param name="soIds">发运单Id</param>
        /// <param name="forceSoDtlIds">需要强制完成的发运单明细Id</param>
        void ShippingOrderUploadErp(List<double> soIds, List<double> forceSoDtlIds);
    }
}
