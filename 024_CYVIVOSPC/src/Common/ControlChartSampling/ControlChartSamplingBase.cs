/*
 * Turns a list of dictionary rows into control-chart subgroups in two flows: one driven by a
 * ControlChartDefinition (auto mode), one driven by a ControlChartRule with spec limits passed in
 * (manual mode). Each flow validates the input and copies the row list. It then moves out-of-limit
 * or high-dispersion rows from the copy into a side list, sorts and groups the remaining rows, and
 * hands the groups to an abstract extraction method that subclasses implement. When rows were
 * removed under the flow's conditions, the full unfiltered input is also grouped and extracted,
 * and that result is stored in ExceedStandardDatas for the caller to read after the call. Subgroup
 * helpers pick a fixed number of rows from one group at random, from its start or from its end.
 */
using CYVIVO.ControlChart.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    /// <summary>
    /// Base for samplers: it holds the shared validation, removal, sorting, grouping and
    /// subgroup-picking steps, while subclasses decide how grouped rows become SimpleGroup items.
    /// ExceedStandardDatas is instance state written by the sample calls, so calls on the same
    /// instance share it.
    /// </summary>
    public abstract class ControlChartSamplingBase : IControlChartSampling
    {
        #region Fields
        /// <summary>
        /// Row key that carries a precomputed group label. When the definition enables real-time
        /// analysis, Validate requires this key in the first row, and Group uses its string form as
        /// the group key instead of building time slots.
        /// </summary>
        public const string RealTimeField = "RTA_GROUP";
        #endregion

        #region Properties
        /// <summary>
        /// Key names for manual-input rows, defaulting to ManualInputConstant values and settable
        /// per instance. Within this class only InputTimeField is read, by SortForManualMode and
        /// GroupForManualMode. The manual removal helpers read the ManualInputConstant keys
        /// directly, so changing these properties does not change which rows get filtered.
        /// </summary>
        public string InputTimeField { get; set; } = ManualInputConstant.InputTime;
        public string SampleValField { get; set; } = ManualInputConstant.SamplVal;
        public string SampleQtyField { get; set; } = ManualInputConstant.SamplQty;
        public string FailQtyField { get; set; } = ManualInputConstant.FailQty;
        public string DefectQtyField { get; set; } = ManualInputConstant.DefectQty;
        //超差数据集合，抽取时移除的均为超控制线数据
        public List<SimpleGroup> ExceedStandardDatas { get; set; }
        public List<Dictionary<object, object>> UnusedSampleList { get; set; }
        #endregion
        #region Implement Methods
        /// <summary>
        /// Subclass hook that turns ordered groups into SimpleGroup items. SampleForAutoMode calls
        /// it at most twice: once with isIgnoreUnUsedData true on the unfiltered rows when filling
        /// ExceedStandardDatas, and every time once with the default false on the filtered rows,
        /// whose result it returns.
        /// </summary>
        protected abstract List<SimpleGroup> SampleAndExtractForAutoMode(Dictionary<string, List<Dictionary<object, object>>> groupedDatas,
            ControlChartDefinition definition, bool isIgnoreUnUsedData = false);
        /// <summary>
        /// Manual-mode counterpart, called in the same two roles by SampleForManualMode; the groups
        /// it receives are keyed by the input-time value.
        /// </summary>
        protected abstract List<SimpleGroup> SampleAndExtractForManualMode(Dictionary<string, List<Dictionary<object, object>>> groupedDatas, ControlChartRule rule);
        #endregion
        #region Public Methods
        /// <summary>
        /// 分组和抽样
        /// </summary>
        /// <param name="datas">每行数据必须有作为X轴标签的属性</param>
        /// <param name="definition"></param>
        /// <returns></returns>
        public virtual List<SimpleGroup> SampleForAutoMode(List<Dictionary<object, object>> datas,
            ControlChartDefinition definition)
        {
            // Null arguments throw before any state changes. An empty list returns an empty result
            // without validation and leaves ExceedStandardDatas as it was.
            if (definition == null)
                throw new ArgumentNullException("definition");
            if (datas == null)
                throw new ArgumentNullException("datas");
            if (datas.Count == 0)
                return new List<SimpleGroup>();
            // Validation checks the sort and group keys on the first row before Sort and Group
            // index into them.
            Validate(definition, datas);

            //拷贝一份数据
            var newData = new List<Dictionary<object, object>>(datas);
            // Collects every row the removal step takes out. Because newData is a separate list,
            // removal shrinks only newData and the caller's datas keeps all rows; the row
            // dictionaries themselves are shared between both lists.
            var unUsedData = new List<Dictionary<object, object>>();
            // removeData is newData after removal, the same list instance, now holding only the
            // rows kept for charting.
            var removeData = RemoveContinuousData(newData, definition, ref unUsedData);
            // Sort may hand back removeData itself when no sort field has a typed value.
            var sortedDatas = Sort(removeData, definition);
            Dictionary<string, List<Dictionary<object, object>>> groupedDatas = Group(sortedDatas, definition);
            // The removal helpers add each row they take out to unUsedData and drop it from
            // removeData, so this branch runs when at least one row was removed. Example: 20 rows
            // with 3 removed gives 3 + 17 = 20, so ExceedStandardDatas is rebuilt from all 20
            // rows.
            if (unUsedData?.Count > 0 && unUsedData.Count + removeData.Count == datas.Count )
            {
                // Sorting the original list rather than newData lets the exceed-data pass see
                // removed and kept rows together, in chart order.
                var unsortData = Sort(datas, definition);
                Dictionary<string, List<Dictionary<object, object>>> unusedGroupData = Group(unsortData, definition);
                ExceedStandardDatas = SampleAndExtractForAutoMode(unusedGroupData, definition, true);
            }
            // The returned groups come from the filtered rows only.
            return SampleAndExtractForAutoMode(groupedDatas, definition);
        }

        /// <summary>
        /// Only the first row is checked. A later row lacking a sort or group key passes here and
        /// fails afterwards, when Sort or Group indexes it and the dictionary throws
        /// KeyNotFoundException.
        /// </summary>
        protected virtual void Validate(ControlChartDefinition definition, List<Dictionary<object, object>> datas)
        {
            if (datas.Count > 0)
            {
                List<string> requireFields = new List<string>();
                requireFields.AddRange(definition.SortFieldList.Select(sortField => sortField.Name));
                requireFields.AddRange(definition.GroupFieldList.Select(groupField => groupField.Name));
                foreach (string infield in requireFields)
                {
                    if (!datas[0].ContainsKey(infield))
                        throw new ValidationException("控制图定义{0}指定的字段[{1}]在数据中不存在，无法抽样".L10nFormat(definition.Code, infield));
                }
                // The RTA_GROUP key is required in real-time mode because Group reads it from
                // every row instead of computing time slots.
                if (definition.RealTimeAnalyzer == YesNo.Yes && !datas[0].ContainsKey(RealTimeField))
                    throw new ValidationException("数据中缺少实时监控字段{0}，无法抽样".L10nFormat(RealTimeField));
            }

        }

        /// <summary>
        /// Builds a multi-key ascending order from SortFieldList: the first usable field uses
        /// OrderBy and each later one uses ThenBy, so earlier fields take priority. A field whose
        /// values are all null or DBNull has no type and is skipped. If every field is skipped, the
        /// input list itself is returned unsorted; otherwise a new list is returned.
        /// </summary>
        protected virtual List<Dictionary<object, object>> Sort(List<Dictionary<object, object>> datas, ControlChartDefinition definition)
        {
            IOrderedEnumerable<Dictionary<object, object>> result = null;
            bool orderBy = false;
            for (int i = 0; i < definition.SortFieldList.Count; i++)
            {
                // fieldName and fieldType are declared inside the loop, so each key lambda keeps
                // its own field. The lambdas only run when ToList enumerates the ordered sequence.
                var fieldName = definition.SortFieldList[i].Name;
                // The type lets null and DBNull be replaced with a default of the same type;
                // leaving DBNull among boxed ints would make the default comparer throw.
                Type fieldType = GetFiledType(datas, definition.SortFieldList[i].Name);
                if (fieldType == null)
                {
                    continue;
                }
                if (orderBy)
                    result = result.ThenBy(item => item[fieldName] == null || item[fieldName] == DBNull.Value ? GetDefaultValue(fieldType) : item[fieldName]);
                else
                {
                    // Null and DBNull sort as the type's default value: 0 among numbers,
                    // DateTime.MinValue among dates, and null for reference types such as string,
                    // which the default comparer places before any other value.
                    result = datas.OrderBy(item => item[fieldName] == null || item[fieldName] == DBNull.Value ? GetDefaultValue(fieldType) : item[fieldName]);
                    orderBy = true;
                }
            }

            return result == null ? datas : result.ToList();
        }

        /// <summary>
        /// Returns the runtime type of the field's first value that is not null or DBNull, or null
        /// when the list is empty or every value is null. A second, different runtime type throws,
        /// for example an int in one row and a long in another, since such boxed values cannot be
        /// compared with each other.
        /// </summary>
        protected Type GetFiledType(List<Dictionary<object, object>> datas, string fieldName)
        {
            Type fieldType = null;
            foreach (var data in datas)
            {
                if (data[fieldName] == null || data[fieldName] == DBNull.Value)
                    continue;
                Type currentType = data[fieldName].GetType();
                if (fieldType == null)
                {
                    fieldType = currentType;
                }
                else if (fieldType != currentType)
                {
                    throw new ValidationException("数据中字段{0}类型不一致，无法抽样".L10nFormat(fieldName));
                }
            }
            return fieldType;
        }

        /// <summary>
        /// Value types get their zero value from parameterless instantiation (0, false,
        /// DateTime.MinValue); reference types get null.
        /// </summary>
        protected object GetDefaultValue(Type type)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            return null;
        }

        /// <summary>
        /// 分类抽样数据
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="definition"></param>
        /// <returns></returns>
        protected virtual Dictionary<string, List<Dictionary<object, object>>> Group(List<Dictionary<object, object>> datas, ControlChartDefinition definition)
        {
            // Groups are added in the order their keys are first seen, and each list keeps the row
            // order of the sorted input. The key is chosen per row: the RTA_GROUP value in
            // real-time mode, otherwise a block index in all-data mode or a time slot in the other
            // modes.
            Dictionary<string, List<Dictionary<object, object>>> result = new Dictionary<string, List<Dictionary<object, object>>>();

            // 取出时间刻度
            int freq = GetFrequency(definition.Rule);
            // All-data mode ignores time and cuts the sorted rows into consecutive blocks of
            // SubGroupSize rows. freq is computed anyway, but only slot keys use it.
            bool isAllDataMode = definition.Rule.SamplMode == SamplingMode.AllData;
    
            // 遍历排序后的数据
            foreach (Dictionary<object, object> item in datas)
            {
                string key = null;
                if (definition.RealTimeAnalyzer == YesNo.No)
                {
                    // datas.IndexOf compares dictionary references, so the block index comes from
                    // the row's position in the sorted list; a dictionary instance listed twice
                    // would get the position of its first occurrence.
                    if (isAllDataMode)
                        key = GetAnalysisRowAllDataKey(datas.IndexOf(item), definition);
                    else
                        key = GetAnalysisRowSlotKey(definition, freq, item);
                }
                else
                {
                    // The label's string form is the key, so labels that print alike, such as int
                    // 1 and string "1", join one group.
                    key = item[RealTimeField].ToString();
                }

                // 分组
                if (!result.ContainsKey(key))
                {
                    result.Add(key, new List<Dictionary<object, object>>());
                }

                result[key].Add(item);
            }
            return result;
        }
        /// <summary>
        /// Example with SubGroupSize 5: positions 0–4 give "AD_0", 5–9 give "AD_1", and position 12
        /// gives "AD_2", in a trailing block with fewer rows. A missing size throws a
        /// ValidationException; a size of 0 makes the integer division throw DivideByZeroException.
        /// </summary>
        private string GetAnalysisRowAllDataKey(int dataIndex, ControlChartDefinition definition)
        {
            if (!definition.Rule.SubGroupSize.HasValue)
                throw new ValidationException("控制图规则的子组容量不能为空");
            return "AD_" + dataIndex / definition.Rule.SubGroupSize.Value;
        }

        /// <summary>
        /// Floors the row's time down to the start of its slot of freq seconds, counting seconds on
        /// the tick scale from the 1970 epoch built below and ignoring DateTime.Kind.
        /// </summary>
        private string GetAnalysisRowSlotKey(ControlChartDefinition definition, int freq, Dictionary<object, object> dataRow)
        {
            string key;

            // 取出配置的分组维度
            GroupField groupField = definition.GroupFieldList.FirstOrDefault();

            // Only the first GroupField is used for slotting; a definition without one cannot be
            // grouped by time.
            if (groupField == null)
                throw new ValidationException("分组维度未维护".L10N());

            // Convert.ToDateTime accepts DateTime values and parsable strings, and converts a null
            // value to DateTime.MinValue.
            DateTime date = Convert.ToDateTime(dataRow[groupField.Name]);

            // 1970时间
            long time1970Span = (new DateTime(1970, 1, 1).Ticks);
            // 计算当前时间
            long curSeconds = (date.Ticks - time1970Span) / TimeSpan.TicksPerSecond;
            // 按照刻度计算当前时间足
            DateTime slotDate = new DateTime((curSeconds / freq * freq) * TimeSpan.TicksPerSecond + time1970Span);

            // 获取当前时间足作为key
            key = slotDate.ToString();

            // The key is slotDate.ToString(), formatted by the current culture, so rows in the
            // same slot share one key string. Example: with freq 3600, a time 7325 seconds after
            // the epoch floors to 7325 / 3600 * 3600 = 7200, the start of that hour. Times before
            // the epoch round up toward it, because integer division truncates toward zero.
            return key;
        }

        /// <summary>
        /// Converts the rule's unit and count into a slot length in seconds: Minute 60, Hour 3600,
        /// Day 86400, any other unit 1, multiplied by Frequency cast to int. Example: Hour with
        /// Frequency 2 gives 7200, so Group builds two-hour slots.
        /// </summary>
        private int GetFrequency(ControlChartRule rule)
        {
            // 先根据单位计算成秒
            int freq = 1;
            switch (rule.Unit)
            {
                case SpcSamplUnitType.Minute:
                    freq = 60;
                    break;
                case SpcSamplUnitType.Hour:
                    freq = 3600;
                    break;
                case SpcSamplUnitType.Day:
                    freq = 3600 * 24;
                    break;
            }

            // 再根据频度乘上去
            freq = freq * (int)rule.Frequency;
            return freq;
        }
        #endregion
        /// <summary>
        /// 根据传入的数据生成控制图数据项集合
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="rule"></param>
        /// <returns></returns>
        public virtual List<SimpleGroup> SampleForManualMode(List<Dictionary<object, object>> datas, ControlChartRule rule,
            decimal? SpecLimitMax, decimal? SpecLimitLow, YesNo realTimeAnalyzer = YesNo.No)
        {
            // Same argument handling as auto mode: nulls throw, and an empty list returns an empty
            // result with ExceedStandardDatas left unchanged.
            if (rule == null)
                throw new ArgumentNullException("rule");
            if (datas == null)
                throw new ArgumentNullException("datas");
            if (datas.Count == 0)
                return new List<SimpleGroup>();
            //获取超指标数据
            ValidateForManualMode(rule, datas);
            // As in auto mode, removal works on a copy of the list, so datas keeps all rows.
            var newData = new List<Dictionary<object, object>>(datas);
            var unUsedData = new List<Dictionary<object, object>>();
            // Uses the spec limits passed in rather than a definition's, and collects removed rows
            // in unUsedData.
            var removeData = RemoveDiscreteData(newData, rule, ref unUsedData, SpecLimitMax, SpecLimitLow);
            var sortedDatas = SortForManualMode(removeData);
            Dictionary<string, List<Dictionary<object, object>>> groupedDatas = GroupForManualMode(sortedDatas, rule, realTimeAnalyzer);
            // && binds tighter than ||, so there are two cases. For continuous chart types, the
            // exceed pass runs when some rows were removed and SubGroupSize equals the full input
            // count, e.g. size 5 with 5 rows and 1 removed. For other types, it runs only when no
            // groups remain, i.e. every row was removed. This method assigns ExceedStandardDatas
            // only inside this branch, so when neither case holds the value of an earlier call
            // stays.
            if (unUsedData?.Count > 0 && SpcChartType.IsContinuousCharType(rule.Type) && rule.SubGroupSize == datas.Count && unUsedData.Count + removeData.Count == datas.Count || !SpcChartType.IsContinuousCharType(rule.Type)&& groupedDatas.Count == 0 && unUsedData?.Count > 0 && unUsedData.Count + removeData.Count == datas.Count)
            {
                var unsortedData = SortForManualMode(datas);
                Dictionary<string, List<Dictionary<object, object>>> unusedGroupData = GroupForManualMode(unsortedData, rule, realTimeAnalyzer);
                ExceedStandardDatas = SampleAndExtractForManualMode(unusedGroupData, rule);
            }
            return SampleAndExtractForManualMode(groupedDatas, rule);
        }

        /// <summary>
        /// 校验手工录入数据
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="datas"></param>
        protected virtual void ValidateForManualMode(ControlChartRule rule, List<Dictionary<object, object>> datas)
        {
 
        }
        /// <summary>
        /// Orders rows by the raw InputTimeField value with the default comparer, so every row
        /// needs that key and values of one comparable type. The result is a new list.
        /// </summary>
        protected virtual List<Dictionary<object, object>> SortForManualMode(List<Dictionary<object, object>> datas)
        {
            IOrderedEnumerable<Dictionary<object, object>> result = null;
            result = datas.OrderBy(item => item[InputTimeField]);
            return result == null ? datas : result.ToList();
        }

        /// <summary>
        /// Each distinct input-time string becomes one group, so rows entered at the same printed
        /// time share a group and the groups follow sorted time order.
        /// </summary>
        protected virtual Dictionary<string, List<Dictionary<object, object>>> GroupForManualMode(List<Dictionary<object, object>> datas, ControlChartRule rule,YesNo realTimeAnalyzer)
        {
            Dictionary<string, List<Dictionary<object, object>>> result = new Dictionary<string, List<Dictionary<object, object>>>();
            foreach (Dictionary<object, object> item in datas)
            {
                string key = item[InputTimeField].ToString();

                // 分组
                if (!result.ContainsKey(key))
                    result.Add(key, new List<Dictionary<object, object>>());

                result[key].Add(item);
            }
            return result;
        }
        /// <summary>
        /// 从0到maxNum-1中随机抽取num个不重复的整数，并按升序排列。
        /// </summary>
        /// <param name="num">要抽取的数量</param>
        /// <param name="maxNum">取值范围的上限（不含）</param>
        /// <returns></returns>
        public virtual int[] GetOrderedRandomNums(int num, int maxNum)
        {
            // Partial Fisher–Yates draw: the first currentCount slots of nums hold the values not
            // yet drawn, and each pick takes a random slot and refills it with the last active
            // value, so no value repeats. Example with num 2, maxNum 5: drawing slot 3 takes 3 and
            // copies 4 into slot 3; drawing slot 1 from the first four takes 1; the sorted result
            // is [1, 3].
            int[] arrInt = new int[num];
            int[] nums = new int[maxNum];

            int currentCount;
            Random random;

            for (int i = 0; i < maxNum; i++)
            {
                nums[i] = i;
            }
            currentCount = maxNum;
            // Seeding from a new Guid's hash gives back-to-back calls different seeds.
            random = new Random(Guid.NewGuid().GetHashCode());
            for (int j = 0; j < num; j++)
            {
                // currentCount equals maxNum - j here, so nums[maxNum - 1 - j] is the last undrawn
                // slot. num must not exceed maxNum: at j = maxNum that index becomes -1 and the
                // array access throws.
                int randomNum = random.Next(currentCount);

                arrInt[j] = nums[randomNum];

                nums[randomNum] = nums[maxNum - 1 - j];

                currentCount--;
            }
            // Sorting keeps the picked rows in source order when SampleSubGroup maps the indexes
            // back to rows.
            Array.Sort(arrInt);
            return arrInt;
        }

        /// <summary>
        /// Virtual hook for group names; the base returns the sequence number as text, so 3 becomes
        /// "3".
        /// </summary>
        protected virtual string GetDefaultGroupName(ControlChartDefinition definition, List<Dictionary<object, object>> groupedData, int sequence)
        {
            string result = sequence.ToString();
            return result;
        }
        #region --子组抽样方法--
        /// <summary>
        /// Returns exactly subGroupSize rows from one group, or none. A group with fewer rows
        /// yields an empty list, such as a short trailing AD_ block. Equal size copies all rows.
        /// Larger groups are cut by mode: random picks kept in source order, the first rows, or the
        /// last rows; 10 rows with size 4 give positions 0–3 or 6–9. Any other SamplingMode leaves
        /// the result empty.
        /// </summary>
        public List<Dictionary<object, object>> SampleSubGroup(List<Dictionary<object, object>> sourceData, int subGroupSize, SamplingMode sampleMode)
        {
            List<Dictionary<object, object>> selectedData = new List<Dictionary<object, object>>();

            // 如果数量还不足..
            if (sourceData.Count < subGroupSize)
            {
                return new List<Dictionary<object, object>>();
            }
            // 相等则不进行抽样
            else if (sourceData.Count == subGroupSize)
            {
                selectedData.AddRange(sourceData);
            }
            // 大于则进行抽样
            else if (sourceData.Count > subGroupSize)
            {
                switch (sampleMode)
                {
                    case SamplingMode.RandomSampling:
                        int[] indexes = GetOrderedRandomNums(subGroupSize, sourceData.Count);

                        foreach (var index in indexes)
                        {
                            selectedData.Add(sourceData[index]);
                        }
                        break;
                    case SamplingMode.GetInitialData:
                        // GetRange returns a new list holding the same row references.
                        selectedData = sourceData.GetRange(0, subGroupSize);
                        break;
                    case SamplingMode.GetFinalData:
                        selectedData = sourceData.GetRange(sourceData.Count - subGroupSize, subGroupSize);
                        break;
                }
            }

            return selectedData;
        }
        /// <summary>
        /// Same selection as SampleSubGroup, keyed by GetGroupMode instead of SamplingMode; a mode
        /// outside the three cases also yields an empty list.
        /// </summary>
        public List<Dictionary<object, object>> GetSampleSubGroup(List<Dictionary<object, object>> sourceData, int subGroupSize, GetGroupMode groupMode)
        {
            List<Dictionary<object, object>> selectedData = new List<Dictionary<object, object>>();

            // 如果数量还不足..
            if (sourceData.Count < subGroupSize)
            {
                return new List<Dictionary<object, object>>();
            }
            // 相等则不进行抽样
            else if (sourceData.Count == subGroupSize)
            {
                selectedData.AddRange(sourceData);
            }
            // 大于则进行抽样
            else if (sourceData.Count > subGroupSize)
            {
                switch (groupMode)
                {
                    case GetGroupMode.Random:
                        int[] indexes = GetOrderedRandomNums(subGroupSize, sourceData.Count);

                        foreach (var index in indexes)
                        {
                            selectedData.Add(sourceData[index]);
                        }
                        break;
                    case GetGroupMode.GetStartSubGroups:
                        selectedData = sourceData.GetRange(0, subGroupSize);
                        break;
                    case GetGroupMode.GetEndSubGroups:
                        selectedData = sourceData.GetRange(sourceData.Count - subGroupSize, subGroupSize);
                        break;
                }
            }

            return selectedData;
        }
        #endregion
        #region 工具方法--
        /// <summary>
        /// 转换为数字
        /// </summary>
        /// <param name="hashtable"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected double ConvertToDouble(Dictionary<object, object> hashtable, string key)
        {
            // Parses the value's text with the current culture. A null value, or text that does
            // not parse (such as DBNull's empty text), throws a ValidationException naming the
            // key; a missing key throws the dictionary's KeyNotFoundException first.
            double result;

            if (hashtable[key] == null || !double.TryParse(hashtable[key].ToString(), out result))
            {
                throw new ValidationException("[{0}]转换数字失败，无法分析".L10nFormat(key));
            }

            return result;
        }

        /// <summary>
        /// 转换为数字
        /// </summary>
        /// <param name="hashtable"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected int ConvertToInt(Dictionary<object, object> hashtable, string key)
        {
            // Same rule for integers: text such as "3.5" or "1e3" fails int.TryParse and throws.
            int result;

            if (hashtable[key] == null || !int.TryParse(hashtable[key].ToString(), out result))
            {
                throw new ValidationException("[{0}]转换数字失败，无法分析".L10nFormat(key));
            }

            return result;
        }
        #endregion


        /// <summary>
        /// P-chart filter for definition-driven data. With RemoveDiscreteType set, it drops rows
        /// whose FailQty / SamplQty ratio reaches RemoveDiscreteTypeValue percent raised by MValue
        /// percent. Example: value 5 and M 20 give 0.05 * 1.2 = 0.06, so 7 failures in 100 samples
        /// (0.07) is removed. The keys come from the definition's FailQty and SamplQty names, and a
        /// SamplQty of 0 throws DivideByZeroException.
        /// </summary>
        private List<Dictionary<object, object>> RemoveContinuousDataFromRuleTypeAtP(List<Dictionary<object, object>> datas,
             ControlChartDefinition definition,bool removeDiscreteType, List<Dictionary<object, object>> exceedContinuousDatas)
        { 
            // Convert.ToDecimal turns a null setting into 0, so an unset MValue leaves the
            // threshold unraised.
            decimal mValue = Convert.ToDecimal(definition.Rule.MValue);
            decimal discreteValue = Convert.ToDecimal(definition.Rule.RemoveDiscreteTypeValue);
            decimal discreteValueThreshold = discreteValue / 100
                * (1 + mValue / 100);
            if (removeDiscreteType)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (Convert.ToDecimal(datas[i][definition.FailQty]) / Convert.ToDecimal(datas[i][definition.SamplQty]) >= discreteValueThreshold)
                    {
                        // Removed rows move to the caller's list in input order, and i--
                        // re-examines the index the next row shifted into, so no row is skipped.
                        exceedContinuousDatas.Add(datas[i]);
                        datas.Remove(datas[i]);
                        i--;
                    }
                }
            }
            return datas;
        }
        /// <summary>
        /// Rule-driven overload of the P filter with the same threshold, reading
        /// ManualInputConstant.FailQty and SamplQty instead of the definition's key names.
        /// </summary>
        private List<Dictionary<object, object>> RemoveContinuousDataFromRuleTypeAtP(List<Dictionary<object, object>> datas,
             ControlChartRule rule, bool removeDiscreteType, List<Dictionary<object, object>> exceedDiscreteDatas)
        {
            decimal mValue = Convert.ToDecimal(rule.MValue);
            decimal discreteValue = Convert.ToDecimal(rule.RemoveDiscreteTypeValue);
            decimal discreteValueThreshold = discreteValue / 100
                * (1 + mValue / 100);
            if (removeDiscreteType)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (Convert.ToDecimal(datas[i][ManualInputConstant.FailQty]) / Convert.ToDecimal(datas[i][ManualInputConstant.SamplQty]) >= discreteValueThreshold)
                    {
                        exceedDiscreteDatas.Add(datas[i]);
                        datas.Remove(datas[i]);
                        i--;
                    }
                }
            }
            return datas;
        }
        /// <summary>
        /// np filter: compares the raw FailQty count with RemoveDiscreteTypeValue raised by MValue
        /// percent, without dividing the value by 100. Example: value 5 and M 20 give 6, so a row
        /// with 6 failures is removed.
        /// </summary>
        private List<Dictionary<object, object>> RemoveContinuousDataFromRuleTypeAtNP(List<Dictionary<object, object>> datas,
             ControlChartDefinition definition, bool removeDiscreteType, List<Dictionary<object, object>> exceedContinuousDatas)
        {
            decimal mValue = Convert.ToDecimal(definition.Rule.MValue);
            decimal discreteValue = Convert.ToDecimal(definition.Rule.RemoveDiscreteTypeValue);
            decimal discreteValueThreshold = discreteValue
                * (1 + mValue / 100);
            if (removeDiscreteType)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (Convert.ToDecimal(datas[i][definition.FailQty]) >= discreteValueThreshold)
                    {
                        exceedContinuousDatas.Add(datas[i]);
                        datas.Remove(datas[i]);
                        i--;
                    }
                }
            }
            return datas;
        }
        /// <summary>
        /// Rule-driven np filter over ManualInputConstant.FailQty.
        /// </summary>
        private List<Dictionary<object, object>> RemoveContinuousDataFromRuleTypeAtNP(List<Dictionary<object, object>> datas,
             ControlChartRule rule, bool removeDiscreteType, List<Dictionary<object, object>> exceedDiscreteDatas)
        {
            decimal mValue = Convert.ToDecimal(rule.MValue);
            decimal discreteValue = Convert.ToDecimal(rule.RemoveDiscreteTypeValue);
            decimal discreteValueThreshold = discreteValue
                * (1 + mValue / 100);
            if (removeDiscreteType)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (Convert.ToDecimal(datas[i][ManualInputConstant.FailQty]) >= discreteValueThreshold)
                    {
                        exceedDiscreteDatas.Add(datas[i]);
                        datas.Remove(datas[i]);
                        i--;
                    }
                }
            }
            return datas;
        }

        /// <summary>
        /// C filter: the same count threshold applied to DefectQty; value 3 with M 0 removes rows
        /// with 3 or more defects.
        /// </summary>
        private List<Dictionary<object, object>> RemoveContinuousDataFromRuleTypeAtC(List<Dictionary<object, object>> datas,
            ControlChartDefinition definition, bool removeDiscreteType, List<Dictionary<object, object>> exceedContinuousDatas)
        {
            decimal mValue = Convert.ToDecimal(definition.Rule.MValue);
            decimal discreteValue = Convert.ToDecimal(definition.Rule.RemoveDiscreteTypeValue);
            decimal discreteValueThreshold = discreteValue
                * (1 + mValue / 100);
            if (removeDiscreteType)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (Convert.ToDecimal(datas[i][definition.DefectQty]) >= discreteValueThreshold)
                    {
                        exceedContinuousDatas.Add(datas[i]);
                        datas.Remove(datas[i]);
                        i--;
                    }
                }
            }
            return datas;
        }
        /// <summary>
        /// Rule-driven C filter over ManualInputConstant.DefectQty.
        /// </summary>
        private List<Dictionary<object, object>> RemoveContinuousDataFromRuleTypeAtC(List<Dictionary<object, object>> datas,
           ControlChartRule rule, bool removeDiscreteType, List<Dictionary<object, object>> exceedDiscreteDatas)
        {
            decimal mValue = Convert.ToDecimal(rule.MValue);
            decimal discreteValue = Convert.ToDecimal(rule.RemoveDiscreteTypeValue);
            decimal discreteValueThreshold = discreteValue
                * (1 + mValue / 100);
            if (removeDiscreteType)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (Convert.ToDecimal(datas[i][ManualInputConstant.DefectQty]) >= discreteValueThreshold)
                    {
                        exceedDiscreteDatas.Add(datas[i]);
                        datas.Remove(datas[i]);
                        i--;
                    }
                }
            }
            return datas;
        }
        /// <summary>
        /// U filter: compares DefectQty per SamplQty with the threshold, without the percent
        /// scaling used for P. Example: value 0.5 and M 10 give 0.55, so 6 defects over 10 units
        /// (0.6) is removed; a SamplQty of 0 throws.
        /// </summary>
        private List<Dictionary<object, object>> RemoveContinuousDataFromRuleTypeAtU(List<Dictionary<object, object>> datas,
            ControlChartDefinition definition, bool removeDiscreteType, List<Dictionary<object, object>> exceedContinuousDatas)
        {
            decimal mValue = Convert.ToDecimal(definition.Rule.MValue);
            decimal discreteValue = Convert.ToDecimal(definition.Rule.RemoveDiscreteTypeValue);
            decimal discreteValueThreshold = discreteValue
                * (1 + mValue / 100);
            if (removeDiscreteType)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (Convert.ToDecimal(datas[i][definition.DefectQty]) / Convert.ToDecimal(datas[i][definition.SamplQty]) >= discreteValueThreshold)
                    {
                        exceedContinuousDatas.Add(datas[i]);
                        datas.Remove(datas[i]);
                        i--;
                    }
                }
            }
            return datas;
        }
        /// <summary>
        /// Rule-driven U filter over the ManualInputConstant keys.
        /// </summary>
        private List<Dictionary<object, object>> RemoveContinuousDataFromRuleTypeAtU(List<Dictionary<object, object>> datas,
            ControlChartRule rule, bool removeDiscreteType, List<Dictionary<object, object>> exceedDiscreteDatas)
        {
            decimal mValue = Convert.ToDecimal(rule.MValue);
            decimal discreteValue = Convert.ToDecimal(rule.RemoveDiscreteTypeValue);
            decimal discreteValueThreshold = discreteValue
                * (1 + mValue / 100);
            if (removeDiscreteType)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (Convert.ToDecimal(datas[i][ManualInputConstant.DefectQty]) / Convert.ToDecimal(datas[i][ManualInputConstant.SamplQty]) >= discreteValueThreshold)
                    {
                        exceedDiscreteDatas.Add(datas[i]);
                        datas.Remove(datas[i]);
                        i--;
                    }
                }
            }
            return datas;
        }

        /// <summary>
        /// 移除高离散度数据
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="definition"></param>
        /// <param name="exceedContinuousDatas"></param>
        /// <returns></returns>
        public List<Dictionary<object, object>> RemoveContinuousData(List<Dictionary<object, object>> datas,
            ControlChartDefinition definition, ref List<Dictionary<object, object>> exceedContinuousDatas)
        {
            // Runs two passes on the same list, both moving rows into exceedContinuousDatas. The
            // first is a spec-limit pass for continuous chart types; the second is a type-specific
            // dispersion pass chosen by the exact, case-sensitive Type string "P", "np", "C" or
            // "U". Each branch is an independent if, and a Type matches at most one of them. The
            // input list is changed in place and returned.
            bool removeDiscreteType = definition.Rule.RemoveDiscreteType;
            if (SpcChartType.IsContinuousCharType(definition.Rule.Type))
            {
                decimal mValue = Convert.ToDecimal(definition.Rule.MValue);
                decimal discreteValue = Convert.ToDecimal(definition.Rule.RemoveDiscreteTypeValue);
                //根据选项确认是否移除
                decimal specLimitMax = Convert.ToDecimal(definition.OtherConfig.SpecLimitMax)
               * Convert.ToDecimal((1 + mValue / new decimal(100)));
                // The upper bound is SpecLimitMax raised by MValue percent; the lower bound is
                // SpecLimitLow lowered by RemoveDiscreteTypeValue percent. Example: max 10 with M
                // 10 gives 11, and low 2 with value 10 gives 1.8, so check values of 11 or more
                // and 1.8 or less are removed. A null limit converts to 0.
                decimal specLimitLow = Convert.ToDecimal(definition.OtherConfig.SpecLimitLow)
                    * Convert.ToDecimal((1 - discreteValue / new decimal(100)));
                bool removeExceedSpecLimitMax = definition.Rule.RemoveExceedSpecLimitMax;
                bool removeLowSpecLimitLow = definition.Rule.RemoveLowSpecLimitLow;
                // With neither flag set, the limits are computed but no row is examined.
                if (removeExceedSpecLimitMax || removeLowSpecLimitLow)
                {
                    for (int i = 0; i < datas.Count; i++)
                    {
                        // definition.CheckValue names the measured key; its value must convert to
                        // decimal or the loop throws, and a null value counts as 0.
                        decimal tempValue = Convert.ToDecimal(datas[i][definition.CheckValue]);
                        // && groups before ||, so each bound applies only when its own flag is
                        // set.
                        if (removeExceedSpecLimitMax && tempValue >= specLimitMax ||
                            (removeLowSpecLimitLow && tempValue <= specLimitLow))
                        {
                            exceedContinuousDatas.Add(datas[i]);
                            datas.Remove(datas[i]);
                            i--;
                        }
                    }
                }
            }
            if(definition.Rule.Type == "P")
            {
                 datas = RemoveContinuousDataFromRuleTypeAtP(datas, definition,
                                 removeDiscreteType, exceedContinuousDatas);
            }
            if (definition.Rule.Type == "np")
            {
                datas = RemoveContinuousDataFromRuleTypeAtNP(datas, definition,
                                removeDiscreteType, exceedContinuousDatas);
            }
            if (definition.Rule.Type == "C")
            {
                datas = RemoveContinuousDataFromRuleTypeAtC(datas, definition,
                                removeDiscreteType, exceedContinuousDatas);
            }
            if (definition.Rule.Type == "U")
            {
                datas = RemoveContinuousDataFromRuleTypeAtU(datas, definition,
                                removeDiscreteType, exceedContinuousDatas);
            }
            return datas;

        }

        /// <summary>
        /// Manual-mode counterpart of RemoveContinuousData. The limits come from the arguments and
        /// the measured value from ManualInputConstant.SamplVal; the bounds, the order of passes
        /// and the in-place change of the input list are the same.
        /// </summary>
        public List<Dictionary<object, object>> RemoveDiscreteData(List<Dictionary<object, object>> datas,
            ControlChartRule rule, ref List<Dictionary<object, object>> exceedDiscreteDatas, decimal? SpecLimitMax, decimal? SpecLimitLow)
        {
            bool removeDiscreteType = rule.RemoveDiscreteType;
            if (SpcChartType.IsContinuousCharType(rule.Type))
            {
                
                decimal mValue = Convert.ToDecimal(rule.MValue);
                decimal discreteValue = Convert.ToDecimal(rule.RemoveDiscreteTypeValue);
                //根据选项确认是否移除
                decimal specLimitMax = Convert.ToDecimal(SpecLimitMax)
                * Convert.ToDecimal((1 + mValue / new decimal(100)));
                decimal specLimitLow = Convert.ToDecimal(SpecLimitLow)
                    * Convert.ToDecimal((1 - discreteValue / new decimal(100)));
                bool removeExceedSpecLimitMax = rule.RemoveExceedSpecLimitMax;
                bool removeLowSpecLimitLow = rule.RemoveLowSpecLimitLow;
                if (removeExceedSpecLimitMax || removeLowSpecLimitLow)
                {
                    for (int i = 0; i < datas.Count; i++)
                    {
                        // Example: SpecLimitMax 10 with MValue 10 gives 11, so a SamplVal of 11 is
                        // removed; a null SpecLimitLow makes the lower bound 0.
                        if (removeExceedSpecLimitMax && Convert.ToDecimal(datas[i][ManualInputConstant.SamplVal]) >= specLimitMax ||
                            (removeLowSpecLimitLow && Convert.ToDecimal(datas[i][ManualInputConstant.SamplVal]) <= specLimitLow))
                        {
                            exceedDiscreteDatas.Add(datas[i]);
                            datas.Remove(datas[i]);
                            i--;
                        }
                    }
                }
            }
            // As in auto mode, the Type checks are case-sensitive and independent, and removed
            // rows join the same exceedDiscreteDatas list as the spec-limit pass.
            if (rule.Type == "P")
            {
                datas = RemoveContinuousDataFromRuleTypeAtP(datas, rule,
                                removeDiscreteType, exceedDiscreteDatas);
            }
            if (rule.Type == "np")
            {
                datas = RemoveContinuousDataFromRuleTypeAtNP(datas, rule,
                                removeDiscreteType, exceedDiscreteDatas);
            }
            if (rule.Type == "C")
            {
                datas = RemoveContinuousDataFromRuleTypeAtC(datas, rule,
                                removeDiscreteType, exceedDiscreteDatas);
            }
            if (rule.Type == "U")
            {
                datas = RemoveContinuousDataFromRuleTypeAtU(datas, rule,
                                removeDiscreteType, exceedDiscreteDatas);
            }
            return datas;
        }
    }
}
