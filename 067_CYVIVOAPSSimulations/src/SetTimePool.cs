/*
 * Holds the changeover time tables for the simulation. For a facility and a pair of tasks, it
 * answers how much front and behind changeover time applies and how alike the two tasks are. Load
 * must run first: it reads the mode and every record from SetTimeController, groups them by
 * SetTimeType, and builds one SetTimeDataDic per type for each direction, plus two reserve values.
 * Each query finds the facility in Sim.DicAllFacility, walks the types, and picks the matching
 * attribute pair of the two tasks for each type. It keeps the records GetData returns with a
 * positive Duration, and GetValueByConfig folds them into one number divided by 60.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SetTimes;
using CYVIVO.APS.SetTimes.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 換線時間池
    /// </summary>
    public class SetTimePool : DataPool
    {
        #region 換線時間  
        /// <summary>
        /// 前置換線時間
        /// </summary>
        public Dictionary<SetTimeType, SetTimeDataDic> DicFrontSetTimeInfo { get; set; } = new Dictionary<SetTimeType, SetTimeDataDic>();
        /// <summary>
        /// 後置換線時間
        /// </summary>
        public Dictionary<SetTimeType, SetTimeDataDic> DicBehindSetTimeInfo { get; set; } = new Dictionary<SetTimeType, SetTimeDataDic>();
        #endregion

        /// <summary>
        /// Passes the time window and owning simulation to DataPool; both dictionaries stay empty
        /// until Load runs.
        /// </summary>
        public SetTimePool(DateTime from, DateTime to, Simulation sim) : base(from, to, sim)
        {
        }

        /// <summary>
        /// 前置換線時間佔位時間
        /// </summary>
        public double FrontReserveValue { get; set; }

        /// <summary>
        /// 後置換線時間佔位時間
        /// </summary>
        public double BehindReserveValue { get; set; }

        /// <summary>
        /// 換線時間取值模式
        /// </summary>
        protected SetTimeMode TimeMode { get; set; }


        public override void Load()
        {
            // The mode is read before anything else because GetValueByConfig, called at the end of
            // Load and by every time query, depends on it.
            TimeMode = AppRuntime.Service.Resolve<SetTimeController>().GetSetTimeModeConfig();
            // Every record of both directions arrives in one list and is split below by
            // SetEnvironment.
            List<SetTimeInfo> sources = AppRuntime.Service.Resolve<SetTimeController>().GetAllTimeSet();

            // One group per SetTimeType present in the records; a type with no records at all gets
            // no entry in either dictionary.
            var tmpGroup = sources.GroupBy(x => x.SetTimeType);
            // Load replaces the dictionaries rather than adding to them, so calling it again
            // discards earlier tables.
            DicFrontSetTimeInfo = new Dictionary<SetTimeType, SetTimeDataDic>();
            DicBehindSetTimeInfo = new Dictionary<SetTimeType, SetTimeDataDic>();
            List<decimal> frontDurationList = new List<decimal>();
            List<decimal> behindDurationList = new List<decimal>();

            foreach (var item in tmpGroup)
            {
                // A record whose SetEnvironment is neither After nor Front lands in neither list.
                var after = item.Where(x => x.SetEnvironment == SetTimeEnvironment.After).ToList();
                var front = item.Where(x => x.SetEnvironment == SetTimeEnvironment.Front).ToList();

                // Both directions get an entry for every type present, even when that direction's
                // list is empty, so the key counts used by the similarity methods include such
                // types.
                SetTimeDataDic frontSetTimeDataDic = new SetTimeDataDic();
                frontSetTimeDataDic.InitData(front);
                DicFrontSetTimeInfo[item.Key] = frontSetTimeDataDic;
                SetTimeDataDic behindSetTimeDataDic = new SetTimeDataDic();
                behindSetTimeDataDic.InitData(after);
                DicBehindSetTimeInfo[item.Key] = behindSetTimeDataDic;

                // Only non-empty lists contribute, since Max throws on an empty sequence; each
                // type adds its single largest duration.
                if (front.Count > 0)
                {
                    frontDurationList.Add(front.Max(x => x.Duration));
                }
                if (after.Count > 0)
                {
                    behindDurationList.Add(after.Max(x => x.Duration));
                }
            }

            // The reserve values fold the per-type maxima by TimeMode. With maxima of 30 and 90
            // they become 0.5 under MIN, 2 under SUM and 1.5 otherwise. A direction with no
            // records gives 0.
            FrontReserveValue = (double)GetValueByConfig(frontDurationList);
            BehindReserveValue = (double)GetValueByConfig(behindDurationList);
        }

        /// <summary>
        /// 是否有前置換線時間
        /// </summary>
        /// <param name="faId">工段ID</param>
        /// <param name="currentVp">当前vp</param>
        /// <param name="frontVp">前置vp</param>
        /// <returns></returns>
        public bool HasFrontTime(double faId, ProductionTask currentVp, ProductionTask frontVp)
        {
            // True when at least one type yields a record with positive duration; an unknown
            // facility gives an empty list and so false.
            var valueList = GetFrontTimeInfo(faId, currentVp, frontVp);
            return valueList.Count > 0;
        }

        /// <summary>
        /// 是否有后置換線時間
        /// </summary>
        /// <param name="faId">工段ID</param>
        /// <param name="currentVp">当前vp</param>
        /// <param name="behindVp">后置vp</param>
        /// <returns></returns>
        public bool HasBehindTime(double faId, ProductionTask currentVp, ProductionTask behindVp)
        {
            // Same rule as HasFrontTime, using the behind tables and the current-then-following
            // task order.
            var valueList = GetBehindSetTimeInfo(faId, currentVp, behindVp);
            return valueList.Count > 0;
        }

        /// <summary>
        /// Reduces durations to one value: MIN and SUM act as named, and any other mode takes the
        /// maximum.
        /// </summary>
        private decimal GetValueByConfig(IEnumerable<decimal> lstData)
        {
            decimal value = 0;
            // Null or empty input returns 0 before the mode is looked at, so no matching record
            // always means zero time.
            if (lstData == null || lstData.Count() == 0)
            { return value; }

            switch (TimeMode)
            {
                case SetTimeMode.MIN:
                    value = lstData.Min();
                    break;
                case SetTimeMode.SUM:
                    value = lstData.Sum();
                    break;
                default:
                    value = lstData.Max();
                    break;
            }

            // The chosen value is divided by 60, so durations 45 and 75 under SUM give 2, under
            // MIN 0.75 and otherwise 1.25.
            return value / 60M;
        }

        /// <summary>
        /// 取得后置換線時間
        /// </summary>
        /// <param name="faId">工段ID</param>
        /// <param name="currentVp">当前VP</param>
        /// <param name="behindVp">后置VP</param>
        /// <returns></returns>
        private List<SetTimeInfo> GetBehindSetTimeInfo(double faId, ProductionTask currentVp, ProductionTask behindVp)
        {
            // Returned empty when the facility id is not in Sim.DicAllFacility, which callers read
            // as no changeover.
            var valueList = new List<SetTimeInfo>();

            // 若暂时查询不到工站，返回0
            var res = "";
            var des = "";
            Facility fac = null;
            if (Sim.DicAllFacility.ContainsKey(faId))
            { fac = Sim.DicAllFacility[faId]; }
            else
            { return valueList; }


            // Each behind table is queried with the current task as source and the following task
            // as destination, the reverse of the front lookup.
            foreach (var item in DicBehindSetTimeInfo.Keys)
            {
                // Picks which task attribute the type compares; for example, ChangeItem compares
                // the two ItemCode values.
                switch (item)
                {
                    // 不同料號
                    case SetTimeType.ChangeItem:
                        // A null task leaves its side null through the null-conditional access,
                        // and that null is passed on to GetData.
                        res = currentVp?.ItemCode;
                        des = behindVp?.ItemCode;
                        break;
                    // 不同職種
                    case SetTimeType.ChangeOccupation:
                        res = currentVp?.TechParamCategory;
                        des = behindVp?.TechParamCategory;
                        break;
                    // 都是關鍵機
                    case SetTimeType.CompletedMachine:
                        res = currentVp?.SubResourceBarCode;
                        des = behindVp?.SubResourceBarCode;
                        break;
                    // 料種
                    case SetTimeType.MatFamily:
                        res = currentVp?.ItemExtPropName;
                        des = behindVp?.ItemExtPropName;
                        break;
                    // 模號
                    case SetTimeType.MultipleNo:
                        res = currentVp?.MouldBarCode;
                        des = behindVp?.MouldBarCode;
                        break;
                }


                // The false flag marks a behind lookup. Only records with a positive Duration are
                // kept, so a zero-length entry counts the same as no match.
                SetTimeInfo current = DicBehindSetTimeInfo[item].GetData(fac, res, des, false);
                if (current != null && current.Duration > 0)
                {
                    valueList.Add(current);
                }
            }

            return valueList;
        }

        /// <summary>
        /// 取得后置換線時間
        /// </summary>
        /// <param name="faId"></param>
        /// <param name="currentVp"></param>
        /// <param name="behindVp"></param>
        /// <returns></returns>
        private List<SetTimeInfo> GetBehindSetTimeInfo(double faId, CompareTask currentVp, CompareTask behindVp)
        {
            // Same lookup as the ProductionTask overload, reading the same five attributes from
            // CompareTask; GetBehindTimeSimilarity relies on this version.
            var valueList = new List<SetTimeInfo>();

            // 若暂时查询不到工站，返回0
            string res = "";
            string des = "";
            Facility fac = null;
            if (Sim.DicAllFacility.ContainsKey(faId))
            { fac = Sim.DicAllFacility[faId]; }
            else
            { return valueList; }

            // Keys are walked in dictionary order, which is also the order of the returned
            // records.
            foreach (var item in DicBehindSetTimeInfo.Keys)
            {
                switch (item)
                {
                    // 不同料號
                    case SetTimeType.ChangeItem:
                        res = currentVp?.ItemCode;
                        des = behindVp?.ItemCode;
                        break;
                    // 不同職種
                    case SetTimeType.ChangeOccupation:
                        res = currentVp?.TechParamCategory;
                        des = behindVp?.TechParamCategory;
                        break;
                    // 都是關鍵機
                    case SetTimeType.CompletedMachine:
                        res = currentVp?.SubResourceBarCode;
                        des = behindVp?.SubResourceBarCode;
                        break;
                    // 料種
                    case SetTimeType.MatFamily:
                        res = currentVp?.ItemExtPropName;
                        des = behindVp?.ItemExtPropName;
                        break;
                    // 模號
                    case SetTimeType.MultipleNo:
                        res = currentVp?.MouldBarCode;
                        des = behindVp?.MouldBarCode;
                        break;
                }

                // As in the other overload, the false flag selects the behind direction, and a
                // zero or negative Duration is ignored.
                SetTimeInfo current = DicBehindSetTimeInfo[item].GetData(fac, res, des, false);
                if (current != null && current.Duration > 0)
                {
                    valueList.Add(current);
                }
            }

            return valueList;
        }

        /// <summary>
        /// 取得后置換線時間
        /// </summary>
        /// <param name="faId">工段ID</param>
        /// <param name="currentVp">當前vp</param>
        /// <param name="behindVp">後置vp</param>
        /// <returns></returns>
        public decimal GetBehindTime(double faId, ProductionTask currentVp, ProductionTask behindVp)
        {
            // An unknown facility or no matching record yields 0. Otherwise the positive durations
            // found across types are folded by TimeMode; for example, 30 and 60 under SUM give
            // 1.5.
            var valueList = GetBehindSetTimeInfo(faId, currentVp, behindVp);
            return GetValueByConfig(valueList.Select(x => x.Duration));
        }

        /// <summary>
        /// 取得后置換線時間
        /// </summary>
        /// <param name="faId"></param>
        /// <param name="currentVp"></param>
        /// <param name="behindVp"></param>
        /// <returns></returns>
        public decimal GetBehindTime(double faId, CompareTask currentVp, CompareTask behindVp)
        {
            // CompareTask variant with the same folding and the same zero result when nothing
            // matches.
            var valueList = GetBehindSetTimeInfo(faId, currentVp, behindVp);
            return GetValueByConfig(valueList.Select(x => x.Duration));
        }

        /// <summary>
        /// 取得前置換線時間
        /// </summary>
        /// <param name="faId">工段ID</param>
        /// <param name="currentVp">当前VP</param>
        /// <param name="frontVp">前置VP</param>
        /// <returns></returns>
        private List<SetTimeInfo> GetFrontTimeInfo(double faId, ProductionTask currentVp, ProductionTask frontVp)
        {
            // Empty result here also stands for an unknown facility, so HasFrontTime returns false
            // and GetFrontTime returns 0 in that case.
            var valueList = new List<SetTimeInfo>();

            // 若暂时查询不到工站，返回0
            string res = "";
            string des = "";
            Facility fac = null;
            if (Sim.DicAllFacility.ContainsKey(faId))
            { fac = Sim.DicAllFacility[faId]; }
            else
            { return valueList; }

            // Front lookups reverse the pair: the preceding task is the source, the current task
            // is the destination, and GetData receives true.
            foreach (var item in DicFrontSetTimeInfo)
            {
                switch (item.Key)
                {
                    // 不同料號
                    case SetTimeType.ChangeItem:
                        res = frontVp?.ItemCode;
                        des = currentVp?.ItemCode;
                        break;
                    // 不同職種
                    case SetTimeType.ChangeOccupation:
                        res = frontVp?.TechParamCategory;
                        des = currentVp?.TechParamCategory;
                        break;
                    // 都是關鍵機
                    case SetTimeType.CompletedMachine:
                        res = frontVp?.SubResourceBarCode;
                        des = currentVp?.SubResourceBarCode;
                        break;
                    // 料種
                    case SetTimeType.MatFamily:
                        res = frontVp?.ItemExtPropName;
                        des = currentVp?.ItemExtPropName;
                        break;
                    // 模號
                    case SetTimeType.MultipleNo:
                        res = frontVp?.MouldBarCode;
                        des = currentVp?.MouldBarCode;
                        break;
                }

                // Only a positive Duration makes a type count as requiring front changeover.
                SetTimeInfo current = item.Value.GetData(fac, res, des, true);
                if (current != null && current.Duration > 0)
                {
                    valueList.Add(current);
                }
            }

            return valueList;
        }

        /// <summary>
        /// 取得前置換線時間訊息
        /// </summary>
        /// <param name="faId">工段ID</param>
        /// <param name="currentVp">当前VP</param>
        /// <param name="frontVp">前置VP</param>
        /// <returns></returns>
        private List<SetTimeInfo> GetFrontTimeInfo(double faId, CompareTask currentVp, CompareTask frontVp)
        {
            // CompareTask twin of the front lookup above, also used by GetFrontTimeSimilarity.
            var valueList = new List<SetTimeInfo>();

            // 若暂时查询不到工站，返回0
            string res = "";
            string des = "";
            Facility fac = null;
            if (Sim.DicAllFacility.ContainsKey(faId))
            { fac = Sim.DicAllFacility[faId]; }
            else
            { return valueList; }

            // Same source and destination order as the ProductionTask overload: preceding task
            // first, current task second.
            foreach (var item in DicFrontSetTimeInfo)
            {
                switch (item.Key)
                {
                    // 不同料號
                    case SetTimeType.ChangeItem:
                        res = frontVp?.ItemCode;
                        des = currentVp?.ItemCode;
                        break;
                    // 不同職種
                    case SetTimeType.ChangeOccupation:
                        res = frontVp?.TechParamCategory;
                        des = currentVp?.TechParamCategory;
                        break;
                    // 都是關鍵機
                    case SetTimeType.CompletedMachine:
                        res = frontVp?.SubResourceBarCode;
                        des = currentVp?.SubResourceBarCode;
                        break;
                    // 料種
                    case SetTimeType.MatFamily:
                        res = frontVp?.ItemExtPropName;
                        des = currentVp?.ItemExtPropName;
                        break;
                    // 模號
                    case SetTimeType.MultipleNo:
                        res = frontVp?.MouldBarCode;
                        des = currentVp?.MouldBarCode;
                        break;
                }

                SetTimeInfo current = item.Value.GetData(fac, res, des, true);
                if (current != null && current.Duration > 0)
                {
                    valueList.Add(current);
                }
            }

            return valueList;
        }

        /// <summary>
        /// 取得前置換線時間
        /// </summary>
        /// <param name="faId">工段ID</param>
        /// <param name="currentVp">當前VP</param>
        /// <param name="frontVp">前置VP</param>
        /// <returns></returns>
        public decimal GetFrontTime(double faId, ProductionTask currentVp, ProductionTask frontVp)
        {
            // Folds all positive front durations by TimeMode; for example, 20 and 40 under MIN
            // give about 0.33, and otherwise 0.67.
            var valueList = GetFrontTimeInfo(faId, currentVp, frontVp);
            return GetValueByConfig(valueList.Select(x => x.Duration));
        }

        /// <summary>
        /// 取得前置換線時間
        /// </summary>
        /// <param name="faId"></param>
        /// <param name="currentVp"></param>
        /// <param name="frontVp"></param>
        /// <returns></returns>
        public decimal GetFrontTime(double faId, CompareTask currentVp, CompareTask frontVp)
        {
            // CompareTask variant; returns 0 when the facility is unknown or no type matches.
            var valueList = GetFrontTimeInfo(faId, currentVp, frontVp);
            return GetValueByConfig(valueList.Select(x => x.Duration));
        }

        /// <summary>
        /// 取得GA相似度
        /// </summary>
        /// <param name="faId"></param>
        /// <param name="currentVp"></param>
        /// <param name="behindVp"></param>
        /// <returns></returns>
        public int[] GetBehindTimeSimilarity(double faId, CompareTask currentVp, CompareTask behindVp)
        {
            // With no behind types at all, the result is the pair {1, 1} instead of a count
            // derived from an empty table.
            if (DicBehindSetTimeInfo.Keys.Count == 0)
            {
                return new int[] { 1, 1 };
            }
            // Reuses the behind lookup, so the facility check and the positive-duration rule apply
            // here too.
            var valueList = GetBehindSetTimeInfo(faId, currentVp, behindVp);
            // Left starts as the type count; right is the number of types that produced no
            // positive changeover. For example, 5 types with 2 matches give right 3 and left 5.
            int left = DicBehindSetTimeInfo.Keys.Count;
            int right = left - valueList.Count;
            // When nothing matched, including an unknown facility, both values equal the type
            // count and the second pass is skipped.
            if (right == left)
            {
                return new int[] { right, left };
            }

            // For each type that produced no record, a difference between the two tasks'
            // attributes still raises left by one. Continuing the example, one differing attribute
            // among the 3 unmatched types yields {3, 6}.
            foreach (var type in DicBehindSetTimeInfo.Keys)
            {
                // A type counts as matched when any returned record carries that SetTimeType.
                if (valueList.Any(x => x.SetTimeType == type))
                {
                    continue;
                }

                string res = "";
                string des = "";
                // Same attribute choice and task order as the behind lookup: current task first,
                // following task second.
                switch (type)
                {
                    // 不同料號
                    case SetTimeType.ChangeItem:
                        res = currentVp?.ItemCode;
                        des = behindVp?.ItemCode;
                        break;
                    // 不同職種
                    case SetTimeType.ChangeOccupation:
                        res = currentVp?.TechParamCategory;
                        des = behindVp?.TechParamCategory;
                        break;
                    // 都是關鍵機
                    case SetTimeType.CompletedMachine:
                        res = currentVp?.SubResourceBarCode;
                        des = behindVp?.SubResourceBarCode;
                        break;
                    // 料種
                    case SetTimeType.MatFamily:
                        res = currentVp?.ItemExtPropName;
                        des = behindVp?.ItemExtPropName;
                        break;
                    // 模號
                    case SetTimeType.MultipleNo:
                        res = currentVp?.MouldBarCode;
                        des = behindVp?.MouldBarCode;
                        break;
                }
                // Plain string equality: two nulls are equal, while a null against a value counts
                // as different.
                if (res != des)
                {
                    left++;
                }
            }

            // Right never exceeds the type count, and left never falls below it.
            return new int[] { right, left };
        }

        /// <summary>
        /// 取得GA相似度
        /// </summary>
        /// <param name="faId"></param>
        /// <param name="currentVp"></param>
        /// <param name="frontVp"></param>
        /// <returns></returns>
        public int[] GetFrontTimeSimilarity(double faId, CompareTask currentVp, CompareTask frontVp)
        {
            // No front types gives {1, 1}, mirroring the behind version.
            if (DicFrontSetTimeInfo.Keys.Count == 0)
            {
                return new int[] { 1, 1 };
            }
            // Front lookup order applies: the preceding task is the source and the current task is
            // the destination.
            var valueList = GetFrontTimeInfo(faId, currentVp, frontVp);
            // Left starts at the front type count, and right counts the types without a positive
            // front changeover.
            int left = DicFrontSetTimeInfo.Keys.Count;
            int right = left - valueList.Count;
            // No matches, including an unknown facility, return the type count twice without
            // comparing attributes.
            if (right == left)
            {
                return new int[] { right, left };
            }

            // Each front type without a record adds one to left when the preceding and current
            // attributes differ.
            foreach (var type in DicFrontSetTimeInfo.Keys)
            {
                if (valueList.Any(x => x.SetTimeType == type))
                {
                    continue;
                }

                string res = "";
                string des = "";
                // Attribute pairs are taken in front order, matching the earlier GetFrontTimeInfo
                // call.
                switch (type)
                {
                    // 不同料號
                    case SetTimeType.ChangeItem:
                        res = frontVp?.ItemCode;
                        des = currentVp?.ItemCode;
                        break;
                    // 不同職種
                    case SetTimeType.ChangeOccupation:
                        res = frontVp?.TechParamCategory;
                        des = currentVp?.TechParamCategory;
                        break;
                    // 都是關鍵機
                    case SetTimeType.CompletedMachine:
                        res = frontVp?.SubResourceBarCode;
                        des = currentVp?.SubResourceBarCode;
                        break;
                    // 料種
                    case SetTimeType.MatFamily:
                        res = frontVp?.ItemExtPropName;
                        des = currentVp?.ItemExtPropName;
                        break;
                    // 模號
                    case SetTimeType.MultipleNo:
                        res = frontVp?.MouldBarCode;
                        des = currentVp?.MouldBarCode;
                        break;
                }
                // Same string equality rule as the behind version; null equals null.
                if (res != des)
                {
                    left++;
                }
            }

            // For example, 4 types with 1 match and 2 differing unmatched attributes give {3, 6}.
            return new int[] { right, left };
        }

        /// <summary>
        /// Empties and drops both tables. A query that reaches them afterwards would meet a null
        /// dictionary, so Load must run again before further use.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            // The null checks let a second call pass without error.
            if (DicFrontSetTimeInfo != null)
            {
                DicFrontSetTimeInfo.Clear();
                DicFrontSetTimeInfo = null;
            }

            if (DicBehindSetTimeInfo != null)
            {
                DicBehindSetTimeInfo.Clear();
                DicBehindSetTimeInfo = null;
            }
        }
    }
}
