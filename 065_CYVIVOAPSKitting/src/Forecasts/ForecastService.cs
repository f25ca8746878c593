/*
 * Converts forecast quantities between stored per-day rows and per-year, per-item view models that
 * carry week and month totals, and starts a forecast calculation for a project. Reading groups day
 * rows by year and item and sums them into WeekN and MonthN properties found by reflection. Saving
 * validates the submitted rows, spreads each week or month total over its days through
 * ConvertByWeek or ConvertByMonth, deletes the rows of any changed year-and-item key, and then
 * SaveForecastDay updates existing days or batch-inserts new ones. SaveForecastDay fills
 * ExistForecastDayList, which GetForeDayFromDic reads, so the dictionary must be loaded before any
 * lookup.
 */
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.Forecasts.Daos;
using CYVIVO.APS.Kitting.Forecasts.ViewModels;
using CYVIVO.APS.Kitting.ForecastProjects.Daos;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace CYVIVO.APS.Kitting.Forecasts
{
    /// <summary>
    /// 需求预测维护service
    /// </summary>
    public class ForecastService : DomainService
    {
        private readonly ForecastDayDao _forecastDayDao;

        public ForecastService(ForecastDayDao forecastDayDao)
        {
            _forecastDayDao = forecastDayDao;
        }

        /// <summary>
        /// 预测天表分页查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList GetForecastDaysByPage(ForecastDayCriteria criteria)
        {
            return _forecastDayDao.GetForecastDaysByPage(criteria);
        }

        /// <summary>
        /// 预测ViewModel分页查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ForecastViewModel> GetForecastViewModels(ForecastViewModelCriteria criteria)
        {
            if (criteria == null)
                throw new ArgumentNullException(nameof(criteria));
            EntityList<ForecastViewModel> viewModels = new EntityList<ForecastViewModel>();
            var fcriteria = new ForecastDayCriteria();
            fcriteria.BeginYear = criteria.BeginYear;
            fcriteria.EndYear = criteria.EndYear;
            fcriteria.ItemName = criteria.ItemName;
            fcriteria.ItemCode = criteria.ItemCode;
            var list = _forecastDayDao.GetForecastDayList(fcriteria);
            // With no day rows the item lookup is skipped and an empty list with no total count is
            // returned.
            if (list.Count <= 0)
            {
                return viewModels;
            }
            // Items are fetched only for the distinct item ids present in the day rows.
            var tmpItems = AppRuntime.Service.Resolve<ItemController>().GetItemList(list.Select(p => p.ItemId).Distinct().ToList());
            var itemDic = tmpItems.ToDictionary(p => p.Id);

            // One view model is built per (Year, ItemId) pair, ordered by year.
            var refers = list.GroupBy(x => new { x.Year, x.ItemId }).OrderBy(p => p.Key.Year).ToList();
            var type = typeof(ForecastViewModel);
            foreach (var refer in refers)
            {
                var item = Activator.CreateInstance(type);
                // Each week total sums Qty over every day row with that week number, e.g. seven
                // rows of 10 in week 7 give Week7 = 70. A property name with no match is skipped,
                // so that total is dropped.
                var weekTotals = refer.GroupBy(x => x.Week).Select(g => new { Week = g.Key, Sum = g.Sum(p => p.Qty) });
                string propName = string.Empty;
                foreach (var week in weekTotals)
                {
                    propName = "Week{0}".FormatArgs(week.Week);
                    var prop = type.GetProperties().FirstOrDefault(p => p.Name.Equals(propName));
                    if (prop != null)
                    {
                        prop.SetValue(item, week.Sum);
                    }
                }

                // Months are grouped independently of weeks, so a week that spans two months adds
                // to both month totals.
                var monthTotals = refer.GroupBy(x => x.Month).Select(g => new { Month = g.Key, Sum = g.Sum(p => p.Qty) });
                foreach (var month in monthTotals)
                {
                    propName = "Month{0}".FormatArgs(month.Month);
                    var prop = type.GetProperties().FirstOrDefault(p => p.Name.Equals(propName));
                    if (prop != null)
                    {
                        prop.SetValue(item, month.Sum);
                    }
                }
                var viewModel = item as ForecastViewModel;
                viewModel.Year = refer.Key.Year;
                viewModel.ItemId = refer.Key.ItemId;
                // The loaded key is kept in the Original fields so SaveForecast can tell when the
                // year or item was changed and remove the rows stored under the old key.
                viewModel.OriginalYear = viewModel.Year;
                viewModel.OriginalItemId = viewModel.ItemId;
                // If the item is not in the dictionary, TryGetValue leaves item1 null and the view
                // model's Item stays null.
                itemDic.TryGetValue(refer.Key.ItemId, out Item item1);
                viewModel.Item = item1;

                viewModels.Add(viewModel);
            }
            // The total count equals the number of rows built here.
            viewModels.SetTotalCount(viewModels.Count);
            return viewModels;
        }

        /// <summary>
        /// 删除预测计划
        /// </summary>
        /// <param name="datas"></param>
        public virtual void DeleteForecast(EntityList<ForecastViewModel> datas)
        {
            if (datas == null || datas.Count == 0)
            {
                throw new ValidationException("请选择要删除的预测订单".L10N());
            }
            // scope.Complete is reached only after every delete has run, so a failing delete stops
            // the commit for the whole batch.
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                foreach (var data in datas)
                {
                    _forecastDayDao.Delete(data.Year, data.ItemId);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// 保存需求预测，预测数量只能录入一次，不能反复覆盖
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="dimension"></param>
        public virtual void SaveForecast(EntityList<ForecastViewModel> datas, string dimension)
        {
            List<string> validateErrorList = new List<string>();
            if (datas == null || datas.Count == 0)
            {
                throw new ValidationException("请录入预测订单".L10N());
            }

            // Database time is used for the year check so the client clock does not decide which
            // years are past.
            var now = _forecastDayDao.GetDbTime();//只能预测当前年及以后的数据，不能预测历史数据

            //录入的预测年份不能小于当前年份
            if (datas.Any(p => p.Year < now.Year && p.OriginalYear == 0 && p.OriginalItemId == 0))
            {
                throw new ValidationException("不能录入往年的预测订单".L10N());
            }

            // These ids also limit which existing day rows SaveForecastDay loads for matching.
            List<double> itemIds = datas.Select(p => p.ItemId).Distinct().ToList();
            var items = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds);

            var dicItems = items.ToDictionary(p => p.Id);

            // Duplicate (Year, ItemId) pairs in the submitted batch are all reported in one
            // exception joined by ";", with an empty item code when the item is unknown.
            var duplicateGroups = datas.GroupBy(p => new { p.Year, p.ItemId }).Select(g => new { g.Key.Year, g.Key.ItemId, Count = g.Count() }).Where(p => p.Count > 1);
            if (duplicateGroups.Any())
            {
                duplicateGroups.ForEach(p => {
                    string itemCode = string.Empty;
                    if (dicItems.TryGetValue(p.ItemId, out Item item))
                    {
                        itemCode = item.Code;
                    }
                    validateErrorList.Add("物料【{0}】在年【{1}】已重复".L10nFormat(itemCode, p.Year));
                });
                if (validateErrorList.Count > 0)
                {
                    throw new ValidationException(string.Join(";", validateErrorList));
                }
            }

            EntityList<ForecastDay> weekForecastList = new EntityList<ForecastDay>();

            foreach (var data in datas)
            {
                // ItemId and Year are read by reflection; if a property is absent the value stays
                // 0, item 0 is not found and the save is rejected.
                PropertyInfo[] propertyInfos = data.GetType().GetProperties();
                double itemId = 0;
                PropertyInfo itemIdProp = propertyInfos.FirstOrDefault(p => p.Name == "ItemId");
                if (itemIdProp != null)
                    itemId = (double)itemIdProp.GetValue(data);
                // Any unknown item aborts the whole save before anything is written, because every
                // conversion runs ahead of the transaction.
                if (!(dicItems.TryGetValue(itemId, out Item item)))
                {
                    throw new ValidationException("物料Id【{0}】不存在物料".L10nFormat(itemId));
                }

                int year = 0;
                PropertyInfo yearProp = propertyInfos.FirstOrDefault(p => p.Name == "Year");
                if (yearProp != null)
                    year = (int)yearProp.GetValue(data);

                //按月/周分割为按天数据
                if ("月".Equals(dimension))
                {
                    ConvertByMonth(data, weekForecastList, propertyInfos, itemId, year);
                }
                else
                {
                    ConvertByWeek(data, weekForecastList, propertyInfos, itemId, year);
                }
            }

            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                foreach (var data in datas)
                {
                    // When the key differs from the loaded one, every row under the original key
                    // is marked Deleted and saved, before the new day rows are written.
                    if (data.ItemId != data.OriginalItemId || data.Year != data.OriginalYear)
                    {
                        EntityList<ForecastDay> olds = _forecastDayDao.GetForecastDays(data.OriginalYear, data.OriginalItemId);
                        olds.ForEach(p => {
                            p.PersistenceStatus = PersistenceStatus.Deleted;
                        });
                        _forecastDayDao.SaveList(olds);
                    }
                }
                // SaveForecastDay opens its own scope inside this one, so its inserts and updates
                // share this outer transaction's outcome.
                SaveForecastDay(itemIds, weekForecastList);
                scope.Complete();
            }
        }

        private void ConvertByWeek(ForecastViewModel data, EntityList<ForecastDay> weekForecastList, PropertyInfo[] propertyInfos, double itemId, int year)
        {
            DateTime now = DateTime.Today;
            var weekProps = propertyInfos.Where(p => p.Name.Contains("Week")).ToList();
            int startWeek = 1;
            var tmpNowTime = _forecastDayDao.GetDbTime();
            // For the current year, splitting starts at the current week; the same Monday-first,
            // FirstDay rule is used by CalcWeekDay and ConvertByMonth, so week numbers agree.
            // Other years start at week 1.
            if (tmpNowTime.Year == year)
                startWeek = new GregorianCalendar().GetWeekOfYear(new DateTime(tmpNowTime.Year, tmpNowTime.Month, tmpNowTime.Day), CalendarWeekRule.FirstDay, DayOfWeek.Monday);
            // Week 53 is tried in every year; CalcWeekDay returns false when that week would begin
            // after 31 December.
            for (int week = startWeek; week <= 53; week++)
            {
                string weekStr = "Week" + week;
                PropertyInfo weekProp = weekProps.FirstOrDefault(p => p.Name == weekStr);
                if (weekProp != null)
                {
                    // The unbox requires the week property to hold a decimal.
                    decimal Qty = (decimal)weekProp.GetValue(data);
                    DateTime first, last;
                    if (CalcWeekDay(year, week, out first, out last))
                    {
                        // A week has 1 to 7 days, because the first and last weeks of a year may
                        // be partial.
                        var days = (int)((last - first).TotalDays) + 1;
                        // Example: Qty 100 over 7 days gives floor 14 and remainder 2, so six days
                        // get 14 and the last day 16, a total of 100.
                        decimal perdayVal = decimal.Floor(Qty / days);
                        decimal moduleVal = Qty % days;
                        for (int i = 0; i < days; i++)
                        {
                            ForecastDay fDay = new ForecastDay();
                            fDay.ItemId = itemId;
                            fDay.ForecastDate = first.AddDays(i);
                            // Days before today are skipped together with their share, which is
                            // not moved to the remaining days; for a past year every day is
                            // skipped.
                            if (fDay.ForecastDate.Date < now)
                                continue;
                            fDay.Year = year;
                            fDay.Month = fDay.ForecastDate.Month;
                            // Week comes from the loop index, while Month comes from each day's
                            // own date.
                            fDay.Week = week;
                            if (i != days - 1)
                                fDay.Qty = perdayVal;
                            else
                                fDay.Qty = perdayVal + moduleVal;
                            weekForecastList.Add(fDay);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static because it needs no DAO; unlike ConvertByWeek, the starting month comes from the
        /// local clock.
        /// </summary>
        private static void ConvertByMonth(ForecastViewModel data, EntityList<ForecastDay> monthForecastList, PropertyInfo[] propertyInfos, double itemId, int year)
        {
            DateTime now = DateTime.Today;
            var weekProps = propertyInfos.Where(p => p.Name.Contains("Month")).ToList();
            int startMonth = 1;
            if (DateTime.Now.Year == year)
                startMonth = DateTime.Now.Month;
            for (int month = startMonth; month <= 12; month++)
            {
                string monthStr = "Month" + month;
                PropertyInfo monthProp = weekProps.FirstOrDefault(p => p.Name == monthStr);
                if (monthProp != null)
                {
                    decimal Qty = (decimal)monthProp.GetValue(data);
                    // Example: Qty 100 in a 31-day month gives floor 3 and remainder 7, so days 1
                    // to 30 get 3 and day 31 gets 10.
                    var days = DateTime.DaysInMonth(year, month);
                    decimal perdayVal = decimal.Floor(Qty / days);
                    decimal moduleVal = Qty % days;
                    GregorianCalendar gc = new GregorianCalendar();
                    for (int i = 1; i <= days; i++)
                    {
                        ForecastDay fDay = new ForecastDay();
                        fDay.ItemId = itemId;
                        fDay.ForecastDate = new DateTime(year, month, i);
                        // As with weeks, a past day's share is dropped rather than redistributed.
                        if (fDay.ForecastDate.Date < now)
                            continue;
                        fDay.Year = year;
                        fDay.Month = month;
                        // The week number uses the same rule as ConvertByWeek, so reloaded rows
                        // regroup into matching week totals.
                        int weekOfYear = gc.GetWeekOfYear(new DateTime(year, month, i), CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                        fDay.Week = weekOfYear;
                        if (i != days)
                            fDay.Qty = perdayVal;
                        else
                            fDay.Qty = perdayVal + moduleVal;
                        monthForecastList.Add(fDay);
                    }
                }
            }
        }

        /// <summary>
        /// Existing rows are indexed by year, then item id, then date. The dictionary is replaced
        /// on each SaveForecastDay call.
        /// </summary>
        private Dictionary<int, Dictionary<double, Dictionary<DateTime, ForecastDay>>> ExistForecastDayList { get; set; }

        /// <summary>
        /// 写入预测天表
        /// </summary>
        /// <param name="itemIds"></param>
        /// <param name="forecastDayList"></param>
        private void SaveForecastDay(List<double> itemIds, EntityList<ForecastDay> forecastDayList)
        {
            DateTime now = DateTime.Today;
            // Existing rows are loaded only for the years that occur in the new rows.
            List<int> yearList = forecastDayList.Select(p => p.Year).Distinct().ToList();
            ExistForecastDayList = _forecastDayDao.GetForecastDaysDic(yearList, itemIds);
            var addList = new EntityList<ForecastDay>();
            var updateList = new EntityList<ForecastDay>();
            foreach (var item in forecastDayList)
            {
                if (item.ForecastDate.Date < now)
                    continue;
                var oldOne = GetForeDayFromDic(item.Year, item.ItemId, item.ForecastDate);
                // An existing day is overwritten even with zero, which clears it; a new day is
                // inserted only when Qty is positive, so zero days create no rows. Stored days
                // that are absent from the new list, such as past days, are left unchanged.
                if (oldOne != null)
                {
                    oldOne.Qty = item.Qty;
                    updateList.Add(oldOne);
                }
                else
                {
                    if (item.Qty > 0)
                        addList.Add(item);
                }
            }

            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                if (addList.Any())
                {
                    var addListCount = addList.Count;
                    //批量新增
                    var dayIds = BatchDataEntity.GetBatchEntityId<ForecastDay>(addListCount);
                    for (int i = 0; i < addListCount; i++)
                    {
                        addList[i].Id = dayIds[i];
                    }
                }
                _forecastDayDao.BatchInsert(addList);

                _forecastDayDao.SaveList(updateList);

                scope.Complete();
            }
        }

        /// <summary>
        /// 从索引中查询预测天
        /// </summary>
        /// <param name="year"></param>
        /// <param name="itemId"></param>
        /// <param name="foreDate"></param>
        /// <returns></returns>
        private ForecastDay GetForeDayFromDic(int year, double itemId, DateTime foreDate)
        {
            // Null is returned when the year, item or date level is missing; the date must equal
            // the stored key exactly, time part included.
            if (ExistForecastDayList.TryGetValue(year, out Dictionary<double, Dictionary<DateTime, ForecastDay>> dicByYear))
            {
                if (dicByYear.TryGetValue(itemId, out Dictionary<DateTime, ForecastDay> dicByItem))
                {
                    if (dicByItem.TryGetValue(foreDate, out ForecastDay ret))
                    {
                        return ret;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 根据年周算起始结束日期
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="week">周</param>
        /// <param name="first">起始日</param>
        /// <param name="last">截止日</param>
        /// <returns></returns>
        private bool CalcWeekDay(int year, int week, out DateTime first, out DateTime last)
        {
            first = DateTime.MinValue;
            last = DateTime.MinValue;

            // Out of range, both outs stay DateTime.MinValue and false is returned.
            if (year < 1700 || year > 9999)
            {
                return false;
            }

            if (week < 1 || week > 53)
            {
                return false;
            }

            var yearbegin = new DateTime(year, 1, 1);
            var yearend = new DateTime(year, 12, 31);
            // DayOfWeek counts Sunday as 0; remapping it to 7 gives Monday 1 through Sunday 7, so
            // the first Sunday is Jan 1 plus (7 - dayOfWeek) days.
            int dayOfWeek = (int)yearbegin.DayOfWeek;
            if (yearbegin.DayOfWeek == DayOfWeek.Sunday)
            {
                dayOfWeek = 7;
            }

            // Week 1 runs from 1 January to the first Sunday. Example: if 1 January is a Wednesday
            // (3), week 1 is 1 to 5 January and week 2 starts on Monday 6 January (1 January plus
            // 4 + 0 + 1 days).
            if (week == 1)     //1月上旬
            {
                first = yearbegin;
                last = yearbegin.AddDays(7 - dayOfWeek);
            }
            else
            {
                // Weeks after the first are full Monday-to-Sunday spans, with the last one cut at
                // 31 December.
                first = (yearbegin.AddDays(7 - dayOfWeek + (week - 2) * 7 + 1));
                last = first.AddDays(6);
                if (last > yearend)
                {
                    last = yearend;
                }
            }

            // The result is false when the week starts after 31 December, so the caller skips it.
            return first <= yearend;
        }

        /// <summary>
        /// 预测计算
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="calStartTime"></param>
        /// <param name="calEndTime"></param>
        public virtual void ExecuteForecast(double projectId, DateTime calStartTime, DateTime calEndTime)
        {
            ForecastTemplate template = new ForecastTemplate();
            // The project supplies the offsets, the ATO flag and the offset unit; a missing
            // project is rejected before the heartbeat starts.
            var project = AppRuntime.Service.Resolve<ForecastProjectDao>().GetProjectById(projectId);
            if (project == null)
            {
                throw new ValidationException("找不到对应方案！".L10N());
            }
            try
            {
                // The heartbeat is started before registration, data loading and analysis, which
                // run in that order. The finally block stops it whether or not they succeed.
                template.StartUpHeartbeat();

                template.RegisterForecastProject(project.ForwardOffset, project.BackwardOffset, calStartTime, calEndTime, project.IsAto, project.OffsetUnit);
                template.InitData();
                template.Analysis();
            }
            catch (ValidationException)
            {
                throw;
            }
            finally
            {
                if (template != null)
                {
                    template.StopHeartbeat();
                }
            }
        }

        /// <summary>
        /// 获取关系列表，用来实现预测自动冲销
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ForecastRelation> GetForecastRelations()
        {
            return _forecastDayDao.GetForecastRelations();
        }

        /// <summary>
        /// ForecastIds defaults to null and is passed unchanged to the DAO, which decides what null
        /// selects.
        /// </summary>
        public virtual Dictionary<double, ForecastDay> GetForecastDayIdEntityDic(List<double> ForecastIds = null)
        {
            return _forecastDayDao.GetForecastDayIdEntityDic(ForecastIds);
        }

        public virtual bool IsExistsItem(double itemId)
        {
            return _forecastDayDao.IsExistsItem(itemId);
        }
    }
}
