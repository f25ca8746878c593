using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 齐套分析对外接口
    /// </summary>
    public interface IKitting
    {
        /// <summary>取齐套分析的可用量（库存，可选采购在途、在制、调拨）</summary>
        List<AnalysOnhandData> SetOnhandList(List<double> warehouseIds, List<double> itemIds, bool isBuyOnWay, bool isMakeOnWay, DateTime? lastDate = null, bool isAllocate = false, string storeCode = "", string projectNo = "", string taskNo = "");
    }
}
