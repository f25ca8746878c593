/*
 * Reads, deletes and fills capacity-set rows, each holding one month of per-day capacity for one
 * resource group and one year. SetDefaultcapacitySet builds a calendar for the year and takes the
 * WIP resources joined to the group through ResourceGroupDetail. For every day of each month it
 * multiplies the first resource's calendar duration by the group's total resource quantity. Both
 * it and SaveCapacitySet first call GetYearCapacitySet to see whether rows for that year and group
 * already exist, mark the entities Modified if so, and then save the whole list in one repository
 * call.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Resources.WipResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.APS.Common.ResourceGroups
{
    /// <summary>
    /// 产能设置控制器
    /// </summary>
    public class CapacitySetController : DomainController
    {
        /// <summary>
        /// 通过年和月份信息获取产能设置集合
        /// </summary>
        /// <param name="years">年份集合</param>
        /// <param name="groupIds">资源组ID集合</param>
        /// <returns>产能设置集合</returns>
        public virtual EntityList<CapacitySet> GetYearCapacitySet(List<string> years, List<double> groupIds)
        {
            var query = Query<CapacitySet>();

            // years.Count throws on a null list. When the list is empty, no year condition is
            // added at this step.
            if (years.Count>0) query.Where(x => years.Contains(x.Year));

            return query.Where(x => groupIds.Contains(x.ResourceGroupId)).OrderBy(x=>x.Month).ToList();
        }

        /// <summary>
        /// 通过年和月份信息获取产能设置集合
        /// </summary>
        /// <param name="year">年份集合</param>
        /// <param name="resourceGroupId">资源组ID</param>
        /// <returns>产能设置集合</returns>
        public virtual EntityList<CapacitySet> GetYearCapacitySet(string year, double resourceGroupId)
        {
            var query = Query<CapacitySet>();

            // The year condition is requested only when year differs from the empty string. The
            // group condition below always applies.
            if (year !="") query.Where(x => x.Year == year);

            // The result is ordered by Month. Its Count is what SetDefaultcapacitySet and
            // SaveCapacitySet use to choose between insert and update.
            return query.Where(x => x.ResourceGroupId == resourceGroupId).OrderBy(x => x.Month).ToList();
        }

        /// <summary>
        /// 删除年份和资源组对应的产能设置集合
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="resourceGroupId">资源组ID</param>
        public virtual void DeleteYearCapacitySet(string year, double resourceGroupId)
        {
            // Opens a transaction on the connection named by ApsCommonEntityDataProvider before
            // the delete is issued.
            using (var tran = DbAccesserFactory.TransactionScope(ApsCommonEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Removes every row matching both the year and the group in a single statement.
                DB.Delete<CapacitySet>().Where(p=>p.Year==year && p.ResourceGroupId==resourceGroupId).Execute();
                // This is reached only if Execute did not throw. The using block disposes the
                // scope in either case.
                tran.Complete();
            }
        }

        #region 资源设置默认排产

        /// <summary>
        /// 计算WIP资源的总台数
        /// </summary>
        /// <param name="wipResources">资源组下WIP资源的集合</param>
        /// <returns></returns>
        public virtual int SumWipResourceNumber(EntityList <WipResource> wipResources)
        {
            // The total is the sum of Qty, not the count of resources. For example, quantities 2
            // and 3 give 5, and an empty list gives 0.
            int number = 0;
            foreach (WipResource wipResource in wipResources)
            {
                number += wipResource.Qty;
            }
            return number;
        }

        /// <summary>
        /// 根据月份设置默认排产
        /// </summary>
        /// <param name="capacitySets">某年对应资源组的产能设置</param>
        /// <returns>该资源组对应的设定产能</returns>
        public virtual EntityList<CapacitySet> SetDefaultcapacitySet(EntityList<CapacitySet> capacitySets)
        {
            #region 变量

            // Only the first entry supplies Year and ResourceGroupId, so all entries are expected
            // to share them. An empty list makes capacity null, and the next line throws.
            CapacitySet capacity = capacitySets.FirstOrDefault();
            // Rows already stored for this year and group. A non-zero count makes the loop mark
            // entities Modified; otherwise they are marked New.
            int count = GetYearCapacitySet(capacity.Year, capacity.ResourceGroupId).Count;
            string startTime = Convert.ToString(capacity.Year) + "-01-01";//开始时间
            DateTime time = Convert.ToDateTime(startTime);
            // time is already January 1, so DayOfYear is 1 and beginTime equals time.
            DateTime beginTime = time.AddDays(-time.DayOfYear + 1);
            DateTime endTime = time.AddYears(1);//结束时间
            // endTime is January 1 of the following year. Subtracting its DayOfYear (1) gives
            // December 31 of the target year, so the pool spans exactly that year.
            DateTime setEndTime = endTime.AddDays(-endTime.DayOfYear);
            var calendarPool = new Calendars.CalendarPool(beginTime, setEndTime);

            EntityList<WipResource> wipResources = Query<WipResource>()
                .Join<ResourceGroupDetail>((x, y) => x.Id == y.WipResourceId)
                .Where<ResourceGroupDetail>((x, y) => y.ResourceGroupId == capacity.ResourceGroupId)
                .ToList();//每个资源组下的WIP资源集合
            #endregion
            int wipNumbers = wipResources.Count();
            // With no linked resources, nothing is computed or saved, and the list is returned as
            // it was passed in.
            if (wipNumbers>0)
            {
                // The total quantity of the group's resources becomes the multiplier applied to
                // each working day's duration.
                int sumWipResource = this.SumWipResourceNumber(wipResources);//这个资源组下合并人数（设计数）

                #region 计算WIP资源对应的日历可工作时间

                //计算资源组下WIP资源对应的日可用时间
                List<double> kList = new List<double>();
                // Only the first resource's calendar is loaded, and it stands for the whole
                // group's daily duration.
                WipResource wipResource = wipResources.FirstOrDefault();//先取一个WIP资源对应的可用时长作为资源组的可用时长
                kList.Add(wipResource.Id);
                // Loads that id into the pool before GetDayDuration is queried for it inside the
                // loop.
                calendarPool.SimpleLoad(kList);

                #endregion

                #region 根据WIP可用日历设置排程

                //根据WIP对应的日历计算相应的月日的资源可用时长
                foreach (CapacitySet tempCapacitySet in capacitySets)
                {
                    // Keys are day numbers. A day with no key leaves the matching DayN property
                    // untouched in SetCapacity.
                    Dictionary<int, double?> dayDic = new Dictionary<int, double?>();
                    for (int j = 1; j <=31; j++)
                    {
                        DateTime dt1;
                        // All 31 day numbers are tried. TryParse rejects days that do not exist in
                        // the month, such as 30 in February, so those days never get a key.
                        bool success = DateTime.TryParse(tempCapacitySet.Year + "-" + tempCapacitySet.Month + "-" + j, out dt1);
                        if (success)
                        {
                            dt1 = Convert.ToDateTime(tempCapacitySet.Year + "-" + tempCapacitySet.Month + "-" + j);
                            double durationWip = calendarPool.GetDayDuration(wipResource.Id, dt1, false);
                            // A positive duration becomes capacity. Zero or less stores null for
                            // that day.
                            if (durationWip > 0)
                            {
                                // When the summed quantity is 0, the single duration is kept.
                                // Otherwise a duration of 8 with total quantity 5 stores 40.
                                if (sumWipResource == 0)
                                {
                                    dayDic.Add(j, durationWip);
                                }
                                else
                                {
                                    dayDic.Add(j, durationWip * sumWipResource);
                                }
                            }
                            else
                            {
                                dayDic.Add(j, null);
                            }
                        }
                    }
                    // The map is copied into Day1..Day31 before the persistence status is set.
                    this.SetCapacity(tempCapacitySet, dayDic);
                    if (count > 0)
                    {//修改操作把状态修改为修改状态

                        tempCapacitySet.PersistenceStatus = PersistenceStatus.Modified;
                    }
                    else
                    {//新增操作把状态修改为新增状态

                        tempCapacitySet.PersistenceStatus = PersistenceStatus.New;

                    }
                }
                #endregion
                // A single save covers the whole list, after every entity has its values and
                // status.
                RepositoryFactory.Save(capacitySets);
            }
            return capacitySets;
        }

        /// <summary>
        /// 根据获取当月默认设定排产
        /// </summary>
        /// <param name="capatitySet">某年对应资源组的产能设置</param>
        /// <param name="dayDic">产能设置天天对应的字典列表</param>
        private void SetCapacity(CapacitySet capatitySet,Dictionary<int,double?> dayDic)
        {
            // Each DayN is written only when its key exists. Days absent from the map, such as 31
            // in a 30-day month, keep their previous value.
            if (dayDic.ContainsKey(1))
            {
                capatitySet.Day1 = dayDic[1];
            }
            if (dayDic.ContainsKey(2))
            {
                capatitySet.Day2 = dayDic[2];
            }
            if (dayDic.ContainsKey(3))
            {
                capatitySet.Day3 = dayDic[3];
            }
            if (dayDic.ContainsKey(4))
            {
                capatitySet.Day4 = dayDic[4];
            }
            if (dayDic.ContainsKey(5))
            {
                capatitySet.Day5 = dayDic[5];
            }
            if (dayDic.ContainsKey(6))
            {
                capatitySet.Day6 = dayDic[6];
            }
            if (dayDic.ContainsKey(7))
            {
                capatitySet.Day7 = dayDic[7];
            }
            if (dayDic.ContainsKey(8))
            {
                capatitySet.Day8 = dayDic[8];
            }
            if (dayDic.ContainsKey(9))
            {
                capatitySet.Day9 = dayDic[9];
            }
            if (dayDic.ContainsKey(10))
            {
                capatitySet.Day10 = dayDic[10];
            }
            if (dayDic.ContainsKey(11))
            {
                capatitySet.Day11 = dayDic[11];
            }
            if (dayDic.ContainsKey(12))
            {
                capatitySet.Day12 = dayDic[12];
            }
            if (dayDic.ContainsKey(13))
            {
                capatitySet.Day13 = dayDic[13];
            }
            if (dayDic.ContainsKey(14))
            {
                capatitySet.Day14 = dayDic[14];
            }
            if (dayDic.ContainsKey(15))
            {
                capatitySet.Day15 = dayDic[15];
            }
            if (dayDic.ContainsKey(16))
            {
                capatitySet.Day16 = dayDic[16];
            }
            if (dayDic.ContainsKey(17))
            {
                capatitySet.Day17 = dayDic[17];
            }
            if (dayDic.ContainsKey(18))
            {
                capatitySet.Day18 = dayDic[18];
            }
            if (dayDic.ContainsKey(19))
            {
                capatitySet.Day19 = dayDic[19];
            }
            if (dayDic.ContainsKey(20))
            {
                capatitySet.Day20 = dayDic[20];
            }
            if (dayDic.ContainsKey(21))
            {
                capatitySet.Day21 = dayDic[21];
            }
            if (dayDic.ContainsKey(22))
            {
                capatitySet.Day22 = dayDic[22];
            }
            if (dayDic.ContainsKey(23))
            {
                capatitySet.Day23 = dayDic[23];
            }
            if (dayDic.ContainsKey(24))
            {
                capatitySet.Day24 = dayDic[24];
            }
            if (dayDic.ContainsKey(25))
            {
                capatitySet.Day25 = dayDic[25];
            }
            if (dayDic.ContainsKey(26))
            {
                capatitySet.Day26 = dayDic[26];
            }
            if (dayDic.ContainsKey(27))
            {
                capatitySet.Day27 = dayDic[27];
            }
            if (dayDic.ContainsKey(28))
            {
                capatitySet.Day28 = dayDic[28];
            }
            if (dayDic.ContainsKey(29))
            {
                capatitySet.Day29 = dayDic[29];
            }
            if (dayDic.ContainsKey(30))
            {
                capatitySet.Day30 = dayDic[30];
            }
            if (dayDic.ContainsKey(31))
            {
                capatitySet.Day31 = dayDic[31];
            }
        }
        #endregion

        #region 保存跟修改产能设置

        /// <summary>
        /// 某年对应资源组的产能设置
        /// </summary>
        /// <param name="capacitySets">某年对应资源组的产能设置</param>
        /// <returns>该资源组对应的设定产能</returns>
        public virtual EntityList<CapacitySet> SaveCapacitySet(EntityList<CapacitySet> capacitySets)
        {
            CapacitySet capacity = capacitySets.FirstOrDefault();
            // The first entry supplies the year and group. An empty list makes capacity null, and
            // this line throws.
            int count = GetYearCapacitySet(capacity.Year, capacity.ResourceGroupId).Count;//判断如果小于1，那么就是新增操作

            // When no rows exist, the entities keep whatever statuses they arrived with.
            if (count>0)
            {//修改操作把状态修改为修改状态
                foreach (CapacitySet tempCapacitySet in capacitySets)
                {
                    tempCapacitySet.PersistenceStatus = PersistenceStatus.Modified;
                }
            }

            // Saves the list with the statuses it now carries and returns the same instance.
            RepositoryFactory.Save(capacitySets);
            return capacitySets;
        }
        #endregion
    }
}
