namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// 标签数据（扫描的标签及其物料）
    /// </summary>
    public class LabelData : ItemData
    {
        /// <summary>
        /// 标签条码
        /// </summary>
        public string LabelNo { get; set; }

        /// <summary>
        /// 标签数量
        /// </summary>
        public decimal? LabelQty { get; set; }
    }
}
