using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Move task row, which adds the unit, the serial and location flags and the onhand record ID
    /// to the shared task data.
    /// </summary>
    public class MoveTaskData : TaskData
    {
        /// <summary>
        /// 搬移类型
        /// </summary>
        public string MoveType { get; set; }
        /// <summary>
        /// 是否序列号
        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// 是否储位
        /// </summary>
        public bool IsLocation { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string ItemUnitName { get; set; }
        /// <summary>
        /// 库存记录ID
        /// </summary>
        public double LotLpnOnhandId { get; set; }
        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal AllottedQty { get; set; }
        /// <summary>
        /// 来源库位
        /// </summary>
        public string FromLocation { get; set; }
        /// <summary>
        /// 来源货主
        /// </summary>
        public string SourceStorerCode { get; set; }
        /// <summary>
        /// 来源项目号
        /// </summary>
        public string SourceProjectNo { get; set; }
        /// <summary>
        /// 作业来源：1 本人任务，2 委托任务
        /// </summary>
        public string OperatorSource { get; set; }
        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState? OnHandState { get; set; }
        
    }
}
