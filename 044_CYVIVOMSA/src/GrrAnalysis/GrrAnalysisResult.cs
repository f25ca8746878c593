namespace CYVIVO.MSA.GrrAnalysis
{
    using System;

    using CYVIVO.Domain;
    using CYVIVO.MSA.Common;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// GRR分析结果
    /// </summary>
    [RootEntity, Label("GRR分析结果")]
    [Serializable]
    public class GrrAnalysisResult : MsaAnalysisResultBase
    {
    }
}
