/*
 * Abstract base on top of ChartDataBase that pairs a Calculate step, implemented by each subclass,
 * with a settable AnalysisResult holding the computed verdict.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.MSA.Common;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.MSA.Algorithms.Core
{
    [Serializable]
    public abstract class AlgorithmDataBase:ChartDataBase
    {

        /// <summary>
        /// 当前例题数据对象
        /// </summary>
        public abstract void Calculate();

        /// <summary>
        /// 分析结果
        /// </summary>
        public AnalysisResult AnalysisResult { get; set; }
    }
}
