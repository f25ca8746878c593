using CYVIVO.Core.Common;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 呼叫AGV参数
    /// </summary>
    public class CallAgvData
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 垛号（LPN）
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 起始地址
        /// </summary>
        public string FromLoc { get; set; }

        /// <summary>
        /// 目标地址（库位或站台组）
        /// </summary>
        public string ToLoc { get; set; }

        /// <summary>
        /// 指令类型
        /// </summary>
        public InstructType InstructType { get; set; }
    }
}
