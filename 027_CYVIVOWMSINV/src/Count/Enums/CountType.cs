/*
 * Selects which count tasks a query returns: all of them, by area, or by location.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Count.Enums
{
    /// <summary>
    /// 盘点任务的查询类型（手持端按区、按库位查盘点任务）
    /// </summary>
    public enum CountType
    {
        [Label("全部")]
        All = 0,
        [Label("区盘")]
        AreaCountType = 1,
        [Label("库位盘")]
        LocationCountType = 2,
    }
}
