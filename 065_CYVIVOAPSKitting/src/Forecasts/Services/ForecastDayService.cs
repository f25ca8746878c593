/*
 * Reads daily forecasts for one year and a set of item ids. It wraps the year in a single-element
 * list, because ForecastDayDao takes a list of years.
 */
using CYVIVO.APS.Kitting.Forecasts.Daos;
using System.Collections.Generic;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.Forecasts.Services
{
    public class ForecastDayService : DomainService
    {
        private readonly ForecastDayDao _forecastDayDao;

        public ForecastDayService(
            ForecastDayDao forecastDayDao
            )
        {
            this._forecastDayDao = forecastDayDao;
        }


        public virtual EntityList<ForecastDay> GetForecastDays(int year, List<double> itemIds)
        {
            var years = new List<int>();
            years.Add(year);

            return this._forecastDayDao.GetForecastDays(years, itemIds);
        }
    }
}
