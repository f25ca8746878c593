using System.Collections.Generic;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 库存分配对外接口
    /// </summary>
    public interface IInventory
    {
        /// <summary>齐套分析：调拨在途可用量</summary>
        List<AnalysOnhandData> GetAllocateAnalysOnhandDatas(List<double> itemIds, List<double> warehouseIds);
    }
}
