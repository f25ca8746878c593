using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.SupplyOnway
{
    /// <summary>
    /// 在途供给：未交数量的采购订单（由采购模块实现并登记）
    /// </summary>
    public interface ISupplyOnway
    {
        /// <summary>
        /// 取未关闭、未作废且还有未交数量的采购订单明细
        /// </summary>
        /// <param name="warehouseIds">收货仓库，为空时不限</param>
        /// <param name="itemIds">物料，为空时不限</param>
        /// <param name="deliveryDate">交货日期下限，为空时不限</param>
        List<PoInfo> GetPoInfos(List<double> warehouseIds, List<double> itemIds, DateTime? deliveryDate);
    }
}
