/*
 * General chart view model whose data source is whatever object is assigned to BaseValues.
 */
using System;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchChartBase.Commons
{
    /// <summary>
    ///     通用的图表控件ViewModel
    /// </summary>
    [Serializable]
    public class ChartCommonViewModel : BaseChartViewModel
    {
        /// <summary>
        /// Returns BaseValues as it is, so it is null until a value is set.
        /// </summary>
        public override object ChartDataSource => BaseValues;

        #region 绑定源

        public object BaseValues { get; set; }

        #endregion

    }
}
