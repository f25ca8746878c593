namespace CYVIVO.Inventory.Onhands.Datas
{
    /// <summary>
    /// 充电任务单明细数据提交实体
    /// </summary>
    public class ChargeTaskDetailData
    {
        /// <summary>
        /// 充电任务单明细
        /// </summary>
        public ChargeTaskDetail Data { get; set; }
        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal PickQty { get; set; }
    }
}
