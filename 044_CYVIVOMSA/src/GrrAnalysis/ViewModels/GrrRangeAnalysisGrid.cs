/*
 * Grid data for GRR range results; its whole shape comes from GridInfo.
 */
using System;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.GrrAnalysis.ViewModels
{
    [Serializable]
    public class GrrRangeAnalysisGrid : GridInfo
    {
    }
}
