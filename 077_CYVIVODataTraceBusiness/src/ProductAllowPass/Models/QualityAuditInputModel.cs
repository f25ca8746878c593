/*
 * Trigger payload for a quality audit step: the release bill id and a quality result that may be
 * null.
 */
using CYVIVO.Common.WorkFlow.Models;
using System;

namespace CYVIVO.DataTrace.Business.ProductAllowPass.Models
{
    [Serializable]
    public class QualityAuditInputModel : TriggerModel
    {
        /// <summary>
        /// 放行单Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 品质状态
        /// </summary>
        public QualityAuditResultType? QualityAuditResult { get; set; }
    }

}
