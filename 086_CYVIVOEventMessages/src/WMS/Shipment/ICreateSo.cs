using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    /// <summary>
    /// 出库单创建服务：LES 挪料时按标签创建出库单
    /// </summary>
    public interface ICreateSo
    {
        /// <summary>
        /// 按 LES 挪料数据创建出库单
        /// </summary>
        /// <param name="mesMoveCreateSoData">挪料数据</param>
        /// <param name="isSendRightNow">是否立即下发</param>
        /// <returns>创建的出库单Id</returns>
        List<double> CreateShippingOrderByLes(MesMoveCreateSoData mesMoveCreateSoData, bool isSendRightNow);
    }
}
