using System.Collections.Generic;

using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单业务套件处理扩展
    /// </summary>
    public class ShippingOrderKitExtService : DomainService
    {
        /// <summary>
        /// 更新“配送库存”
        /// </summary>
        public virtual void UpdateStockList(List<double> shipOrderDetailIds)
        {
        }

        /// <summary>销售发运单供应商送货信息</summary>
        /// <param name="soList">销售发运单列表</param>
        /// <param name="soDtlIds">销售发运单明细列表</param>
        public virtual void UpdateSoFeedInfo(List<ShippingOrder> soList, List<double> soDtlIds)
        {
        }

        /// <summary>发运单关闭更新库存对应数据</summary>
        public virtual void CloseStockList(CYVIVO.Domain.EntityList<ShippingOrder> soList, List<double> soDtlIds)
        {
        }
    }
}
