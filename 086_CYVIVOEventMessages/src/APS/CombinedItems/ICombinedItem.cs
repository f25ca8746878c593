using System.Collections.Generic;

namespace CYVIVO.EventMessages.APS.CombinedItems
{
    /// <summary>
    /// 组合物料（合品）的子产品用量
    /// </summary>
    public interface ICombinedItem
    {
        /// <summary>
        /// 按组合物料ID获取每个子产品的单位用量
        /// </summary>
        List<CombinedItemRateInfo> GetCombinedItemRateInfos(List<double> comItemIds);
    }
}
