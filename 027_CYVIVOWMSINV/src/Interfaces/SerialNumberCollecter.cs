using System.Collections.Generic;
using CYVIVO.Inventory.Commom;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 序列号采集判断
    /// </summary>
    public static class SerialNumberCollecter
    {
        /// <summary>
        /// 物料是否需按序列号采集（物料在序列号管控物料集合内）
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="lot">批次</param>
        /// <param name="serialItemIds">序列号管控的物料Id</param>
        public static bool SerialNumberScanned(double itemId, Lot lot, List<double> serialItemIds)
        {
            return serialItemIds != null && serialItemIds.Contains(itemId);
        }
    }
}
