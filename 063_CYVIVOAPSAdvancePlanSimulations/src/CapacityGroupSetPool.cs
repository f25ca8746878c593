/*
 * Caches per-day capacity figures for resource groups, along with a per-group flag built from
 * resource group detail rows. Load fetches the capacity sets for every calendar year the range
 * touches and indexes them by group id and a year-month key. GetGroupDataCapacity finds the record
 * for the date's month and uses the day of month to pick one of three helpers, each of which reads
 * the matching DayN field. Load also builds the flag map read by ResourceGroupIsOutMade. Load must
 * run before GetGroupDataCapacity is called with a nonzero group id.
 */
using CYVIVO.APS.Common.ResourceGroups;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    public class CapacityGroupSetPool
    {
        /// <summary>
        /// Group id, then a key of Year + "-" + Month, holding that month's capacity set.
        /// </summary>
        private Dictionary<double, Dictionary<string, CapacitySet>> DicGroupCapacity { get; set; }
        public Dictionary<double, bool> DicResIsOutMade { get; set; }
        public void Load(DateTime from, DateTime to, List<double> groupIds)
        {
            var years = new List<string>();
            int year = from.Year;
            // Collects each year from from.Year through to.Year as a string. The exit check comes
            // after the add, so at least one year is listed even when to falls before from.
            while(true)
            {
                years.Add(year.ToString());
                if (year >= to.Year)
                    break;
                year++;
            }
            var data = AppRuntime.Service.Resolve<CapacitySetController>().GetYearCapacitySet(years, groupIds);
            DicGroupCapacity = new Dictionary<double, Dictionary<string, CapacitySet>>();
            var groups = data.GroupBy(x => x.ResourceGroupId);
            foreach (var group in groups)
            {
                if (!DicGroupCapacity.ContainsKey(group.Key))
                    DicGroupCapacity[group.Key] = new Dictionary<string, CapacitySet>();
                foreach (var item in group)
                {
                    // A later record with the same group and year-month replaces the earlier one.
                    // GetGroupDataCapacity rebuilds this key from the date's year and month
                    // number, so it finds a record only where Year and Month render the same way.
                    DicGroupCapacity[group.Key][item.Year + "-" + item.Month] = item;
                }
            }
            DicResIsOutMade = new Dictionary<double, bool>();
            var groupsList = AppRuntime.Service.Resolve<ResourceGroupController>().GetResourceGroupDetailViewModels();
            var groupsIsMade = groupsList.GroupBy(x => x.ResourceGroupId);
            foreach (var group in groupsIsMade)
            {
                // A group counts as out-made when any of its detail rows is out-made; since
                // GroupBy yields each key once, the key check below always passes.
                var IsMade = group.Any(p => p.IsOutMade);
                if (!DicResIsOutMade.ContainsKey(group.Key))
                {
                    DicResIsOutMade[group.Key] = IsMade;
                }

            }

        }

        /// <summary>
        /// Returns false when Load has not run or when the group has no detail rows.
        /// </summary>
        public bool ResourceGroupIsOutMade(double groupId)
        {
           return DicResIsOutMade != null&&DicResIsOutMade.ContainsKey(groupId) && DicResIsOutMade[groupId];
        }

        /// <summary>
        /// 是否 已经获取了产能数据
        /// </summary>
        public bool IsGetForCapacityeSet(double groupId)
        {
            // Returns true once Load has indexed at least one capacity set for the group, whatever
            // months it covers.
            return DicGroupCapacity != null&&DicGroupCapacity.ContainsKey(groupId);
        }

        /// <summary>
        /// 查询具体日期产能数据
        /// </summary>
        public double GetGroupDataCapacity(double? groupId, DateTime date)
        {
            // A null or zero group id, an unknown group, a missing month and a null day field each
            // give 0.
            if (!groupId.HasValue || groupId.Value == 0)
                return 0;
            string key = date.Year.ToString() + "-" + date.Month;
            if (!DicGroupCapacity.ContainsKey(groupId.Value) || !DicGroupCapacity[groupId.Value].ContainsKey(key))
                return 0;

          var data = DicGroupCapacity[groupId.Value][key];
            double? value = 0;
            // Days 1–10, 11–20 and 21–31 go to separate helpers, so day 15 goes to the second
            // helper, which returns Day15.
            if (date.Day <= 10)
            {
                value = GetDateCapacityLessThan10(data, date);
            }
            else if (date.Day <= 20)
            {
                value = GetDateCapacityLessThan20(data, date);
            }
            else
            {
                value = GetDateCapacityLessThan31(data, date);
            }
            return value.HasValue ? value.Value : 0;
        }

        /// <summary>
        /// Each helper maps a day to its DayN field. The default branch returns 0 for a day outside
        /// the helper's range, which GetGroupDataCapacity never passes.
        /// </summary>
        private double? GetDateCapacityLessThan10(CapacitySet data, DateTime date)
        {
            double? value = 0;
            switch (date.Day)
            {
                case 1:
                    value = data.Day1;
                    break;
                case 2:
                    value = data.Day2;
                    break;
                case 3:
                    value = data.Day3;
                    break;
                case 4:
                    value = data.Day4;
                    break;
                case 5:
                    value = data.Day5;
                    break;
                case 6:
                    value = data.Day6;
                    break;
                case 7:
                    value = data.Day7;
                    break;
                case 8:
                    value = data.Day8;
                    break;
                case 9:
                    value = data.Day9;
                    break;
                case 10:
                    value = data.Day10;
                    break;
                default:
                    value = 0;
                    break;
            }
            return value;
        }

        private double? GetDateCapacityLessThan20(CapacitySet data, DateTime date)
        {
            double? value = 0;
            switch (date.Day)
            {
                case 11:
                    value = data.Day11;
                    break;
                case 12:
                    value = data.Day12;
                    break;
                case 13:
                    value = data.Day13;
                    break;
                case 14:
                    value = data.Day14;
                    break;
                case 15:
                    value = data.Day15;
                    break;
                case 16:
                    value = data.Day16;
                    break;
                case 17:
                    value = data.Day17;
                    break;
                case 18:
                    value = data.Day18;
                    break;
                case 19:
                    value = data.Day19;
                    break;
                case 20:
                    value = data.Day20;
                    break;
                default:
                    value = 0;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Covers days 21 through 31. In a shorter month the last fields are never read, because
        /// DateTime's Day cannot exceed that month's length.
        /// </summary>
        private double? GetDateCapacityLessThan31(CapacitySet data, DateTime date)
        {
            double? value = 0;
            switch (date.Day)
            {
                case 21:
                    value = data.Day21;
                    break;
                case 22:
                    value = data.Day22;
                    break;
                case 23:
                    value = data.Day23;
                    break;
                case 24:
                    value = data.Day24;
                    break;
                case 25:
                    value = data.Day25;
                    break;
                case 26:
                    value = data.Day26;
                    break;
                case 27:
                    value = data.Day27;
                    break;
                case 28:
                    value = data.Day28;
                    break;
                case 29:
                    value = data.Day29;
                    break;
                case 30:
                    value = data.Day30;
                    break;
                case 31:
                    value = data.Day31;
                    break;
                default:
                    value = 0;
                    break;
            }
            return value;
        }
    }
}
