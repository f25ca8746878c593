/*
 * Handles the manual sample entry for control charts. It issues data source codes from a number
 * rule, lists the data sources and input times a user may see, and turns an uploaded DataTable
 * into input times with sample values. Uploaded tables are first checked by
 * CheckManuallyInputTimeList, which writes errors into a _MessageTip column, and are then
 * converted by GetManuallyInputTimeList. In both steps column 0 is the time, and the other columns
 * are samples for the measure type or named quantities for the count type. SumbitInputDatas saves
 * the edited times in one transaction and marks their samples Submitted. The Transfer parsers are
 * shared by checking and conversion, so both accept the same text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.SPC.Configs;
using CYVIVO.SPC.InspectionStations;
using CYVIVO.SPC.Common;
using CYVIVO.SPC.MonitorItems;

using CYVIVO.SPC.ControlChartRules;
using CYVIVO.Services;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;



namespace CYVIVO.SPC.InputDatas
{
    using CYVIVO.Core.Common;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.SPC.Configs;

    /// <summary>
    /// 手工录入值域
    /// </summary>
    public class ManuallyInputDataController : DomainController
    {
        /// <summary>
        /// 获取系统生成源数据编号
        /// </summary>
        /// <returns>源数据编号</returns>
        public virtual string GetManuallyInputDataCode()
        {
            // Reads the number-rule config kept for ManuallyInputData; without it, or without its
            // code rule, no code can be issued and a ValidationException is raised.
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(ManuallyInputData));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到数据源编号生成规则,请检查规则配置".L10N());
            // Asks the number rule service for a single segment and takes the first one, so an
            // empty result gives null rather than an exception.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
        }

        #region 控制图样本值录入界面操作后台方法

        /// <summary>
        /// Makes subGroupSize blank samples with fresh ids, each marked ToSubmit so it counts as
        /// pending; a size of zero or less gives an empty list.
        /// </summary>
        public virtual EntityList<SampleValue> BuildSamplValues(int subGroupSize)
        {
            var sampleValues = new EntityList<SampleValue>();
            for (var i = 0; i < subGroupSize; i++)
            {
                var sampleValue = new SampleValue();
                sampleValue.GenerateId();
                sampleValue.State = SubmitState.ToSubmit;
                sampleValues.Add(sampleValue);
            }

            return sampleValues;
        }

        /// <summary>
        /// 得到用户权限范围之内的数据源集合
        /// </summary>
        /// <param name="user_id"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<ManuallyInputData> GetListByUser(double user_id,
            PagingInfo pagingInfo, string keyword = null)
        {
            // The station ids are materialized first so they can be used as a list in the contains
            // filter below.
            var stationIds = Query<InspStationInUser>().Where(d => d.UserId == user_id).ToList().Select(d => d.InspectionStationId).ToList();
            // Disabled data sources are never listed.
            var query = Query<ManuallyInputData>().Where(d => d.State == State.Enabled);
            // Only the data sources of the user's stations are listed, so a user linked to no
            // station gets none.
            query.Where(ExpressionEx.CreateContainsExpression<ManuallyInputData>(stationIds, "x", "InspectionStationId"));

            // The keyword is matched as a substring of either the code or the name; a null or
            // empty keyword skips this filter.
            if (!keyword.IsNullOrEmpty())
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            // Paging is applied by the query, and view properties are loaded together with the
            // entities.
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 得到样本录入时间
        /// </summary>
        /// <param name="manuallyInputDataId"></param>
        /// <returns></returns>
        public virtual EntityList<ManuallyInputTime> GetManuallyInputTimes(double manuallyInputDataId,
            PagingInfo pagingInfo = null, IList<OrderInfo> sortInfo = null)
        {
            // Only times of the given data source; the optional sort is applied to this query.
            var query = Query<ManuallyInputTime>().Where(item => item.ManuallyInputDataId == manuallyInputDataId);
            if (sortInfo != null)
                query.OrderBy(sortInfo);
            // When ViewInputDataConfig has Day set, only times created within that many days
            // before the database clock are kept; e.g. Day 7 keeps times whose CreateDate is later
            // than the database time minus 7 days.
            var config = ConfigService.GetConfig<ViewInputDataConfigValue>(new ViewInputDataConfig(), typeof(ManuallyInputData));
            // The database time is used rather than local time, and if no repository or time is
            // found the day window is not applied.
            var dateTime = RepositoryFactory.Find<ManuallyInputTime>()?.GetDbTime();
            if (config != null && config.Day.HasValue && (dateTime.HasValue))
            {
                var days = config.Day.Value;
                query.Where(p => p.CreateDate > dateTime.Value.AddDays(-1 * days));
            }
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取已筛选数据
        /// </summary>
        /// <param name="manuallyInputDataId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ManuallyInputTime> GetFilteredDatas(double manuallyInputDataId,
            PagingInfo pagingInfo = null, IList<OrderInfo> sortInfo = null)
        {
            // Collects the distinct id and input time of each time of this data source that still
            // has at least one ToSubmit sample; the join yields a time once per such sample, hence
            // Distinct.
            var total = this.Query<ManuallyInputTime>().Where(p => p.ManuallyInputDataId == manuallyInputDataId)
                .Join<SampleValue>((m, s) => m.Id == s.ManuallyInputTimeId && s.State == SubmitState.ToSubmit)
                .Select(c => new {c.Id, c.InputTime}).Distinct()
                .ToList();

            // The count taken before paging becomes the total reported to the pager.
            var df = total.Count();
            // Paging is done in memory, and a null pagingInfo keeps every time; e.g. page 3 with size
            // 20 skips 40 times and takes the next 20.
            var ids = (pagingInfo == null ? total.AsEnumerable() : total.Skip((pagingInfo.PageNumber - 1) * pagingInfo.PageSize)
                .Take(pagingInfo.PageSize)).Select(c => c.Id).ToList();
            // The page's times are reloaded as full entities; sortInfo orders only this page,
            // while the page itself was cut in the order the first query returned.
            var query = this.Query<ManuallyInputTime>().Where(p => ids.Contains(p.Id));
            if (sortInfo != null)
                query.OrderBy(sortInfo);
            var entityList = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Sets the total to the unpaged count, so the pager sees all pending times and not
            // only this page.
            entityList.SetTotalCount(df);
            return entityList;
        }
        /// <summary>
        /// 通过手动录入数据ID获取手动录入数据对象
        /// </summary>
        /// <param name="data_id">记录ID</param>
        /// <returns></returns>
        public virtual ManuallyInputData GetManuallyInputDataById(double data_id)
        {
            return RepositoryFactory.GetById<ManuallyInputData>(data_id);
        }

        /// <summary>
        /// 校验手动输入表格数据-计量型
        /// </summary>
        /// <param name="dataRows"></param>
        /// <param name="columnNames"></param>
        /// <param name="failFieldName"></param>
        /// <param name="failedDataRowList"></param>
        private void CheckManuallyInputTimeListForMeasure(DataRowCollection dataRows, List<string> columnNames,
            string failFieldName, List<DataRow> failedDataRowList)
        {
            // The table holds every name in columnNames plus the _MessageTip column, hence the
            // minus one; e.g. a time column and 5 sample columns give 6 names and need 7 table
            // columns. The test is per table, so on a mismatch every row gets the message.
            for (var i = 0; i < dataRows.Count; i++)
                if (dataRows[i].Table.Columns.Count - 1 != columnNames.Count)
                {
                    // Only rows with a column mismatch go into failedDataRowList; parse errors
                    // just write the message.
                    dataRows[i].SetField(failFieldName,
                        "第{0}行样本列数与控制图规则不符".L10nFormat(i + 1));
                    failedDataRowList.Add(dataRows[i]);
                }
                else
                {
                    // Column 0 must parse as a date and every other column as a non-blank decimal;
                    // a later bad cell overwrites the message of an earlier one, so a row keeps
                    // only its last error.
                    for (var j = 0; j < columnNames.Count; j++)
                        if (j == 0)
                        {
                            if (!TransferDate(dataRows[i].Field<string>(0), out _))
                                dataRows[i].SetField(failFieldName,
                                    "第{0}行第{1}列数据不符合时间格式，典型的时间格式有：年份-月份-日期 时:分:秒、年份/月份/日期 时:分:秒".L10nFormat(
                                        i + 1, j + 1));
                        }
                        else
                        {
                            if (!TransferDecimal(dataRows[i].Field<string>(j), out _))
                                dataRows[i].SetField(failFieldName,
                                    "第{0}行第{1}列数据为空或不符合数字格式".L10nFormat(i + 1, j + 1));
                        }
                }
        }

        /// <summary>
        /// 校验手动输入表格数据-计数型
        /// </summary>
        /// <param name="dataRows"></param>
        /// <param name="columnNames"></param>
        /// <param name="failFieldName"></param>
        private void CheckManuallyInputTimeListForCount(DataRowCollection dataRows, List<string> columnNames,
            string failFieldName)
        {
            // Count rows are checked cell by cell with no column-count test; column 0 must be a
            // date and the rest non-negative integers or blank.
            for (var i = 0; i < dataRows.Count; i++)
                for (var j = 0; j < columnNames.Count; j++)
                    if (j == 0)
                    {
                        if (!TransferDate(dataRows[i].Field<string>(0), out var datetime))
                            dataRows[i].SetField(failFieldName,
                                "第{0}行第{1}列数据不符合时间格式，典型的时间格式有：年份-月份-日期 时:分:秒、年份/月份/日期 时:分:秒".L10nFormat(
                                    i + 1, j + 1));
                    }
                    else
                    {
                        // A name in columnNames that the table lacks is added as a column and set
                        // to 0 on the current row; later rows then find the column present but
                        // empty, and pass as blank.
                        if (j >= dataRows[i].Table.Columns.Count)
                        {
                            dataRows[i].Table.Columns.Add(columnNames[j]);
                            dataRows[i].SetField(columnNames[j], 0);
                        }

                        // Blank cells pass this test, so a missing count is accepted and later
                        // reads as 0.
                        if (!TransferPositiveInteger(dataRows[i].Field<string>(j), out _))
                            dataRows[i].SetField(failFieldName,
                                "第{0}行第{1}列数据不符合正整数格式".L10nFormat(i + 1, j + 1));
                    }
        }

        /// <summary>
        /// 校验手动输入表格数据
        /// </summary>
        /// <param name="dataTables"></param>
        /// <param name="isMeasureType"></param>
        /// <param name="rule"></param>
        /// <param name="columnNames"></param>
        /// <returns></returns>
        public virtual DataTable CheckManuallyInputTimeList(DataTable dataTables, bool isMeasureType,
            ControlChartRule rule, List<string> columnNames)
        {
            if (dataTables == null) throw new ArgumentNullException("dataTables");
            if (rule == null) throw new ArgumentNullException("rule");
            // Measure data needs a subgroup size on the rule, while count data does not; a null
            // table or rule is refused for both.
            if (isMeasureType && !rule.SubGroupSize.HasValue)
                throw new ValidationException("控制图规则的子组容量不可空".L10N());
            var failedDataRowList = new List<DataRow>();
            var dataRows = dataTables.Rows;

            // Both checks set the message by column name, so the table must already contain a
            // _MessageTip column or SetField throws.
            if (isMeasureType)
                CheckManuallyInputTimeListForMeasure(dataRows, columnNames, "_MessageTip",
                    failedDataRowList);
            else
                CheckManuallyInputTimeListForCount(dataRows, columnNames, "_MessageTip");

            //返回检验结果,出错行的_MessageTip列中有出错提示信息
            return dataTables;
        }

        /// <summary>
        /// 校验通过后将数据源表结构转换为数据
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="isMeasureType"></param>
        /// <param name="manuallyInputDataId"></param>
        /// <param name="rule"></param>
        /// <returns></returns>
        public virtual EntityList<ManuallyInputTime> GetManuallyInputTimeList(DataTable dataTable, bool isMeasureType,
            double manuallyInputDataId, ControlChartRule rule)
        {
            // Expects a table that passed CheckManuallyInputTimeList; parse results are not
            // checked here, so a bad date becomes DateTime.MinValue and a bad number becomes 0.
            if (dataTable == null) throw new ArgumentNullException("dataTable");
            var dataRows = dataTable.Rows;
            var manuallyInputTimeList = new EntityList<ManuallyInputTime>();

            if (isMeasureType)
            {
                for (var i = 0; i < dataRows.Count; i++)
                {
                    // Each row becomes one input time with a fresh id, linked to the data source.
                    var manuallyInputTime = new ManuallyInputTime();
                    manuallyInputTime.GenerateId();
                    manuallyInputTime.ManuallyInputDataId = manuallyInputDataId;

                    // Columns are read from the first row's table, which all rows of the
                    // collection share.
                    for (var j = 0; j < dataRows[0].Table.Columns.Count; j++)
                        if (j == 0)
                        {
                            TransferDate(dataRows[i].Field<string>(j), out var tempdate);

                            manuallyInputTime.InputTime = tempdate;
                        }
                        else if (dataRows[i].Table.Columns[j].ColumnName != "_MessageTip")
                        {
                            // Every non-time column except _MessageTip becomes one sample, in
                            // column order; e.g. a row with a time, 3 sample columns and
                            // _MessageTip gives one time with 3 samples.
                            var sampleValue = new SampleValue();
                            sampleValue.GenerateId();

                            TransferDecimal(dataRows[i].Field<string>(j), out var tempNum);
                            sampleValue.State = SubmitState.ToSubmit;
                            sampleValue.SamplVal = tempNum;

                            // The sample is linked to its parent by id as well as by being added
                            // to the parent's list.
                            sampleValue.ManuallyInputTimeId = manuallyInputTime.Id;
                            manuallyInputTime.SampleValueList.Add(sampleValue);
                        }

                    manuallyInputTimeList.Add(manuallyInputTime);
                }

                return manuallyInputTimeList;
            }
            else
            {
                for (var i = 0; i < dataRows.Count; i++)
                {
                    var manuallyInputTime = new ManuallyInputTime();
                    manuallyInputTime.GenerateId();
                    manuallyInputTime.ManuallyInputDataId = manuallyInputDataId;

                    // Count data gets exactly one sample per row, whose quantities are picked by
                    // column name; other columns, _MessageTip included, are ignored, and a missing
                    // column leaves that quantity unset.
                    var sampleValue = new SampleValue();
                    sampleValue.GenerateId();
                    sampleValue.ManuallyInputTimeId = manuallyInputTime.Id;
                    sampleValue.State = SubmitState.ToSubmit;
                    for (var j = 0; j < dataRows[0].Table.Columns.Count; j++)
                        if (j == 0)
                        {
                            TransferDate(dataRows[i].Field<string>(j), out var tempdate);

                            manuallyInputTime.InputTime = tempdate;
                        }
                        else
                        {
                            if (dataRows[i].Table.Columns[j].ColumnName == ManualInputConstant.SamplQty)
                            {
                                // Blank cells parse as 0.
                                TransferPositiveInteger(dataRows[i].Field<string>(j), out var tempNum);
                                sampleValue.SamplQty = tempNum;
                            }
                            else if (dataRows[i].Table.Columns[j].ColumnName == ManualInputConstant.FailQty)
                            {
                                TransferPositiveInteger(dataRows[i].Field<string>(j), out var tempNum);

                                sampleValue.FailQty = tempNum;
                            }
                            else if (dataRows[i].Table.Columns[j].ColumnName == ManualInputConstant.DefectQty)
                            {
                                TransferPositiveInteger(dataRows[i].Field<string>(j), out var tempNum);

                                sampleValue.DefectQty = tempNum;
                            }
                        }

                    manuallyInputTime.SampleValueList.Add(sampleValue);

                    manuallyInputTimeList.Add(manuallyInputTime);
                }

                return manuallyInputTimeList;
            }
        }

        /// <summary>
        /// 保存样本信息前将数据表转换为样本，返回原数据表
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="isMeasureType"></param>
        /// <param name="manuallyInputDataId"></param>
        /// <param name="rule"></param>
        /// <returns></returns>
        public virtual DataTable SaveManuallyInputTimeList(DataTable dataTable, bool isMeasureType,
            double manuallyInputDataId,
            ControlChartRule rule)
        {
            // Runs the same row-to-entity conversion as GetManuallyInputTimeList and gives the
            // same DataTable object back to the caller.
            if (dataTable == null) throw new ArgumentNullException("dataTable");

            var dataRows = dataTable.Rows;
            var manuallyInputTimeList = new EntityList<ManuallyInputTime>();

            if (isMeasureType)
            {
                for (var i = 0; i < dataRows.Count; i++)
                {
                    var manuallyInputTime = new ManuallyInputTime();
                    manuallyInputTime.GenerateId();
                    manuallyInputTime.ManuallyInputDataId = manuallyInputDataId;

                    for (var j = 0; j < dataRows[0].Table.Columns.Count; j++)
                        if (j == 0)
                        {
                            TransferDate(dataRows[i].Field<string>(j), out var tempdate);

                            manuallyInputTime.InputTime = tempdate;
                        }
                        else
                        {
                            // Unlike in GetManuallyInputTimeList, every non-time column becomes a
                            // sample here, with no test for _MessageTip.
                            var sampleValue = new SampleValue();
                            sampleValue.GenerateId();

                            TransferDecimal(dataRows[i].Field<string>(j), out var tempNum);
                            sampleValue.State = SubmitState.ToSubmit;
                            sampleValue.SamplVal = tempNum;

                            sampleValue.ManuallyInputTimeId = manuallyInputTime.Id;
                            manuallyInputTime.SampleValueList.Add(sampleValue);
                        }

                    manuallyInputTimeList.Add(manuallyInputTime);
                }

                return dataTable;
            }
            else
            {
                for (var i = 0; i < dataRows.Count; i++)
                {
                    var manuallyInputTime = new ManuallyInputTime();
                    manuallyInputTime.GenerateId();
                    manuallyInputTime.ManuallyInputDataId = manuallyInputDataId;

                    // Count rows use the same column-name mapping as GetManuallyInputTimeList.
                    var sampleValue = new SampleValue();
                    sampleValue.GenerateId();
                    sampleValue.ManuallyInputTimeId = manuallyInputTime.Id;
                    sampleValue.State = SubmitState.ToSubmit;
                    for (var j = 0; j < dataRows[0].Table.Columns.Count; j++)
                        if (j == 0)
                        {
                            TransferDate(dataRows[i].Field<string>(j), out var tempdate);

                            manuallyInputTime.InputTime = tempdate;
                        }
                        else
                        {
                            if (dataRows[i].Table.Columns[j].ColumnName == ManualInputConstant.SamplQty)
                            {
                                TransferPositiveInteger(dataRows[i].Field<string>(j), out var tempNum);
                                sampleValue.SamplQty = tempNum;
                            }
                            else if (dataRows[i].Table.Columns[j].ColumnName == ManualInputConstant.FailQty)
                            {
                                TransferPositiveInteger(dataRows[i].Field<string>(j), out var tempNum);

                                sampleValue.FailQty = tempNum;
                            }
                            else if (dataRows[i].Table.Columns[j].ColumnName == ManualInputConstant.DefectQty)
                            {
                                TransferPositiveInteger(dataRows[i].Field<string>(j), out var tempNum);

                                sampleValue.DefectQty = tempNum;
                            }
                        }

                    manuallyInputTime.SampleValueList.Add(sampleValue);

                    manuallyInputTimeList.Add(manuallyInputTime);
                }

                return dataTable;
            }
        }

        /// <summary>
        /// 尝试看是否能转换为时间值
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public virtual bool TransferDate(string content, out DateTime dt)
        {
            // DateTime.TryParse uses the current culture; on failure dt is DateTime.MinValue, and
            // a null string simply fails.
            dt = DateTime.MinValue;
            var result = DateTime.TryParse(content, out dt);
            return result;
        }

        /// <summary>
        /// 尝试看是否能转换为数值类型
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public virtual bool TransferDecimal(string content, out decimal num)
        {
            num = default(decimal);
            // Blank text fails before parsing, so an empty cell is an error for measure data; e.g.
            // "12.5" gives true and 12.5, while "" or "abc" gives false and 0.
            if (content.IsNullOrWhiteSpace() || !decimal.TryParse(content, out num))
                return false;
            return true;
        }

        /// <summary>
        /// 尝试看是否能转换为正整数类型
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public virtual bool TransferPositiveInteger(string content, out int num)
        {
            num = 0;
            // Blank text is valid and leaves 0; otherwise the text must be an int of at least 0,
            // so 0 passes; e.g. "-3" parses, then fails the sign test, returning false with num
            // left at -3.
            if (!content.IsNullOrWhiteSpace() && (!int.TryParse(content, out num) || num < 0))
                return false;
            return true;
        }

        /// <summary>
        /// 对datarow直接处理
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        public virtual DataTable ToDataTable(IList<DataRow> rows)
        {
            // Null or empty input gives a table with no columns.
            if (rows == null || rows.Count == 0)
                return new DataTable();

            // Clone copies only the schema of the first row's table, and ImportRow then copies
            // each row's values and row state into it.
            var table = rows[0].Table.Clone();

            foreach (var dataRow in rows)
                table.ImportRow(dataRow);
            return table;
        }

        /// <summary>
        /// 保存样本录入时间
        /// </summary>
        /// <param name="list"></param>
        public virtual void SaveInputTime(EntityList<ManuallyInputTime> list)
        {
            // Only new times are saved; modified or removed times in the list are left untouched
            // here.
            foreach (var item in list)
                if (item.PersistenceStatus == PersistenceStatus.New)
                    RepositoryFactory.Save(item);
        }

        /// <summary>
        /// 修改录入时间
        /// </summary>
        /// <param name="data"></param>
        /// <param name="inputTimeList"></param>
        public virtual ManuallyInputData UpdateInputTime(ManuallyInputData data, EntityList<ManuallyInputTime> inputTimeList)
        {
            // Times in inputTimeList with no match by id in data are ignored.
            foreach (var time in inputTimeList)
            {
                var inputTime = data.InputTimeList.FirstOrDefault(p => p.Id == time.Id);

                // Times are compared as strings at second precision, so a change below one second
                // is not applied, and an equal time is not assigned again.
                if (inputTime != null
                    && time.InputTime.ToString("yyyy-MM-dd HH:mm:ss") != inputTime.InputTime.ToString("yyyy-MM-dd HH:mm:ss"))
                    inputTime.InputTime = time.InputTime;
            }
            // The same data object is returned with its times changed in place; nothing is saved
            // here.
            return data;


        }

        /// <summary>
        /// 获取样本值
        /// </summary>
        /// <param name="inputDataId"></param>
        /// <returns></returns>
        public virtual EntityList<SampleValue> GetSampleValuelList(double inputDataId)
        {

            // Samples are reached through their input time to the data source, with the data
            // source id filtered inside the second join; no sort or paging is applied.
            var query =
                Query<SampleValue>().Join<ManuallyInputTime>((s, t) => s.ManuallyInputTimeId == t.Id)
                    .Join<ManuallyInputTime, ManuallyInputData>((t, d) => t.ManuallyInputDataId == d.Id && d.Id == inputDataId);
            return query.ToList(null, null);
        }

        /// <summary>
        /// Submits a data source's edited input times in one transaction: it checks the counts,
        /// finds the pending times the client list no longer holds, and saves the rest.
        /// </summary>
        public virtual void SumbitInputDatas(ManuallyInputData manuallyInputData)
        {
            // Complete is called only as the last step, after the direct updates and the save.
            using (var localTransaction = DbAccesserFactory.TransactionScope("SPC", IsolationLevel.Unspecified))
            {
                var frontInputTimeList = manuallyInputData.InputTimeList;

                frontInputTimeList.ForEach(c =>
                {
                    // Any sample with more failures than samples stops the whole submit before
                    // anything is written; e.g. SamplQty 10 with FailQty 12 is refused.
                    if (c.SampleValueList.Any(p => p.FailQty > p.SamplQty))
                        throw new ValidationException("不合格数不能大于样本数".L10N());
                });

                // Loads the stored times of this data source that still have ToSubmit samples; the
                // join can return a time once per such sample.
                var backInputTimeList = Query<ManuallyInputTime>().Join<SampleValue>((a, b) => b.ManuallyInputTimeId == a.Id)
                .Where<SampleValue>((a, b) => a.ManuallyInputDataId == (manuallyInputData.Id) && b.State == SubmitState.ToSubmit).ToList();
                // Pending times missing from the client list are not deleted; the update below
                // only marks their samples Submitted.
                var deleteDataByfrontList = backInputTimeList.Where(p => !frontInputTimeList.Select(c => c.Id).Contains(p.Id)).ToList();
                var saveDataByfrontList = new EntityList<ManuallyInputTime>();
                frontInputTimeList.ForEach(input =>
                {
                    // New, modified and also unchanged times have every sample marked Submitted
                    // and are saved, removed times are saved with their samples set to Removed,
                    // and any other status is skipped.
                    if ((input.PersistenceStatus == PersistenceStatus.Modified) || (input.PersistenceStatus == PersistenceStatus.New) || (input.PersistenceStatus == PersistenceStatus.Unchanged))
                    {
                        input.SampleValueList.ForEach(value => value.State = SubmitState.Submitted);
                        saveDataByfrontList.Add(input);
                    }
                    else if (input.PersistenceStatus == PersistenceStatus.Removed)
                    {
                        input.SampleValueList.ForEach(value => value.PersistenceStatus = PersistenceStatus.Removed);
                        saveDataByfrontList.Add(input);
                    }
                });

                if (deleteDataByfrontList.IsNotEmpty())
                {
                    // Runs one direct update per dropped time, apart from the entity save, setting
                    // all its samples to Submitted.
                    deleteDataByfrontList.ForEach(input => { DB.Update<SampleValue>().Set(p => p.State, SubmitState.Submitted).Where(p => p.ManuallyInputTimeId == input.Id).Execute(); });
                }

                // The collected times are saved in a single call after the direct updates.
                RepositoryFactory.Save(saveDataByfrontList);
                localTransaction.Complete();
            }
        }

        #endregion
    }

}
