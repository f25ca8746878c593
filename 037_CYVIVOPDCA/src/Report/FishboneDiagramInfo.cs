using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;

namespace CYVIVO.PDCA.Report
{
    /// <summary>
    /// 鱼骨图信息
    /// </summary>
    [Serializable]
    public class FishboneDiagramInfo
    {
        /// <summary>
        /// 原因ID
        /// </summary>
        public double ReasonId { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// 父原因
        /// </summary>
        public string ParentReason { set; get; }

        /// <summary>
        /// 原因分类
        /// </summary>
        public string ReasonCategory { get; set; }

        /// <summary>
        /// 原因父ID
        /// </summary>
        public double? ReasonTreePId { get; set; }

        //---------问题点的
        /// <summary>
        /// 缺陷原因Id
        /// </summary>
        public double ProblemDefectId { get; set; }

        /// <summary>
        /// 缺陷原因
        /// </summary>
        public string ProblemDefectDescription { get; set; }
    }
}
