using System.Collections.Generic;
using CYVIVO.EventMessages.ErpUpdaLoad.Datas;

namespace CYVIVO.EventMessages.ErpUpdaLoad
{
    /// <summary>
    /// ERP 数据查询接口
    /// </summary>
    public interface IErpQuery
    {
        /// <summary>
        /// 查询 ERP 即时库存（criteria 为追加的过滤条件）
        /// </summary>
        List<InventoryData> QueryErpInventory(string criteria);
    }
}
