using System;

namespace CYVIVO.ERPInterface.Common.Datas.SCADAS
{
    /// <summary>
    /// Equipment status change event from the SCADA side. Time is non-nullable, so a missing value
    /// reads as DateTime.MinValue.
    /// </summary>
    [Serializable]
    public class AndonData
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipAccountCode { get; set; }

        /// <summary>
        /// 设备状态
        /// </summary>
        public string EquipAccountState { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Time { get; set; }
    }
}
