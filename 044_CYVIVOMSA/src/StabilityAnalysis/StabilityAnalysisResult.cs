using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MSA.Common;
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.StabilityAnalysis
{
    /// <summary>
    /// 稳定性分析结果
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("稳定性分析结果")]
    public class StabilityAnalysisResult : MsaAnalysisResultBase
    {

    }
}
