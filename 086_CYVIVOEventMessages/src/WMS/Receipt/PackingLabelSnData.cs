namespace CYVIVO.EventMessages.WMS.Receipt
{
    /// <summary>
    /// 装箱标签SN数据
    /// </summary>
    public class PackingLabelSnData
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// SN状态
        /// </summary>
        public int SNState { get; set; }

        /// <summary>
        /// 装箱标签
        /// </summary>
        public PackingLabelData PackingLabel { set; get; }
    }
}
