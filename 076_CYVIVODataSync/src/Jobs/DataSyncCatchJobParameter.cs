/*
 * Settings entity for DataSyncCatchJob. ParrelExecuteQty caps how many tasks run at once, and
 * MaxTaskQty sets how many tasks are fetched per run.
 */
namespace CYVIVO.DataSync.Jobs
{
	using CYVIVO.Common.Schdules;
    using System;
	using CYVIVO.Domain;
	using CYVIVO.Domain.Validation;
	using CYVIVO.ManagedProperty;
	using CYVIVO.ObjectModel;
	using CYVIVO.Common;

    [Serializable]
    [RootEntity]
    [Label("同步数据调度参数配置")]
    public class DataSyncCatchJobParameter : JobParameter
    {
        /// <summary>
        /// Null, zero or a negative value means sequential execution.
        /// </summary>
        [Label("最大并行执行数（默认为1）")]
        public static readonly Property<int?> ParrelExecuteQtyProperty = P<DataSyncCatchJobParameter>.Register(e => e.ParrelExecuteQty);
        public int? ParrelExecuteQty { get => GetProperty(ParrelExecuteQtyProperty); set => SetProperty(ParrelExecuteQtyProperty, value); }

        /// <summary>
        /// Null, zero or a negative value keeps the page size at 1000.
        /// </summary>
        [Label("单次执行任务最大数量（默认为1000）")]
        public static readonly Property<int?> MaxTaskQtyProperty = P<DataSyncCatchJobParameter>.Register(e => e.MaxTaskQty);
        public int? MaxTaskQty { get => GetProperty(MaxTaskQtyProperty); set => SetProperty(MaxTaskQtyProperty, value); }
    }
}
