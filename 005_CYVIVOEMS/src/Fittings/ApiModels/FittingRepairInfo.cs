using System;

namespace CYVIVO.EMS.Fittings.ApiModels
{
    /// <summary>
    /// 配件维修
    /// </summary>
    [Serializable]
    public class FittingRepairInfo : FittingInfo
    {
        /// <summary>
        /// 配件维修类型 0正常 1坏件 2返修
        /// </summary>
        public int RepairType { get; set; }
    }
}
