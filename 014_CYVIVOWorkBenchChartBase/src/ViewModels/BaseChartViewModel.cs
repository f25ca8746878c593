/*
 * Base for chart view models: each subclass supplies its own data source, while title, alert level
 * and collect flag are shared by all.
 */
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WorkBenchChartBase.ViewModels
{
    /// <summary>
    ///     图形统一类型
    /// </summary>
    [Serializable]
    public abstract class BaseChartViewModel : ObservableObject
    {
        public abstract object ChartDataSource { get; }


        //图表名称
        public string Title { get; set; }

        //报警类型
        public ChartAlertLevel ChartAlertLevel { get; set; }

        //是否收藏
        public bool IsCollect { get; set; }

    }

    public class TestChartViewModel : BaseChartViewModel
    {
        /// <summary>
        /// Always null, so this test chart binds no data.
        /// </summary>
        public override object ChartDataSource => null;
    }
}
