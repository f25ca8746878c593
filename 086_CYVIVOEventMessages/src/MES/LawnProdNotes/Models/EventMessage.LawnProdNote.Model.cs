using System;

namespace CYVIVO.EventMessages.MES.LawnProdNotes.Models
{
    /// <summary>
    /// 草皮生产通知单工单
    /// </summary>
    [Serializable]
    public class LawnProdNoteWoInfo
    {
        /// <summary>
        /// 工单
        /// </summary>
        public double WoId { get; set; }

        /// <summary>
        /// 要求交货期
        /// </summary>
        public DateTime DeliveryDate { get; set; }
    }
}
