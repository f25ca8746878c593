using System;

namespace CYVIVO.EventMessages.Sap
{
    /// <summary>
    /// 调拨单反过账
    /// </summary>
    [Serializable]
    public class UnPostingInvAllocateDetailEvent
    {
        /// <summary>
        /// 调拨单明细Id
        /// </summary>
        public double InvAllocateDtlId { get; set; }

        /// <summary>
        /// 反过账原因
        /// </summary>
        public string UnPostingReason { get; set; }

        /// <summary>
        /// 过账时间
        /// </summary>
        public DateTime UnPostingDate { get; set; }
    }
}
