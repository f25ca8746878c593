/*
 * One judgement rule row, made of two optional numbers, a ScopeCompareType and the AnalysisResult
 * it assigns; DataGrrXbarR passes a list of these with GrrPercent to
 * MsaUtils.CalRepeatAnalysisResult.
 */
using System;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.JudgeRules;

namespace CYVIVO.MSA.Algorithms.DataModels
{
    [Serializable]
    public class RuleRepeatabilityModel
    {
        /// <summary>
        /// 数值1
        /// </summary>
        public double? Value1 { get; set; }

        /// <summary>
        /// 数值2
        /// </summary>
        public double? Value2 { get; set; }

        public ScopeCompareType? ScopeCompareType { get; set; }

        /// <summary>
        /// 判定结果
        /// </summary>
        public AnalysisResult? JudgeResult { get; set; }

    }
}
