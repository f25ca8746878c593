using System.Collections.Generic;
using CYVIVO.EventMessages.MES.WorkOrders.Models;

namespace CYVIVO.EventMessages.MES.WorkOrders
{
    /// <summary>
    /// 工单查询（供 LES/WMS 调用）
    /// </summary>
    public interface IWorkOrderQuery
    {
        /// <summary>
        /// 工单的产线、车间
        /// </summary>
        WorkOrderResourceInfo GetWorkOrderResource(double workOrderId);

        /// <summary>
        /// LES 备料用的工单及其BOM信息
        /// </summary>
        List<WoInfoForLes> GetWoInfoForLes(double? workShopId, double? resourceId, List<double> workOrderIds, double? factoryId = null, bool onlyProducing = true);

        /// <summary>
        /// 生产中的工单：键、值均为工单Id
        /// </summary>
        Dictionary<double, double> GetProducingWoIdDic(List<double> workOrderIds);

        /// <summary>
        /// 标签是否已由备料单发出
        /// </summary>
        bool ValidateStockOrderSnIsShipped(string sn);

        /// <summary>
        /// 工单的工厂
        /// </summary>
        double? GetWorkOrderFactoryId(double workOrderId);
    }
}
