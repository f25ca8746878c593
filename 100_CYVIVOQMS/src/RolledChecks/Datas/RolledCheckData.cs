using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.EventMessages;
using System;

namespace CYVIVO.QMS.RolledChecks.Datas
{
    /// <summary>
    /// Plain serializable carrier for a batch re-judge: the bill ids it applies to plus the same
    /// fields as RolledCheckViewModel.
    /// </summary>
    [Serializable]
    public class RolledCheckData
    {
        /// <summary>
        /// id集合
        /// </summary>
        public double[] BillIdList { get; set; }

        /// <summary>
        /// 复判
        /// </summary>
        public JudgeResultEnum? JudgeResultEnum { get; set; }

        /// <summary>
        /// 处理方案
        /// </summary>
        public ZENNOTIAProcessMode? SolutionType { get; set; }

        /// <summary>
        /// 协助处理人
        /// </summary>
        public string JoinResponsible { get; set; }

        /// <summary>
        /// 主处理人
        /// </summary>
        public string Responsible { get; set; }

    }


}
