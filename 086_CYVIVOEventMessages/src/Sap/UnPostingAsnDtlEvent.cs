using System;

namespace CYVIVO.EventMessages.Sap
{
    /// <summary>
    /// Reverses posting of one inbound detail. SpeciaFlag is a string code: 1 normal, 2 sales
    /// return, 3 picking return.
    /// </summary>
    [Serializable]
    public class UnPostingAsnDtlEvent
    {
        /// <summary>
        /// 入库单明细Id
        /// </summary>
        public double AsnDtlId { get; set; }

        /// <summary>
        /// 过账时间
        /// </summary>
        public DateTime UnPostingDate { get; set; }

        /// <summary>
        /// 特殊库标志，1，普通库；2退货退货入库，3领料退料入库。。。
        /// </summary>
        public string SpeciaFlag { get; set; }


    }
}
