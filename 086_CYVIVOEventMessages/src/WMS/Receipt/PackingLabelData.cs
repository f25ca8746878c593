namespace CYVIVO.EventMessages.WMS.Receipt
{
    /// <summary>
    /// 装箱标签数据
    /// </summary>
    public class PackingLabelData
    {
        /// <summary>
        /// 装箱标签Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 装箱标签编码
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 物流单元编号
        /// </summary>
        public string PackageNo { get; set; }
    }
}
