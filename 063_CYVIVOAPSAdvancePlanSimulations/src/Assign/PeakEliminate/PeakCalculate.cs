/*
 * Smooths a series of period loads held as PeakInfo objects, changing their values in place.
 * PushForwardCaculation walks the list in order and caps each period at its share of capacity,
 * pulling later load forward to fill the room below the cap. EntiretyCaculation grows a group of
 * periods toward lower Index values while the group's average exceeds the next period's AgvValue,
 * and spreads the new average over the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign.PeakEliminate
{
    public class PeakCalculate
    {
        /// <summary>
        /// 新负荷上限,若不峰值平衡则为0
        /// </summary>
        public decimal CapacityUpperLimit { get; set; }

        /// <summary>
        /// 峰值前移计算
        /// </summary>
        /// <param name="source">待处理数据源</param>
        public void PushForwardCaculation(List<PeakInfo> source, decimal upperLimit)
        {
            decimal limitValue = upperLimit;
            // An upperLimit of zero or below leaves the list untouched, so it also turns the
            // smoothing off.
            if (limitValue <= 0) return;
            var lstDone = new List<PeakInfo>();
            decimal nextInitValue;

            nextInitValue = 0;
            foreach (var item in source)
            { //削峰计算and筛选待计算队列
                // The cap for each period is its CapacityValue times upperLimit, for example 10 ×
                // 0.9 = 9.
                limitValue = item.CapacityValue * upperLimit;//待削平的上限值
                // Subtracts the room left in the previous period from this one, mutating the
                // caller's InitValue. Example with upperLimit 1 and each capacity 10, InitValues
                // [4, 3, 8]: period 0 has a remaining total of 15, above 10, so its PveValue
                // becomes 10 and the carry is 6. Period 1 becomes 3 − 6 = −3, its total −3 + 8 = 5
                // fits, so its PveValue becomes 5 and the loop stops.
                item.InitValue -= nextInitValue;

                lstDone.Add(item);
                if (item.InitValue > 0)
                {
                    nextInitValue = 0;
                    // A period already above the cap keeps its own value and passes no carry on.
                    if (item.InitValue > limitValue)
                        item.PveValue = item.InitValue;
                    else
                    {
                        // Adds the load of every later period, to test whether everything left
                        // fits under this period's cap.
                        decimal bottomSum = source.Where(x => !lstDone.Contains(x)).Sum(x => x.InitValue);
                        decimal itemSum = bottomSum + item.InitValue;//当前与下所有月份总和

                        if (itemSum > limitValue)
                        {
                            //偏移峰值修改和偏移量
                            item.PveValue = limitValue;
                            // The room between the cap and this period's load is taken from the
                            // next period in the next pass.
                            nextInitValue = limitValue - item.InitValue;
                        }
                        else
                        {
                            // Everything left fits in this period, so the loop stops and the
                            // PveValue of later periods is not set.
                            item.PveValue = itemSum;//峰值后移：只确定当前月,并处理
                            break;
                        }
                    }
                }
                else
                {
                    // A period at zero or below after the carry still takes the cap, and its
                    // deficit grows the carry, because limit minus a negative value is larger than
                    // the limit.
                    decimal bottomSum = source.Where(x => !lstDone.Contains(x)).Sum(x => x.InitValue);
                    decimal itemSum = bottomSum + item.InitValue;//当前与下所有月份总和
                    if (itemSum > limitValue)
                    {
                        //偏移峰值修改和偏移量
                        item.PveValue = limitValue;
                        nextInitValue = limitValue - item.InitValue;
                    }
                    else
                    {
                        item.PveValue = itemSum;//峰值后移：只确定当前月,并处理
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 整体移动平均值计算
        /// </summary>
        /// <param name="source">原始数据源</param>
        public void EntiretyCaculation(List<PeakInfo> source, List<PeakInfo> targs)
        {
            // targs must not be empty, since Min throws on an empty list; a group that already
            // starts at Index 0 cannot grow.
            int index = targs.Min(x => x.Index);
            if (index == 0) return;
            do
            {
                index--;
                // Growth stops at the first missing Index, so it works only across consecutive
                // indexes.
                var addTarg = source.FirstOrDefault(x => x.Index == index);
                if (addTarg == null) return;
                var originAvg = targs.Average(x => x.InitValue);
                // Compares against the candidate's AgvValue, not its InitValue, so AgvValue must
                // already be filled in. Example: a group {Init 12} and a candidate with AgvValue 6
                // and Init 6 gives 12 > 6, so the candidate joins and both get AgvValue 9.
                if (originAvg > addTarg.AgvValue)
                    targs.Add(addTarg);
                else
                    return;
                var agv = targs.Average(x => x.InitValue);
                targs.ForEach(x => x.AgvValue = agv);
                // The recursive call starts from the newly added lowest Index and keeps extending
                // the group; when it returns, this loop checks again one step lower.
                EntiretyCaculation(source, targs);
                if (index == 0) return;
            } while (true);
        }

    }

    /// <summary>
    /// 峰值计算类
    /// </summary>
    public class PeakInfo
    {
        /// <summary>
        /// 数据序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 当前值
        /// </summary>
        public decimal InitValue { get; set; }
        /// <summary>
        /// 平均值
        /// </summary>
        public decimal AgvValue { get; set; }
        /// <summary>
        /// 削峰值
        /// </summary>
        public decimal PveValue { get; set; }
        /// <summary>
        /// 当月负荷
        /// </summary>
        public decimal LoadingValue { get; set; }
        /// <summary>
        /// 排程后负荷
        /// </summary>
        public decimal NewLoadingValue { get; set; }
        /// <summary>
        /// 最大负荷
        /// </summary>
        public decimal CapacityValue { get; set; }
        /// <summary>
        /// 加权平均 负荷/负荷上限 = 负荷率, 持续加约权重
        /// </summary>
        public decimal RatioValue { get; set; }
        /// <summary>
        /// 月份汇总
        /// </summary>
        public double MonthKey { get; set; }
    }


}
