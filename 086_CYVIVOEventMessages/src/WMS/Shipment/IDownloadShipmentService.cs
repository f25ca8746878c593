using CYVIVO.Services;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    /// <summary>
    /// 出库计划下载接口
    /// </summary>
    [Service(FallbackType = typeof(DefaultDownloadShipmentService))]
    public interface IDownloadShipmentService
    {
        /// <summary>
        /// 下载其他出库计划
        /// </summary>
        /// <param name="keyWord">订单单类型code</param>
        /// <param name="infKey">上传接口类型</param>  
        string DownloadOtherSo(string keyWord, string infKey);
    }
}
