/*
 * Supplies forecast-order records to the forecast template's supply extraction. It works out an
 * optional latest date from the template's end date and backward offset, asks ForecastDayDao for
 * the matching supply records, and tags every returned record as forecast supply.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.ForecastProjects.Enums;
using CYVIVO.APS.Kitting.Forecasts.Daos;

namespace CYVIVO.APS.Kitting.Forecasts.Services
{
	/// <summary>
	/// 预测订单 -供应
	/// </summary>
	[ForeExtractionPoint("预测订单", "收集日期范围内并且预测数量>0的预测订单数据", false, 1)]
	public class SupplyManagementExtraction : IForeSupplyExtraction
	{
		protected readonly ForecastDayDao _forecastDayDao;

		public SupplyManagementExtraction()
		{
			this._forecastDayDao = AppRuntime.Service.Resolve<ForecastDayDao>();
		}

		public List<ForeSupplyInfo> ExtractionForeSupplyInfos(ForecastTemplate forecastTemplate)
		{
			List<ForeSupplyInfo> results = new List<ForeSupplyInfo>();

			DateTime? BackwardOffsetsMaxDate = null;

			//若BackwardOffsets不为null,则生成预测库的日期限制为模板的DateRangeEnd向后偏移
			if (forecastTemplate.BackwardOffsets != null)
			{
				// A day offset adds N days. Week and month offsets add N + 1 whole units, counted
				// as 7 and 31 days. Example: a week offset of 2 gives the end date plus 21 days,
				// and a month offset of 0 gives the end date plus 31 days. Any other unit leaves
				// the date null.
				if (forecastTemplate.OffsetUnit == OffsetUnit.Day)
				{
					BackwardOffsetsMaxDate = forecastTemplate.DateRangeEndValue.AddDays((double)forecastTemplate.BackwardOffsets);
				}
				else if (forecastTemplate.OffsetUnit == OffsetUnit.Week)
				{
					BackwardOffsetsMaxDate = forecastTemplate.DateRangeEndValue.AddDays((double)(forecastTemplate.BackwardOffsets + 1) * 7);
				}
				else if (forecastTemplate.OffsetUnit == OffsetUnit.Month)
				{
					BackwardOffsetsMaxDate = forecastTemplate.DateRangeEndValue.AddDays((double)(forecastTemplate.BackwardOffsets + 1) * 31);
				}
			}

			// When there is no offset, the date is passed on as null.
			results = this._forecastDayDao.GetForecastSupplyManagements(BackwardOffsetsMaxDate);

			foreach (ForeSupplyInfo info in results)
			{
				info.SupplyType = SupplySourceType.Forecast;
			}
			return results;
		}
	}

}
