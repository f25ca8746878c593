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
