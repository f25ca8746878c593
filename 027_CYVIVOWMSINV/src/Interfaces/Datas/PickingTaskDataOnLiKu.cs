using CYVIVO.Inventory.Task;
using System;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Picking task row sent to the terminal, extending the shared task data with outbound order,
    /// serial-number and set or panel quantity details.
    /// </summary>
    public class PickingTaskDataOnLiKu : TaskData
    {
        /// <summary>
        /// Quantity assigned to this picking task; the remaining fields describe where and how it
        /// may be picked.
        /// </summary>
        public decimal AssignQty { get; set; }
        /// <summary>
        /// 出库单号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 出库类型
        /// </summary>
        public string OrderType { get; set; }
        /// <summary>
        /// 拣货人
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 执行用户
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 是否序列号
        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// 序列号，拆散数量
        /// </summary>
        public decimal SerialQty { get; set; }
        /// <summary>
        /// 物品ID
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 单据行ID
        /// </summary>
        public double TaskSourceId { get; set; }
        /// <summary>
        /// Flags that tell the terminal whether the pick must come from the same location, the same
        /// onhand record or the same LPN.
        /// </summary>
        public bool IsSameLocation { get; set; }
        public bool IsSameOnhand { get; set; }
        public bool IsSameLpn { get; set; }

        /// <summary>
        /// Set and panel rules for the item; the nullable limits are absent when the item carries
        /// no such rule.
        /// </summary>
        public int PcsAndSet { get; set; }
        public int? XPlateLimit { get; set; }
        public decimal? XPlateRateLimit { get; set; }
        public int? SetQty { get; set; }
        public bool IsPcbItem { get; set; }

        /// <summary>
        /// 订单集合数量
        /// </summary>
        public decimal? SoDtlXPlateQty { get; set; }

        /// <summary>
        /// 订单散装数量
        /// </summary>
        public decimal? SoDtlSetQty { get; set; }
        /// <summary>
        /// 任务创建人
        /// </summary>
        public string CreateName { get; set; }
        /// <summary>
        /// 任务创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
