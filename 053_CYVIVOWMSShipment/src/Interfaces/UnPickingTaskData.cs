using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 反拣任务：已完成拣货的任务及其发运单信息
    /// </summary>
    public class UnPickingTaskData : TaskData
    {
        /// <summary>
        /// 任务来源Id
        /// </summary>
        public double? TaskSourceId { get; set; }

        /// <summary>
        /// 相关单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string OrderType { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        public string ProductType { get; set; }

        /// <summary>
        /// 客户、供应商或企业名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 作业人
        /// </summary>
        public string Operator { get; set; }
    }
}
