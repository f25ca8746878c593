/*
 * Serializable message naming one outbound detail line by id and the date its posting is reversed.
 */
using System;

namespace CYVIVO.EventMessages.Sap
{
    [Serializable]
    public class UnPostingSOEvent
    {
        /// <summary>
        /// 出库单明细
        /// </summary>
        public double SoDtlId { get; set; }

        /// <summary>
        /// 过账时间
        /// </summary>
        public DateTime UnPostingDate { get; set; }

    }
}
