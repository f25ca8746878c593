/*
 * Serializable data holder for two optional decimal values, NonCoverItemTail and CoverItemTail,
 * either of which may be null.
 */
using System;

namespace CYVIVO.MES.TaskManagement.Models
{
    [Serializable]
    public class ProofMaterialParamModel
    {
        /// <summary>
        /// (头)非包线头
        /// </summary>
        public decimal? NonCoverItemTail { get; set; }

        /// <summary>
        /// (尾)包线头
        /// </summary>
        public decimal? CoverItemTail { get; set; }
    }
}
