/*
 * Serializable input model holding three values for a quality repair: when the fault happened, its
 * description and the equipment id.
 */
using System;
using CYVIVO.EMS.Equipments.Accounts;


namespace CYVIVO.EMS.Repairs.QualityRepairs.Models
{
    [Serializable]
    public class GenerateRepairModel
    {
        /// <summary>
        /// 异常时间
        /// </summary>
        public DateTime? HappenTime { get; set; }
        /// <summary>
        /// 异常描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 设备
        /// </summary>
        public double EquipAccountId { get; set; }
    }
}
