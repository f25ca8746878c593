using System.Collections.Generic;

namespace CYVIVO.EventMessages.EMS
{
    /// <summary>
    /// 库存管理 接口（由仓储模块实现并登记，设备维修取物料是否启用序列号管理）
    /// </summary>
    public interface IInventoryManage
    {
        /// <summary>
        /// 物料是否启用序列号管理，key 为物料Id
        /// </summary>
        /// <param name="itemIds">物料Id集合</param>
        Dictionary<double, bool?> GetItemSerialNumbers(List<double> itemIds);

        /// <summary>
        /// 物料是否启用序列号管理，key 为物料编码
        /// </summary>
        /// <param name="itemIds">物料Id集合</param>
        Dictionary<string, bool?> GetItemSerialNumbersByCode(List<double> itemIds);
    }
}
