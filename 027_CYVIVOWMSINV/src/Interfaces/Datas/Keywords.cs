using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Keyword query for counts, adding an area code to the shared keyword filter.
    /// </summary>
    public class Keywords : KeywordDatas
    {
        /// <summary>
        /// 储区编码
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 储区ID（区盘）
        /// </summary>
        public double? AreaId { get; set; }

        /// <summary>
        /// 来源库位（即库位编码）
        /// </summary>
        public string SourceLocCode { get => LocationCode; set => LocationCode = value; }

        /// <summary>
        /// 来源批次（即批次号）
        /// </summary>
        public string SourceLot { get => LotCode; set => LotCode = value; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ExtProp { get; set; }

        /// <summary>
        /// 托盘（即托盘号）
        /// </summary>
        public string Lpn { get => LpnCode; set => LpnCode = value; }
    }
}
