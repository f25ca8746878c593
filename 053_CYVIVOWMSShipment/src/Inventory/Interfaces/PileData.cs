using System;

namespace CYVIVO.Inventory.Interfaces
{
    /// <summary>
    /// 拣货托盘数据（托盘号、型号）
    /// </summary>
    [Serializable]
    public class PileData
    {
        /// <summary>
        /// 托盘编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 托盘型号
        /// </summary>
        public string Model { get; set; }
    }
}
