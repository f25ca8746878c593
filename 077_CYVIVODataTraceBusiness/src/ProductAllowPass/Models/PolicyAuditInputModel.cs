/*
 * Trigger payload for a compliance audit step: the release bill id and a compliance result that
 * may be null.
 */
using CYVIVO.Common.WorkFlow.Models;
using System;

namespace CYVIVO.DataTrace.Business.ProductAllowPass.Models
{
    [Serializable]
    public class PolicyAuditInputModel : TriggerModel
    {
        /// <summary>
        /// 放行单Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 合规状态
        /// </summary>
        public PolicyAuditResultType? PolicyAuditResult { get; set; }
    }

}
