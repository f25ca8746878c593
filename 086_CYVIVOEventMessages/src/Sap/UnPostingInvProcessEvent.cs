/*
 * Serializable message naming one material transfer record by id and the date its posting is
 * reversed.
 */
using System;

namespace CYVIVO.EventMessages.Sap
{
    [Serializable]
    public class UnPostingInvProcessEvent
    {
        /// <summary>
        /// 移料单Id
        /// </summary>
        public double InvProcessId { get; set; }

        /// <summary>
        /// 过账时间
        /// </summary>
        public DateTime UnPostingDate { get; set; }
    }
}
