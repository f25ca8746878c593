using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.LinearAnalysis
{
    /// <summary>
    /// 线性分析结果
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("线性分析结果")]
    public class LinearAnalysisResult : MsaAnalysisResultBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public LinearAnalysisResult()
        {
        }
    }
}
