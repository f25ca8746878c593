/*
 * Serializable message holding one adjustment detail id and the date its posting is reversed.
 */
using System;

namespace CYVIVO.EventMessages.Sap
{
    [Serializable]
    public class UnPostingInvAdjustDetailEvent
    {
        /// <summary>
        ///调整单明细Id
        /// </summary>
        public double InvAdjustDtlId { get; set; }

        /// <summary>
        /// 过账时间
        /// </summary>
        public DateTime UnPostingDate { get; set; }
    }
}
