namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys
{
    /// <summary>
    /// Wraps a supply offered as a substitute, with its priority and the multiplier applied to the
    /// demand.
    /// </summary>
    public class ReplaceSupplyInfo
    {
        public SupplyInfo SupplyInfo { get; set; }
        /// <summary>
        /// 物料属性
        /// </summary>
        public string ItemStyles { get; set; }
        /// <summary>
        /// 优先级
        /// </summary>
        public int Prority { get; set; }

        /// <summary>
        /// 需求倍率
        /// </summary>
        public decimal ReplaceRate { get; set; }
    }
}
