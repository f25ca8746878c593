/*
 * Response object for a GRR range-method analysis that pairs the grid data with the range-method
 * result; it holds data only.
 */
using CYVIVO.MSA.Algorithms.GrrRange;
using CYVIVO.MSA.Common;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.GrrAnalysis.ViewModels
{
    [Label("GRR分析极差法后台返回ViewModel")]
    [Serializable]
    public class GrrAnalysisRangeChartsViewModel
    {
        public GrrRangeAnalysisGrid GridData { get; set; }
        public DataGrrRange DataGrrRange { get; set; }
    }
}
