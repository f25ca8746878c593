using System;

namespace CYVIVO.EventMessages.WMS.Inventory
{
    /// <summary>
    /// Thresholds for dull stock; null means that level is not set. The intended order is light,
    /// then medium, then maximum.
    /// </summary>
    [Serializable]
    public class SetDullTimeInfoData
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; } 

        /// <summary>
        /// 达到极限呆滞时间
        /// </summary>
        public decimal? MaxDullTime { get; set; }

        /// <summary>
        ///  达到中度呆滞时间
        /// </summary>
        public decimal? MediumDullTime { get; set; }

        /// <summary>
        ///  达到轻度呆滞时间
        /// </summary>
        public decimal? LightDullTime { get; set; }
    }
}
