using System;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.Common;
using CYVIVO.Core.Inspections;

namespace CYVIVO.QMS.StageRecords
{
    /// <summary>
    /// Serializable carrier for the inspection-bill fields a stage record needs.
    /// </summary>
    [Serializable]
    public class StageRecordsBillDto
    {
        /// <summary>
        /// 检验单Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 检验开始时间
        /// </summary>
        public DateTime? InspectDateBegin { get; set; }

        /// <summary>
        /// 检验结束时间
        /// </summary>
        public DateTime? InspectDateEnd { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// Non-nullable here, unlike the nullable filter on the criteria, so every bill carries an
        /// inspection type.
        /// </summary>
        public InspectionType InspectionType { get; set; }

        /// <summary>
        /// 检验单号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// Id of the source the bill came from; its meaning depends on InspectionType.
        /// </summary>
        public double ContextSourceId { get; set; }
    }
}
