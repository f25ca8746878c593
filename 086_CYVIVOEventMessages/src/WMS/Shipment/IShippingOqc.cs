using System.Collections.Generic;
using CYVIVO.EventMessages.WMS.Shipment.Data;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    /// <summary>
    /// 出货检验接口
    /// </summary>
    public interface IShippingOqc
    {
        /// <summary>
        /// OOB检验审核后回写出货检验单的检验结果
        /// </summary>
        /// <param name="datas">审核结果</param>
        void OobAuditShippingOqcInspection(List<OobAuditOqcData> datas);
    }
}
