using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Shipment.Data;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    /// <summary>
    /// 装箱单服务接口
    /// </summary>
    public interface IRePackingListService
    {
        /// <summary>
        /// 根据Id集合获取装箱单
        /// </summary>
        /// <param name="ids">装箱单Id</param>
        /// <param name="includesubmit">是否包含已提交的装箱单</param>
        /// <param name="eagerLoadOptions">贪婪加载选项</param>
        List<RePackingListData> GetPackingListById(double[] ids, bool includesubmit = true, EagerLoadOptions eagerLoadOptions = null);

        /// <summary>
        /// 国内装箱发运推送TMS
        /// </summary>
        /// <param name="Ids">发运记录Id</param>
        /// <param name="operation">操作类型</param>
        void ShippingInCnPushToTms(List<double> Ids, string operation);
    }
}
