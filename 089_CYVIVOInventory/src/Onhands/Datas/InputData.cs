namespace CYVIVO.Inventory.Onhands.Datas
{
    /// <summary>
    /// 投入明细数据提交实体（修改实际投入量）
    /// </summary>
    public class InputData
    {
        /// <summary>
        /// 投入明细Id
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 投入数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
