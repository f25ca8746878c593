/*
 * Serializable message naming one transfer-in detail line by id and the date its posting is
 * reversed.
 */
using System;

namespace CYVIVO.EventMessages.Sap
{
    [Serializable]
    public class UnPostingOnhandAdjustDetailEvent
    {
        /// <summary>
        /// 转入单明细Id
        /// </summary>
        public double OnhandAdjustDtlId { get; set; }

        /// <summary>
        /// 过账时间
        /// </summary>
        public DateTime UnPostingDate { get; set; }
    }
}
