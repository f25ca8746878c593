/*
 * Fallback for IDownloadShipmentService: downloading other shipment plans by order type code and
 * interface key always throws NotImplementedException.
 */
using System;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    public class DefaultDownloadShipmentService : IDownloadShipmentService
    {/// <summary>
     /// 下载其他出库计划
     /// </summary>
     /// <param name="keyWord">订单单类型code</param>
     /// <param name="infKey">上传接口类型</param>
        public string DownloadOtherSo(string keyWord, string infKey)
        {
            throw new NotImplementedException();
        }
    }
}
