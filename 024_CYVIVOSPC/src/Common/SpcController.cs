/*
 * Builds and runs SQL against a control chart's configured source database to fetch sample rows,
 * distinct filter values and specification standards, and reshapes manual-entry records into the
 * same row-dictionary form. Each database query path checks the definition, asks
 * DataBaseController for the table's columns, and lets CreateQueryCriteria emit a " 1=1 " WHERE
 * clause from the caller's hsValue filter map, plus a time window when the definition is
 * real-time. Query results pass through ConvertToHashtable, which drops rows whose required
 * measure columns are null and upper-cases column keys. SampleForAutoMode and SampleForManualMode
 * take such dictionary lists, pick a sampler by chart type and package its groups into
 * ProcessData. Oracle, SQL Server and MySQL differences are handled inline by comparing the
 * database type string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CYVIVO.SPC.DataBases;
using CYVIVO.Domain;
using System.Data;
using CYVIVO.ControlChart.Common;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.Common.ControlChartSampling;
using CYVIVO.SPC.CpkReport.Settings;
using CYVIVO.Domain.Validation;

namespace CYVIVO.SPC.Common
{
    /// <summary>
    /// Query&lt;T&gt; and GetById&lt;T&gt;, used by the manual sampling and queue validation paths,
    /// are reached through the DomainController base.
    /// </summary>
    public class SpcController : DomainController
    {
        /// <summary>
        /// Raised, after L10N, whenever the definition passed in or loaded by id is null.
        /// </summary>
        private const string controlDefHadDel = "控制图定义已经被删除";
        /// <summary>
        /// Raised when the definition's DataSource is null; shared by the query paths and
        /// ValidationSamplingQueue.
        /// </summary>
        private const string controlDataSourceHadDel = "控制图所设定的数据源已经被删掉";
        /// <summary>
        /// Compared by exact, case-sensitive equality against Database.DatabaseType to pick the SQL
        /// dialect; a type matching none of the three gets no date conditions, and
        /// QuerySamplingDataOne throws for it.
        /// </summary>
        public const string OracleType = "Oracle";
        public const string SqlServerType = "SQLServer";
        public const string MySqlType = "MySql";

        /// <summary>
        /// Every appended condition begins with this separator, which is why CreateQueryCriteria
        /// seeds the clause with " 1=1 ".
        /// </summary>
        private const string where_and = " and ";
        /// <summary>
        /// HH gives 24-hour text, matching the hh24 mask in LongDateTime24Format.
        /// </summary>
        public const string LongDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Appended right after the formatted date: it closes the quoted date text, supplies the
        /// Oracle mask matching LongDateTimeFormat and closes to_date, so "col&gt;=to_date('" +
        /// text + this yields col&gt;=to_date('&lt;text&gt;','yyyy-mm-dd hh24:mi:ss').
        /// </summary>
        public const string LongDateTime24Format = "','yyyy-mm-dd hh24:mi:ss')";
        /// <summary>
        /// Filter value that MakeSpcColumnWhereCondition turns into an IS NULL test; it must be the
        /// value's entire ToString text.
        /// </summary>
        public const string SqlNullValue = "|NULL|";

        #region 抽样

        /// <summary>
        /// 通过控制图定义抽样
        /// </summary>
        /// <param name="controlChartDefinition"></param>
        /// <param name="hsValue"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private DataTable QuerySamplingData(ControlChartDefinition controlChartDefinition, Dictionary<Object, Object> hsValue, DateTime? start = null, DateTime? end = null)
        {
            // Placeholders {1} and {2} receive the source table name and the WHERE text built by
            // CreateQueryCriteria.
            string strSql = "select * from {1} where {2}";

            // Checks go from outer to inner object so each null reports the most specific deleted
            // item before anything below it is dereferenced; Rule is required because its Type
            // selects the measure columns.
            if (controlChartDefinition == null)
                throw new ValidationException(controlDefHadDel.L10N());

            if (controlChartDefinition.DataSource == null)
                throw new ValidationException(controlDataSourceHadDel.L10N());

            if (controlChartDefinition.DataSource.Database == null)
                throw new ValidationException("控制图所设定的数据源相关数据库已经被删掉。".L10N());

            if (controlChartDefinition.Rule == null)
                throw new ValidationException("控制图所设定的规则已经被删掉。".L10N());

            // With RealTimeAnalyzer on, non-null start and end also restrict rows to [start, end)
            // on the first time group field.
            string strCriteria = CreateQueryCriteria(controlChartDefinition, hsValue, start, end);
            List<string> fields = new List<string>();
            // Continuous charts need the measured value column, fail-quantity charts sample and
            // fail counts, defect charts sample and defect counts; any other rule type adds no
            // measure column.
            if (SpcChartType.IsContinuousCharType(controlChartDefinition.Rule.Type))
            {
                fields.Add(controlChartDefinition.CheckValue);
            }
            else if (SpcChartType.IsFailQtyType(controlChartDefinition.Rule.Type))
            {
                fields.Add(controlChartDefinition.SamplQty);
                fields.Add(controlChartDefinition.FailQty);
            }
            else if (SpcChartType.IsDefectQtyType(controlChartDefinition.Rule.Type))
            {
                fields.Add(controlChartDefinition.SamplQty);
                fields.Add(controlChartDefinition.DefectQty);
            }

            // Group and sort field names follow the measures; Distinct then removes repeats
            // keeping first-seen order, so a field used for both grouping and sorting appears
            // once.
            fields.AddRange(controlChartDefinition.GroupFieldList.Select(f => f.Name).ToList());
            fields.AddRange(controlChartDefinition.SortFieldList.Select(f => f.Name).ToList());

            fields = fields.Distinct().ToList();

            strSql = strSql.FormatArgs(String.Join(",", fields), controlChartDefinition.DataSource.DataTable, strCriteria);
            // The controller is resolved from the service container on each call rather than held
            // in a field.
            DataBaseController dbController = AppRuntime.Service.Resolve<DataBaseController>();
            // Runs against the definition's source database, not the standard database used by
            // GetStandard.
            DataTable dt = dbController.QueryData(strSql, controlChartDefinition.DataSource.Database);
            return dt;
        }

        /// <summary>
        /// Same checks and criteria as QuerySamplingData, but the query is wrapped in a one-row
        /// limit, so at most one row returns; with no ORDER BY, which row that is rests with the
        /// database.
        /// </summary>
        private DataTable QuerySamplingDataOne(ControlChartDefinition controlChartDefinition, Dictionary<Object, Object> hsValue, DateTime? start = null, DateTime? end = null)
        {
            string strSql = String.Empty;            

            if (controlChartDefinition == null)
                throw new ValidationException(controlDefHadDel.L10N());

            if (controlChartDefinition.DataSource == null)
                throw new ValidationException(controlDataSourceHadDel.L10N());

            if (controlChartDefinition.DataSource.Database == null)
                throw new ValidationException("控制图所设定的数据源相关数据库已经被删掉。".L10N());

            if (controlChartDefinition.Rule == null)
                throw new ValidationException("控制图所设定的规则已经被删掉。".L10N());

            // Oracle limits with rownum<2, SQL Server with top 1 and MySQL with limit 0,1; any
            // other type throws before any column lookup or query runs.
            string dbType = controlChartDefinition.DataSource.Database.DatabaseType;
            if (dbType == OracleType)
                strSql = "select * from {1} where {2} and rownum<2";
            else if (dbType == SqlServerType)
                strSql = "select top 1 * from {1} where {2}";
            else if (dbType == MySqlType)
                strSql = "select * from {1} where {2} limit 0,1";
            else
                throw new ValidationException("暂不支持{0}类型数据库".L10nFormat(dbType));

            // The same hsValue filters and optional real-time window as the full sampling query
            // apply here.
            string strCriteria = CreateQueryCriteria( controlChartDefinition,hsValue,start,end);
            

            List<string> fields = new List<string>();
            if (SpcChartType.IsContinuousCharType(controlChartDefinition.Rule.Type))
            {
                fields.Add(controlChartDefinition.CheckValue);
            }
            else if (SpcChartType.IsFailQtyType(controlChartDefinition.Rule.Type))
            {
                fields.Add(controlChartDefinition.SamplQty);
                fields.Add(controlChartDefinition.FailQty);
            }
            else if (SpcChartType.IsDefectQtyType(controlChartDefinition.Rule.Type))
            {
                fields.Add(controlChartDefinition.SamplQty);
                fields.Add(controlChartDefinition.DefectQty);
            }

            fields.AddRange(controlChartDefinition.GroupFieldList.Select(f => f.Name).ToList());
            fields.AddRange(controlChartDefinition.SortFieldList.Select(f => f.Name).ToList());

            fields = fields.Distinct().ToList();


            // Table and criteria fill {1} and {2} of whichever dialect template was chosen above.
            strSql = strSql.FormatArgs(String.Join(",", fields), controlChartDefinition.DataSource.DataTable, strCriteria);
            DataBaseController dbController = AppRuntime.Service.Resolve<DataBaseController>();
            DataTable dt = dbController.QueryData(strSql, controlChartDefinition.DataSource.Database);
            return dt;
        }

        /// <summary>
        /// 按控制图定义获取筛选条件数据
        /// </summary>
        /// <param name="controlChartDefinition"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private DataTable QueryCriteriaData(ControlChartDefinition controlChartDefinition, Dictionary<Object, Object> hsValue, string filter)
        {
            // Returns the distinct non-null values of one column under the current filters; Rule
            // is not used on this path, so it is not checked.
            if (controlChartDefinition == null)
                throw new ValidationException(controlDefHadDel.L10N());

            if (controlChartDefinition.DataSource == null)
                throw new ValidationException(controlDataSourceHadDel.L10N());

            if (controlChartDefinition.DataSource.Database == null)
                throw new ValidationException("控制图所设定的数据源相关数据库已经被删掉。".L10N());

            DataBaseController dbController = AppRuntime.Service.Resolve<DataBaseController>();
            EntityList<SpcColumn> cols = dbController.GetColumns(controlChartDefinition.DataSource.Database, controlChartDefinition.DataSource.DataTable);
            // The requested field is matched case-insensitively and then replaced by the column's
            // own spelling, so "lot" against a column LOT yields SQL using LOT; no match raises a
            // validation error before any SQL is built.
            SpcColumn filterColumn = cols.FirstOrDefault(d => string.Equals(d.Name, filter, StringComparison.OrdinalIgnoreCase));
            if (filterColumn == null)
                throw new ValidationException("在数据表中没找到[{0}]字段。".L10nFormat(filter));
            filter = filterColumn.Name;

            // GROUP BY on the single selected column gives one row per distinct value, and the IS
            // NOT NULL test removes the null group.
            string strSql = "select " + filter + " from {0} where {1} and " + filter + " is not null group by " + filter;
            // Dates are passed as null, so no real-time window is added even for real-time
            // definitions; only hsValue filters apply, including any filter on the requested
            // column itself.
            string strCriteria = CreateQueryCriteria(controlChartDefinition, hsValue,null,null);
            strSql = strSql.FormatArgs(controlChartDefinition.DataSource.DataTable, strCriteria);
            DataTable dt = dbController.QueryData(strSql, controlChartDefinition.DataSource.Database);
            return dt;
        }

        /// <summary>
        /// 根据控制表中列的类型生成WHERE条件
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="column"></param>
        /// <param name="hsValue"></param>
        /// <param name="controlChartDefinition"></param>
        private void MakeSpcColumnWhereCondition(StringBuilder strWhere, SpcColumn column, Dictionary<Object, Object> hsValue, ControlChartDefinition controlChartDefinition)
        {
            // Non-date columns (DataType not System.DateTime) filter on the value stored under the
            // exact column name; date columns read Name_Start and Name_End bounds instead. A
            // missing key or null value adds nothing, leaving that column unconstrained.
            if (column.DataType != typeof(DateTime).FullName)
            {
                Object value;
                // TryGetValue leaves value null when the key is absent; string keys compare with
                // the default case-sensitive comparer, so a key must match the column name's case
                // exactly.
                hsValue.TryGetValue(column.Name, out value);
                if (value != null)
                {
                    // "|NULL|" becomes " and COL is NULL " rather than a comparison with that
                    // text.
                    if (value.ToString() == SqlNullValue)
                    {
                        strWhere.Append(where_and + column.Name + " is NULL ");
                    }
                    else
                    {
                        //筛选条件拼接处理 
                        List<string> conditions = value.ToString().Split(',').ToList();
                        // A % with no comma makes a LIKE pattern; commas split the value into an
                        // IN list where % stays literal; otherwise a plain equality. After
                        // EscapeSqlValue, "A%" gives " and COL like N'A%'", "A,B" gives " and COL
                        // IN ('A','B')" and "A" gives " and COL =N'A'".
                        if (value.ToString().IndexOf("%") != -1 && conditions.Count <= 1)
                            strWhere.Append(where_and + column.Name + " like N'" + CpkReportController.EscapeSqlValue(value, controlChartDefinition.DataSource.Database.DatabaseType) + "'");
                        else
                        {
                            if (conditions.Count > 1)
                            {
                                for (int i = 0; i < conditions.Count; i++)
                                {
                                    // Each item is escaped for the source database type and
                                    // single-quoted in place, without the N prefix used by LIKE
                                    // and equality; a trailing comma leaves an empty item, so "A,"
                                    // becomes IN ('A','').
                                    conditions[i] = "'" + CpkReportController.EscapeSqlValue(conditions[i], controlChartDefinition.DataSource.Database.DatabaseType) + "'";
                                }
                                strWhere.Append(where_and + column.Name + " IN (" + string.Join(",", conditions) + ")");
                            }
                            else
                            {
                                strWhere.Append(where_and + column.Name + " =N'" + CpkReportController.EscapeSqlValue(value, controlChartDefinition.DataSource.Database.DatabaseType) + "'");
                            }
                        }
                    }
                }
            }
            else
            {
                // Both bounds are inclusive here and either may be absent, giving a one-sided
                // range; Convert.ToDateTime accepts a DateTime or a string it can parse with the
                // current culture.
                Object start;
                hsValue.TryGetValue(column.Name + "_Start", out start);
                Object end;
                hsValue.TryGetValue(column.Name + "_End", out end);

                // Oracle compares through to_date with the hh24 mask; SQL Server and MySQL compare
                // against the formatted text literal; other database types get no date condition.
                if (controlChartDefinition.DataSource.Database.DatabaseType == OracleType)
                {
                    if (start != null)
                        strWhere.Append(where_and + column.Name + ">=to_date('" + Convert.ToDateTime(start).ToString(LongDateTimeFormat) + LongDateTime24Format);
                    if (end != null)
                        strWhere.Append(where_and + column.Name + "<=to_date('" + Convert.ToDateTime(end).ToString(LongDateTimeFormat) + LongDateTime24Format);
                }
                else if (controlChartDefinition.DataSource.Database.DatabaseType == SqlServerType
                    || controlChartDefinition.DataSource.Database.DatabaseType == MySqlType)
                {
                    if (start != null)
                        strWhere.Append(where_and + column.Name + ">='" + Convert.ToDateTime(start).ToString(LongDateTimeFormat) + "'");
                    if (end != null)
                        strWhere.Append(where_and + column.Name + "<='" + Convert.ToDateTime(end).ToString(LongDateTimeFormat) + "'");
                }
            }
        }

        /// <summary>
        /// 创建抽样时查询语句的条件表达式
        /// </summary>
        /// <param name="controlChartDefinition"></param>
        /// <param name="hsValue"></param>
        /// <returns></returns>
        private string CreateQueryCriteria(ControlChartDefinition controlChartDefinition, Dictionary<Object, Object> hsValue, DateTime? start, DateTime? end)
        {
            // Criteria are driven by the table's real columns, not by hsValue: a filter key naming
            // no column is ignored, and columns are visited in the order GetColumns returns them.
            DataBaseController dbController = AppRuntime.Service.Resolve<DataBaseController>();
            //找出表中所有列
            EntityList<SpcColumn> cols = dbController.GetColumns(controlChartDefinition.DataSource.Database, controlChartDefinition.DataSource.DataTable);
            StringBuilder strWhere = new StringBuilder();
            // Seeding with " 1=1 " lets each condition start with " and " and keeps the clause
            // valid when no filter applies.
            strWhere.Append(" 1=1 ");
            //所有属于表的列且筛选条件中指定的列加入进WHERE条件中
            cols.ForEach(delegate (SpcColumn column)
            {
                // Each column appends zero, one or two conditions to the shared builder.
                MakeSpcColumnWhereCondition(strWhere, column, hsValue, controlChartDefinition);
            });

            // The time window is added only for real-time definitions, and only for bounds that
            // are non-null.
            if (controlChartDefinition.RealTimeAnalyzer == YesNo.Yes)
            {
                //实时分析的话，WHERE条件加入时间范围，应该取GroupField中为时间类型的第一个作为分析的时间范围
                MakeRealTimeAnalyzerWhereCondition(strWhere, controlChartDefinition, start, end);
            }
            return strWhere.ToString();
        }

        private void MakeRealTimeAnalyzerWhereCondition(StringBuilder strWhere, ControlChartDefinition controlChartDefinition, DateTime? start, DateTime? end)
        {
            // Uses the first group field flagged IsTimeField; if none exists or its name is empty,
            // no window is added and every row passing the other filters is kept.
            string columnName = controlChartDefinition.GroupFieldList.FirstOrDefault(p => p.IsTimeField)?.Name;
            if (columnName == null || columnName == string.Empty)
                return;

            // The window is half-open, start inclusive and end exclusive, unlike the inclusive
            // column date filters, so windows [t0,t1) and [t1,t2) never both include a row at t1.
            // Single quotes in the column name are doubled first.
            if (controlChartDefinition.DataSource.Database.DatabaseType == OracleType)
            {
                if (start != null)
                    strWhere.Append(where_and + columnName.Replace("'", "''") + ">=to_date('" + start.Value.ToString(LongDateTimeFormat) + LongDateTime24Format);
                if (end != null)
                    strWhere.Append(where_and + columnName.Replace("'", "''") + "<to_date('" + end.Value.ToString(LongDateTimeFormat) + LongDateTime24Format);
            }
            else if (controlChartDefinition.DataSource.Database.DatabaseType == SqlServerType
                || controlChartDefinition.DataSource.Database.DatabaseType == MySqlType)
            {
                if (start != null)
                    strWhere.Append(where_and + columnName.Replace("'", "''") + ">='" + start.Value.ToString(LongDateTimeFormat) + "'");
                if (end != null)
                    strWhere.Append(where_and + columnName.Replace("'", "''") + "<'" + end.Value.ToString(LongDateTimeFormat) + "'");
            }
        }

        /// <summary>
        /// Full query path: builds criteria, runs the select and converts rows to upper-cased
        /// dictionaries, dropping rows with null required measures.
        /// </summary>
        public virtual List<Dictionary<Object, Object>> Sampling(ControlChartDefinition controlChartDefinition, Dictionary<Object, Object> hsValue, DateTime? start = null, DateTime? end = null)
        {
            List<Dictionary<Object, Object>> sampleList = null;
            DataTable dt = QuerySamplingData(controlChartDefinition, hsValue, start, end);
            sampleList = ConvertToHashtable(dt, controlChartDefinition);
            return sampleList;
        }

        /// <summary>
        /// Yields one dictionary per distinct non-null value of field, keyed by the upper-cased
        /// column name.
        /// </summary>
        public virtual List<Dictionary<Object, Object>> QueryCriteria(ControlChartDefinition controlChartDefinition, Dictionary<Object, Object> hsValue, string field)
        {
            List<Dictionary<Object, Object>> sampleList = null;
            DataTable dt = QueryCriteriaData(controlChartDefinition, hsValue, field);
            sampleList = ConvertToHashtable(dt, controlChartDefinition);
            return sampleList;
        }

        /// <summary>
        /// Same as Sampling except the query is limited to one row, so the list holds at most one
        /// dictionary.
        /// </summary>
        public virtual List<Dictionary<Object, Object>> SamplingOne(ControlChartDefinition controlChartDefinition, Dictionary<Object, Object> hsValue, DateTime? start = null, DateTime? end = null)
        {
            List<Dictionary<Object, Object>> sampleList = null;
            DataTable dt = QuerySamplingDataOne(controlChartDefinition, hsValue, start, end);
            sampleList = ConvertToHashtable(dt, controlChartDefinition);
            return sampleList;
        }

        /// <summary>
        /// 实时分析抽样
        /// </summary>
        /// <param name="controlChartDefinition"></param>
        /// <param name="hsValue"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public virtual List<Dictionary<Object, Object>> SamplingRta(ControlChartDefinition controlChartDefinition, Dictionary<Object, Object> hsValue, DateTime start, DateTime end)
        {
            // Same query as Sampling with non-nullable bounds; they narrow the rows only when the
            // definition's RealTimeAnalyzer is Yes.
            List<Dictionary<Object, Object>> sampleList = null;
            DataTable dt = QuerySamplingData(controlChartDefinition, hsValue, start, end);
            sampleList = ConvertToHashtable(dt, controlChartDefinition);
            return sampleList;
        }

        /// <summary>
        /// 手工输入方式
        /// </summary>
        /// <param name="manuallyInputData"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public virtual List<Dictionary<Object, Object>> SamplingForManual(ManuallyInputData manuallyInputData, DateTime? start = null, DateTime? end = null)
        {
            // Builds rows with the key names from ManualInputConstant; returns an empty list,
            // never null, when nothing qualifies.
            List<Dictionary<Object, Object>> sampleList = new List<Dictionary<Object, Object>>();
            string STR_INPUTTIME = ManualInputConstant.InputTime;
            string STR_SAMPLVAL = ManualInputConstant.SamplVal;
            string STR_FAIL_QTY = ManualInputConstant.FailQty;
            string STR_SAMPLE_QTY = ManualInputConstant.SamplQty;
            string STR_DEFECT_QTY = ManualInputConstant.DefectQty;


            

            // Input times belong to the given ManuallyInputData; start is exclusive and end
            // inclusive, the reverse of the database real-time window, so (start, end] windows
            // tile without overlap.
            var query = Query<ManuallyInputTime>()
                .Where(item => item.ManuallyInputDataId == manuallyInputData.Id);
            if (start != null)
                query = query.Where(item => item.InputTime > start.Value);
            if (end != null)
                query = query.Where(item => item.InputTime <= end.Value);
            EntityList<ManuallyInputTime> manuallyInputTimeList = query.ToList();
            
            foreach (ManuallyInputTime manuallyInputTime in manuallyInputTimeList)
            {
                // Only submitted values count; an input time with none is skipped entirely, not
                // emitted as a zero-sum row.
                List<SampleValue> submittedSampleValueList= manuallyInputTime.SampleValueList.Where(item => item.State == SubmitState.Submitted).ToList();
                if (submittedSampleValueList.Count == 0)
                {
                    continue;
                }
                    
                // Continuous charts emit one row per submitted value, each stamped with the shared
                // input time; fail and defect charts collapse the time into one summed row; any
                // other rule type yields no rows.
                if (SpcChartType.IsContinuousCharType(manuallyInputData.ControlChartRule.Type))
                {
                    foreach (SampleValue sampleValue in submittedSampleValueList)
                    {
                        Dictionary<Object, Object> _hsRow = new Dictionary<Object, Object>();
                        _hsRow[STR_INPUTTIME] = manuallyInputTime.InputTime;
                        _hsRow[STR_SAMPLVAL] = sampleValue.SamplVal;

                        sampleList.Add(_hsRow);
                    }
                }
                else if (SpcChartType.IsFailQtyType(manuallyInputData.ControlChartRule.Type))
                {
                    Dictionary<Object, Object> _hsRow = new Dictionary<Object, Object>();
                    int sampleQty = 0, failQty = 0;
                    // Null quantities are skipped, so values (SamplQty 5, FailQty 1) and (5, null)
                    // sum to SamplQty 10 and FailQty 1.
                    foreach (SampleValue sampleValue in submittedSampleValueList)
                    {
                        if(sampleValue.SamplQty.HasValue)
                            sampleQty += sampleValue.SamplQty.Value;
                        if( sampleValue.FailQty.HasValue)
                            failQty += sampleValue.FailQty.Value;
                    }

                    _hsRow[STR_INPUTTIME] = manuallyInputTime.InputTime;
                    _hsRow[STR_FAIL_QTY] = failQty;
                    _hsRow[STR_SAMPLE_QTY] = sampleQty;
                    sampleList.Add(_hsRow);
                }
                else if (SpcChartType.IsDefectQtyType(manuallyInputData.ControlChartRule.Type))
                {
                    Dictionary<Object, Object> _hsRow = new Dictionary<Object, Object>();
                    int sampleQty = 0, defectQty = 0;
                    // Same summing as the fail branch, with DefectQty in place of FailQty.
                    foreach (SampleValue sampleValue in submittedSampleValueList)
                    {
                        if( sampleValue.SamplQty.HasValue)
                            sampleQty += sampleValue.SamplQty.Value;
                        if( sampleValue.DefectQty.HasValue)
                            defectQty += sampleValue.DefectQty.Value;
                    }

                    _hsRow[STR_INPUTTIME] = manuallyInputTime.InputTime;
                    _hsRow[STR_DEFECT_QTY] = defectQty;
                    _hsRow[STR_SAMPLE_QTY] = sampleQty;

                    sampleList.Add(_hsRow);
                }
            }
            return sampleList;
        }

        /// <summary>
        /// 手工输入方式
        /// </summary>
        /// <param name="manuallyInputData"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public virtual List<Dictionary<Object, Object>> SamplingForManualOne(ManuallyInputData manuallyInputData, DateTime? start = null, DateTime? end = null)
        {
            // Same row shaping as SamplingForManual, but it stops after the first input time that
            // has submitted values.
            List<Dictionary<Object, Object>> sampleList = new List<Dictionary<Object, Object>>();
            string STR_INPUTTIME = ManualInputConstant.InputTime;
            string STR_SAMPLVAL = ManualInputConstant.SamplVal;
            string STR_FAIL_QTY = ManualInputConstant.FailQty;
            string STR_SAMPLE_QTY = ManualInputConstant.SamplQty;
            string STR_DEFECT_QTY = ManualInputConstant.DefectQty;



            var query = Query<ManuallyInputTime>()
                .Where(item => item.ManuallyInputDataId == manuallyInputData.Id);
            if (start != null)
                query = query.Where(item => item.InputTime > start.Value);
            if (end != null)
                query = query.Where(item => item.InputTime <= end.Value);
            EntityList<ManuallyInputTime> manuallyInputTimeList = query.ToList();

            foreach (ManuallyInputTime manuallyInputTime in manuallyInputTimeList)
            {
                List<SampleValue> submittedSampleValueList = manuallyInputTime.SampleValueList.Where(item => item.State == SubmitState.Submitted).ToList();
                if (submittedSampleValueList.Count == 0)
                {
                    continue;
                }

                if (SpcChartType.IsContinuousCharType(manuallyInputData.ControlChartRule.Type))
                {
                    foreach (SampleValue sampleValue in submittedSampleValueList)
                    {
                        Dictionary<Object, Object> _hsRow = new Dictionary<Object, Object>();
                        _hsRow[STR_INPUTTIME] = manuallyInputTime.InputTime;
                        _hsRow[STR_SAMPLVAL] = sampleValue.SamplVal;

                        sampleList.Add(_hsRow);
                    }
                }
                else if (SpcChartType.IsFailQtyType(manuallyInputData.ControlChartRule.Type))
                {
                    Dictionary<Object, Object> _hsRow = new Dictionary<Object, Object>();
                    int sampleQty = 0, failQty = 0;
                    foreach (SampleValue sampleValue in submittedSampleValueList)
                    {
                        if (sampleValue.SamplQty.HasValue)
                            sampleQty += sampleValue.SamplQty.Value;
                        if (sampleValue.FailQty.HasValue)
                            failQty += sampleValue.FailQty.Value;
                    }

                    _hsRow[STR_INPUTTIME] = manuallyInputTime.InputTime;
                    _hsRow[STR_FAIL_QTY] = failQty;
                    _hsRow[STR_SAMPLE_QTY] = sampleQty;
                    sampleList.Add(_hsRow);
                }
                else if (SpcChartType.IsDefectQtyType(manuallyInputData.ControlChartRule.Type))
                {
                    Dictionary<Object, Object> _hsRow = new Dictionary<Object, Object>();
                    int sampleQty = 0, defectQty = 0;
                    foreach (SampleValue sampleValue in submittedSampleValueList)
                    {
                        if (sampleValue.SamplQty.HasValue)
                            sampleQty += sampleValue.SamplQty.Value;
                        if (sampleValue.DefectQty.HasValue)
                            defectQty += sampleValue.DefectQty.Value;
                    }

                    _hsRow[STR_INPUTTIME] = manuallyInputTime.InputTime;
                    _hsRow[STR_DEFECT_QTY] = defectQty;
                    _hsRow[STR_SAMPLE_QTY] = sampleQty;

                    sampleList.Add(_hsRow);
                }

                // Reached only after an input time passed the submitted check, so the result holds
                // that one time's rows: a summed row for count charts, possibly several for
                // continuous charts, none for other rule types. No ordering is applied, so "first"
                // follows the query's return order.
                break;
            }
            return sampleList;
        }
        #endregion

        #region 标准值


        /// <summary>
        /// 获取标准表内数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private SpcStandardValue GetStandardSetReturnData(DataTable dt)
        {
            // Reads only row 0, so the caller must make sure the table has rows; each of the max,
            // min and target columns is optional, and a missing column or blank cell leaves that
            // property at its default.
            SpcStandardValue result = new SpcStandardValue();
            string value = "";
            //取最大值
            if (dt.Columns.Contains("最大值"))
            {
                value = dt.Rows[0]["最大值"].ToString();
                if(!value.IsNullOrWhiteSpace())
                    result.Max = Convert.ToDouble(value);
            }
            //取最小值
            if (dt.Columns.Contains("最小值"))
            {
                value = dt.Rows[0]["最小值"].ToString();
                if (!value.IsNullOrWhiteSpace())
                    result.Min = Convert.ToDouble(value);
            }
            //取目标值
            if (dt.Columns.Contains("目标值"))
            {
                value = dt.Rows[0]["目标值"].ToString();
                if (!value.IsNullOrWhiteSpace())
                    result.Target = Convert.ToDouble(value);
            }
            return result;
        }

        /// <summary>
        /// 根据来源数据源中的行数据获取标准值
        /// </summary>
        /// <param name="def"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual SpcStandardValue GetStandard(ControlChartDefinition def, Dictionary<Object, Object> data)
        {
            DataBaseController dbController = AppRuntime.Service.Resolve<DataBaseController>();
            SpcStandardValue result = null;

            // A null definition throws; without both a standard database and a non-blank standard
            // table the method returns null, as it does when the query finds no row.
            if (def == null)
            {
                throw new EntityNotFoundException(typeof(ControlChartDefinition), def);
            }

            if (def.DataSource.StandardDatabase != null && !def.DataSource.StandardTable.IsNullOrWhiteSpace())
            {
                //标准数据库和表
                string strSQL = "select * from " + def.DataSource.StandardTable + " where 1=1 ";

                //得到表中所有列的类型
                EntityList<SpcColumn> cols = dbController.GetColumns(def.DataSource.StandardDatabase, def.DataSource.StandardTable);

                //拼接WHERE
                def.DataSourceFieldList.ForEach(delegate (DataSourceField f)
                {
                    //来源数据表中的某一个列
                    SpcColumn column = cols.FirstOrDefault(d => d.Name == f.StandardField);
                    // Each DataSourceField maps a source field to a standard-table column, matched
                    // by exact, case-sensitive name; an unmatched name aborts with a validation
                    // error.
                    if (column == null)
                        throw new ValidationException("在标准表中没找到[{0}]字段。".L10nFormat(f.StandardField));

                    //找到当前要处理的列的值，
                    Object value = data[f.DataField];

                    // The data indexer throws KeyNotFoundException if the row lacks DataField.
                    // Null or empty values match standard rows whose column is null; otherwise
                    // non-date columns use escaped equality and date columns match the exact
                    // formatted timestamp.
                    if (value != null && value.ToString() != "")
                    {
                        if (column.DataType != typeof(DateTime).FullName)
                            strSQL = strSQL + where_and + f.StandardField + "=N'" + CpkReportController.EscapeSqlValue(value, def.DataSource.Database.DatabaseType) + "'";
                        else
                        {
                            // The dialect follows DataSource.Database's type, while the finished
                            // query runs against StandardDatabase.
                            if (def.DataSource.Database.DatabaseType == OracleType)
                                strSQL = strSQL + where_and + f.StandardField + "=to_date('" + Convert.ToDateTime(value).ToString(LongDateTimeFormat) + LongDateTime24Format;
                            else if (def.DataSource.Database.DatabaseType == SqlServerType
                                || def.DataSource.Database.DatabaseType == MySqlType)
                                strSQL = strSQL + where_and + f.StandardField + "='" + Convert.ToDateTime(value).ToString(LongDateTimeFormat) + "'";

                        }
                    }
                    else
                        strSQL = strSQL + where_and + f.StandardField + " is null ";
                });
                //对标准表，取第一行
                if (def.DataSource.Database.DatabaseType == OracleType)
                    strSQL = strSQL + " and rownum=1 ";
                else if (def.DataSource.Database.DatabaseType == SqlServerType)
                    strSQL = strSQL.Replace("*", "top 1 *");
                else if (def.DataSource.Database.DatabaseType == MySqlType)
                    strSQL = strSQL + " limit 0,1";

                // Before this the SQL was limited to one row: rownum=1 for Oracle, select top 1
                // for SQL Server, limit 0,1 for MySQL; other types get no limit, though only row 0
                // is read.
                DataTable dt = dbController.QueryData(strSQL, def.DataSource.StandardDatabase);

                // GetStandardSetReturnData is called only when a row exists, because it reads row
                // 0 without checking.
                if (dt.Rows.Count > 0)
                {
                    result = GetStandardSetReturnData(dt);

                }
            }
            return result;
        }

        private List<Dictionary<Object, Object>> ConvertToHashtable(DataTable dt, ControlChartDefinition def)
        {
            // Each row becomes a dictionary keyed by upper-cased column name with DBNull mapped to
            // null; rows whose required measure columns hold DBNull are skipped.
            List<string> clms = new List<string>();
            foreach (DataColumn dc in dt.Columns)
            {
                clms.Add(dc.ColumnName);
            }
            List<Dictionary<Object, Object>> result = new List<Dictionary<Object, Object>>();
            // Required fields absent from the result are dropped first, so a result lacking a
            // measure column skips no rows; DataColumnCollection.Contains matches names
            // case-insensitively.
            IEnumerable<string> fieldList = GetRequiredFieldList(def).Where(p => dt.Columns.Contains(p));

            foreach (DataRow dr in dt.Rows)
            {

                // A row is dropped if any present required field is null; for a fail-quantity
                // chart, a row with FailQty 2 and SamplQty DBNull is skipped.
                bool hasNull = false;
                foreach(string col in fieldList)
                {
                    if (NullFormat(dr[col]) == null)
                        hasNull = true;
                }

                if(hasNull)
                    continue;

                Dictionary<Object, Object> _hash = new Dictionary<object, object>();
                foreach (string col in clms)
                {
                    // Upper-casing makes the keys independent of how the database spells column
                    // names.
                    _hash[col.ToUpper()] = NullFormat(dr[col]);
                }
                result.Add(_hash);
            }
            return result;
        }

        private IEnumerable<string> GetRequiredFieldList(ControlChartDefinition def)
        {
            // Mirrors the measure columns chosen by the query methods: the value column for
            // continuous charts, fail or defect count plus sample count for count charts, and none
            // otherwise, which turns off null filtering.
            if (SpcChartType.IsContinuousCharType(def.Rule.Type))
                return new List<string>() { def.CheckValue };
            else if (SpcChartType.IsFailQtyType(def.Rule.Type))
                return new List<string>() { def.FailQty, def.SamplQty };
            else if (SpcChartType.IsDefectQtyType(def.Rule.Type))
                return new List<string>() { def.DefectQty, def.SamplQty };

            return new List<string>();
        }

        /// <summary>
        /// 抽样
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="controlChartDefinition"></param>
        /// <returns></returns>
        public virtual ProcessData SampleForAutoMode(List<Dictionary<Object, Object>> datas, ControlChartDefinition controlChartDefinition)
        {
            ProcessData processData = new ProcessData();
            #region 参数检查
            if (controlChartDefinition == null)
                throw new ArgumentNullException("controlChartDefinition");

            if (datas == null)
                throw new ArgumentNullException("datas");
            #endregion
            ControlChartRule controlChartRule = controlChartDefinition.Rule;
            // An unknown rule type throws inside GetControlChartSampling. The exceeded and unused
            // lists are read from the same sampler instance after its SampleForAutoMode call
            // returns.
            IControlChartSampling sampling = GetControlChartSampling(controlChartRule.Type);
            processData.SimpleGroups = sampling != null ? sampling.SampleForAutoMode(datas, controlChartDefinition) : null;
            processData.ExceedStandardDatas = sampling != null ? sampling.ExceedStandardDatas : null;
            processData.UnUsedDatas = sampling != null ? sampling.UnusedSampleList : null;
            return processData;
        }



        /// <summary>
        /// 抽样
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="rule"></param>
        /// <param name="specLimitMaxMax"></param>
        /// <param name="specLimitMaxMin"></param>
        /// <param name="realTimeAnalyzer"></param>
        /// <returns></returns>
        public virtual ProcessData SampleForManualMode(List<Dictionary<Object, Object>> datas, ControlChartRule rule
            , decimal? specLimitMaxMax, decimal? specLimitMaxMin, YesNo realTimeAnalyzer)
        {
            ProcessData processData = new ProcessData();
            #region 参数检查
            if (rule == null)
                throw new ArgumentNullException("rule");

            if (datas == null)
                throw new ArgumentNullException("datas");
            #endregion
            // Same selection as auto mode, but the sampler gets the rule, spec limits and
            // real-time flag directly instead of a definition, and UnUsedDatas is left unset.
            IControlChartSampling sampling = GetControlChartSampling(rule.Type);
            processData.SimpleGroups = sampling != null ? sampling.SampleForManualMode(datas, rule, specLimitMaxMax, specLimitMaxMin, realTimeAnalyzer) : null;
            processData.ExceedStandardDatas = sampling != null ? sampling.ExceedStandardDatas : null;
            return processData;
        }

        private IControlChartSampling GetControlChartSampling(string chartType)
        {
            // Returns a new sampler on each call, so per-call lists such as ExceedStandardDatas
            // are not shared between calls. Matching is exact and case-sensitive; the four
            // continuous chart codes share ContinuousChartSamplingBase, and any other code throws.
            IControlChartSampling sampling = null;
            switch (chartType)
            {
                case "Xbar-R":
                case "Xbar-S":
                case "Me-R":
                case "I-MR":
                    sampling = new ContinuousChartSamplingBase();
                    break;
                case "np":
                    sampling = new NpChartSampling();
                    break;
                case "C":
                    sampling = new CChartSampling();
                    break;
                case "P":
                    sampling = new PChartSampling();
                    break;
                case "U":
                    sampling = new UChartSampling();
                    break;
                default:
                    throw new ValidationException("控制图类型{0}不存在".L10nFormat(chartType));

            }
            return sampling;
        }
        #endregion
        #region 验证

        public virtual void ValidationSamplingQueue(Double controlChartDefinitionId)
        {
            // Throws a validation error for a missing definition, data source or queue topic,
            // checked in that order; returns normally when all three exist.
            ControlChartDefinition controlDefinition = this.GetById<ControlChartDefinition>(controlChartDefinitionId);
            if (controlDefinition == null)
                throw new ValidationException(controlDefHadDel.L10N());
            if (controlDefinition.DataSource == null)
                throw new ValidationException(controlDataSourceHadDel.L10N());
            if (controlDefinition.DataSource.QueueTopic == null)
                throw new ValidationException("控制图所设定的数据源相关消息队列已经被删掉。".L10N());
        }
        #endregion
        private Object NullFormat(Object obj)
        {
            // Maps DBNull to null so the required-field check and the returned dictionaries see
            // plain null; any other value is returned unchanged.
            if (obj == DBNull.Value)
                return null;
            return obj;
        }
    }
}
