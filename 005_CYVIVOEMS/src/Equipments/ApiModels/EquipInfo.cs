using System;

namespace CYVIVO.EMS.Equipments.ApiModels
{
    /// <summary>
    /// 设备信息
    /// </summary>
    [Serializable]
    public class EquipInfo
    {
        /// <summary>
        /// 设备Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 设备编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string EquipType { get; set; }

        /// <summary>
        /// 车间
        /// </summary>
        public string WorkShop { get; set; }

        /// <summary>
        /// 工序
        /// </summary>
        public string Process { get; set; }
    }
}
