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
        
    }
}
