/*
 * Query criteria for forecast view models: item code, item name and a year range, each held as a
 * registered managed property. Fetch hands the whole criteria object to ForecastService to load
 * the results.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.Forecasts.Services;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.Forecasts.ViewModels
{
    /// <summary>
    /// 预测订单查询条件
    /// </summary>
    [Serializable]
    [Label("预测订单查询条件")]
    [QueryEntity]
    public class ForecastViewModelCriteria : Criteria
    {
        /// <summary>
        /// The range defaults to the current year through the next one. Changing BeginYear later
        /// does not move EndYear.
        /// </summary>
        public ForecastViewModelCriteria()
        {
            BeginYear = DateTime.Now.Year;
            EndYear = BeginYear + 1;
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ForecastViewModelCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// Like the other properties here, the value is stored through the registered property
        /// rather than a field.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ForecastViewModelCriteria>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 开始年份
        /// </summary>
        [Label("开始年份")]
        public static readonly Property<int> BeginYearProperty = P<ForecastViewModelCriteria>.Register(e => e.BeginYear);

        public int BeginYear
        {
            get { return GetProperty(BeginYearProperty); }
            set { SetProperty(BeginYearProperty, value); }
        }

        /// <summary>
        /// 结束年份
        /// </summary>
        [Label("结束年份")]
        public static readonly Property<int> EndYearProperty = P<ForecastViewModelCriteria>.Register(e => e.EndYear);

        public int EndYear
        {
            get { return GetProperty(EndYearProperty); }
            set { SetProperty(EndYearProperty, value); }
        }

		/// <summary>
		/// Resolves ForecastService on each fetch and passes this object, including all the values
		/// set above.
		/// </summary>
		protected override CYVIVO.Domain.EntityList Fetch()

		{

			return AppRuntime.Service.Resolve<ForecastService>().GetForecastViewModels(this);

		}

	}
}
