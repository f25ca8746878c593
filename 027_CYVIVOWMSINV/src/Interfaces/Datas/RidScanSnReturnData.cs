using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 根据SN返回对象
    /// </summary>
    public class RidScanSnReturnData
    {
        /// <summary>
        /// SN
        /// </summary>
        public string Sn { get; set; }
        /// <summary>
        /// Onhand records grouped by position; each group's Index is its zero-based place in this
        /// list.
        /// </summary>
        public List<RidScanSnReturnDataGroup> GroupOnhandDatas { get; set; } = new List<RidScanSnReturnDataGroup>();
        /// <summary>
        /// 是否是混料
        /// </summary>
        public bool IsMix { get; set; }
        /// <summary>
        /// 大箱数量
        /// </summary>
        public List<SnDataBaseContainsPro> SnDatas { get; set; } = new List<SnDataBaseContainsPro>();
        /// <summary>
        /// 序列号物料的在库行
        /// </summary>
        public List<RidIteamInStockSN> SNLines { get; set; } = new List<RidIteamInStockSN>();
        /// <summary>
        /// 批号物料的批次行
        /// </summary>
        public List<RidIteamLots> BasketLots { get; set; } = new List<RidIteamLots>();
        /// <summary>
        /// 批号物料的标签行
        /// </summary>
        public List<RidBasketLotSn> BasketLotSns { get; set; } = new List<RidBasketLotSn>();
    }
    /// <summary>
    /// 根据SN返回对象
    /// </summary>
    public class RidScanSnReturnDataGroup
    {
        /// <summary>
        /// GroupOnhandDatas(从0开始计算)
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 小箱数据
        /// </summary>
        public List<PackOnhandData> PackOnhandDatas { get; set; } = new List<PackOnhandData>();
    }
}
