using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ControlChart.Extension;
using CYVIVO.ReportServerCore.Extensions;
using CYVIVO.FMEA.FailureAnalysis;
using CYVIVO.Services;
using CYVIVO.SPC.Common;
using CYVIVO.SPC.Common.SpcChartHelper;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.CpkReport.Reports;
using CYVIVO.SPC.CpkReport.Settings;
using CYVIVO.SPC.DataBases;
using CYVIVO.SPC.SpcCharts.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CYVIVO.SPC.CpkReport.Settings
{
    /// <summary>
    /// CPK分析报表 Controller
    /// </summary>
    public class CpkReportController : DomainService
    {
        /// <summary>
        /// Data access objects supplied by the constructor: the report header, its detail rows, the
        /// settings and the log records each go through their own DAO.
        /// </summary>
        private readonly SpcCpkReportDao _spcCpkReportDao;
        private readonly CpkReportSettingDao _cpkReportSettingDao;
        private readonly SpcCpkReportDetailDao _spcCpkReportDetailDao;
        private readonly CpkReportRecordDao _cpkReportRecordDao;
        public CpkReportController(SpcCpkReportDao spcCpkReportDao,
            CpkReportSettingDao cpkReportSettingDao,
            SpcCpkReportDetailDao spcCpkReportDetailDao,
            CpkReportRecordDao cpkReportRecordDao)
        {
            _spcCpkReportDao = spcCpkReportDao;
            _cpkReportSettingDao = cpkReportSettingDao;
            _spcCpkReportDetailDao = spcCpkReportDetailDao;
            _cpkReportRecordDao = cpkReportRecordDao;
        }

        /// <summary>
        /// 发送CPK队列任务
        /// </summary>
        /// <param name="entityId">SpcCpkReportSetting Id</param>
        public virtual void SendCpkReportQueue(double entityId)
        {
            // The message carries the setting id together with the InvOrg and IdentityId read from
            // AppRuntime when the message is sent.
            CpkReportQueueInfo queueInfo = new CpkReportQueueInfo
            {
                CpkReportSettingId = entityId,
                InvOrg = AppRuntime.InvOrg,
                IdentityId = AppRuntime.IdentityId
            };
            AppRuntime.MQueueEventBus.PublishAsync(queueInfo);

            // WriteCpkReportRecord logs and swallows its own save errors, so a failed record
            // cannot turn a published message into an exception for the caller.
            var writeRecord = AppRuntime.Service.Resolve<CpkReportController>();
            writeRecord.WriteCpkReportRecord("发送CPK分析消息");
        }

        /// <summary>
        /// 重新生成CPK分析
        /// </summary>
        /// <param name="srcId">旧的CPKReport Id</param>
        public virtual void RestartCpkAnalysis(double srcId)
        {
            // Only an existing setting can be restarted; a missing id throws before anything is
            // deleted or queued.
            var old = _cpkReportSettingDao.GetById(srcId);
            if (old is null)
                throw new ValidationException("CPK任务不存在".L10N());
            else
            {
                CpkReportSetting model = new CpkReportSetting
                {
                    ControlChartDefinitionId = old.ControlChartDefinitionId,
                    Code = old.Code,
                    Project = old.Project,
                    Topic = old.Topic,
                    Status = CpkReportStatus.ToDo
                };

                // Delete and save share one transaction scope on the SPC connection, so a failing
                // save cannot leave the old setting deleted without a replacement.
                using (var trans = DbAccesserFactory.TransactionScope("SPC", IsolationLevel.Unspecified))
                {
                    _cpkReportSettingDao.DeleteBy(p => p.Id == srcId);
                    RepositoryFactory.Save(model);
                    trans.Complete();
                }
                
                // Queued only after the scope has closed, using the Id of the replacement rather
                // than srcId, because the old setting no longer exists.
                SendCpkReportQueue(model.Id);
            }
        }

        /// <summary>
        /// CPK分析任务
        /// </summary>
        /// <param name="queueInfo">队列消息</param>
        public virtual void SpcAnalysisCpkReport(CpkReportQueueInfo queueInfo)
        {
            var setting = _cpkReportSettingDao.GetById(queueInfo.CpkReportSettingId);
            // Throws for a missing setting and for status Doing or Done, so a duplicate message
            // for a setting that is already running or finished is rejected instead of producing a
            // second report.
            CpkReportQueueInfoValidation(setting);
            WriteCpkReportRecord($"开始分析CPK报表。Id：{setting.Id}，Name：{setting.ControlChartDefinition.Name}");
            // Doing is saved before the analysis starts, so a second message that arrives during a
            // long run fails the check above.
            UpdateSettingDoing(setting);
            try
            {
                AnalysisCpkReport(setting);
            }
            catch
            {
                setting.Status = CpkReportStatus.ToDo;
                _cpkReportSettingDao.Save(setting);
                throw;
            }
            // Reached also when individual queries failed inside AnalysisCpkReport, because those
            // failures are caught and recorded there.
            FinishCpkReportAnalysis(setting);
            WriteCpkReportRecord($"分析CPK报表完成。Id：{setting.Id}，Name：{setting.ControlChartDefinition.Name}");
        }

        private void UpdateSettingDoing(CpkReportSetting setting)
        {
            setting.Status = CpkReportStatus.Doing;
            // Local server time; EndTime in FinishCpkReportAnalysis comes from the same clock, so
            // the two can be compared.
            setting.BeginTime = DateTime.Now;
            _cpkReportSettingDao.Save(setting);
        }

        private void FinishCpkReportAnalysis(CpkReportSetting setting)
        {
            setting.Status = CpkReportStatus.Done;
            setting.EndTime = DateTime.Now;
            _cpkReportSettingDao.Save(setting);
        }

        private void CpkReportQueueInfoValidation(CpkReportSetting setting)
        {
            if (setting is null)
                throw new ValidationException("不存在该CPK分析报表".L10N());

            if (setting.Status == CpkReportStatus.Doing)
                throw new ValidationException("该CPK分析任务正在执行中，不可重复执行。".L10N());
            if (setting.Status == CpkReportStatus.Done)
                throw new ValidationException("该CPK分析任务已完成，不可重复执行。".L10N());
        }

        /// <summary>
        /// CPK分析记录
        /// </summary>
        /// <param name="content"></param>
        public virtual void WriteCpkReportRecord(string content)
        {
            // Every exception from building or saving the record is sent to AppRuntime.Logger and
            // dropped, so writing a record never interrupts the analysis or its catch blocks.
            try
            {
                CpkReportRecord record = new CpkReportRecord { Content = content };
                _cpkReportRecordDao.Save(record);
            }
            catch(Exception ex)
            {
                AppRuntime.Logger.Error(ex);
            }
        }

        private void AnalysisCpkReport(CpkReportSetting setting)
        {
            var queryInfoList = GenerateSpcAnalysisQueryList(setting);
            var _spcChartAnalysisController = AppRuntime.Service.Resolve<SpcChartAnalysisController>();
            // When the list is null or empty, the method returns before any SpcCpkReport header is
            // saved.
            if (queryInfoList.IsNullOrEmpty())
                return;

            // One header is saved per run, and every detail row created in the loop points to its
            // Id.
            var mainReport = SaveCpkReportMain(setting);
            foreach(var queryInfo in queryInfoList)
            {
                // Each query has its own try, so one failing combination is logged with its
                // message and its serialized query values while the remaining combinations are
                // still analysed.
                try
                {
                    SpcChartViewInfo resultAnalysis = _spcChartAnalysisController.AnalysisSpcChart(queryInfo);
                    SaveCpkReportDetail(mainReport, resultAnalysis, queryInfo.QueryValues);
                }
                catch(Exception ex)
                {
                    WriteCpkReportRecord($"分析CPK报告出现异常。【异常信息：{ex.Message}】。报表设定ID：{setting.Id},分析条件：{JsonConvert.SerializeObject(queryInfo.QueryValues)}");
                }
            }
        }

        /// <summary>
        /// 保存CPk Detail
        /// </summary>
        /// <param name="resultAnalysis"></param>
        /// <param name="spcQueryValues"></param>
        private void SaveCpkReportDetail(SpcCpkReport mainReport, SpcChartViewInfo resultAnalysis, Dictionary<object, object> spcQueryValues)
        {
            SpcCpkReportDetail detail= new SpcCpkReportDetail();
            detail.SpcCpkReportId = mainReport.Id;
            // Only SpcSampleGroupCharts provide Cpk, Ca and Cp, each passed through ToFixed(4).
            // SpcNgCharts provide only the point count, and any other chart type leaves all four
            // fields unset.
            var chart = resultAnalysis.Chart as CYVIVO.ControlChart.ChartDatas.SpcLineCharts.SpcSampleGroupCharts;
            if (chart is not null)
            {
                detail.PointQty = chart.ChartsData.Datas.Count;
                detail.Cpk = chart.ChartsData.Cpk.ToFixed(4);
                detail.Ca = chart.ChartsData.Ca.ToFixed(4);
                detail.Cp = chart.ChartsData.Cp.ToFixed(4);
            }
            else
            {
                var ngChart = resultAnalysis.Chart as CYVIVO.ControlChart.ChartDatas.SpcLineCharts.SpcNgCharts;
                if (ngChart is not null)
                {
                    detail.PointQty = ngChart.ChartsData.Datas.Count;
                }
            }

            // Drops null values, turns the "|NULL|" marker from NullFormat back into an empty
            // string, and serializes the rest. For example, {Code:"A", Shift:"|NULL|",
            // Date_End:null} becomes {"Code":"A","Shift":""}.
            detail.Topic = spcQueryValues.Where(p=>p.Value != null).ToDictionary(p => p.Key, p => p.Value?.ToString() == "|NULL|" ? "" : p.Value).ToJsonString();
            _spcCpkReportDetailDao.Save(detail);
        }

        private SpcCpkReport SaveCpkReportMain(CpkReportSetting setting)
        {
            SpcCpkReport model = new SpcCpkReport();
            // The header takes its name from the control chart definition and is returned so each
            // detail row can use its Id.
            model.CpkReportSettingId = setting.Id;
            model.Name = setting.ControlChartDefinition.Name;
            _spcCpkReportDao.Save(model);

            return model;
        }

        /// <summary>
        /// 创建SpcQueryInfo结构
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        private List<SpcQueryInfo> GenerateSpcAnalysisQueryList(CpkReportSetting setting)
        {
            List<SpcQueryInfo> result = new List<SpcQueryInfo>();
            var defFields = GetDefFieldList(setting);

            // The total query filters only on the fixed values. Open fields are left out of its
            // QueryValues, so it covers all of their values at once.
            SpcQueryInfo totalSpcQueryInfo = new SpcQueryInfo { ChartCriteria = GetQueryCriteria(setting), QueryValues = GetQueryValuesTotal(setting, defFields) };
            result.Add(totalSpcQueryInfo);

            //如果设定除了存在未设定的条件，继续分析由查询条件展开的详细条件
            if (defFields.Any(p => p.IsExpand))
            {
                // Expanded queries are appended after the total query, so the total query is
                // always the first element of the list.
                result.AddRange(CreateExpandSpcQueryInfoList(setting, defFields));
            }

            return result;
        }

        private IEnumerable<SpcQueryInfo> CreateExpandSpcQueryInfoList(CpkReportSetting setting, List<QueryFieldInfo> fieldList)
        {
            List<SpcQueryInfo> result = new List<SpcQueryInfo>();
            // Open columns, in layer order, become the comma-separated select list of a distinct
            // query.
            var fieldNames = fieldList.Where(p=>p.IsExpand).Select(p => p.FieldName).ToList();
            string sFieldName = string.Join(",", fieldNames);
            // Fixed filters are the fields that hold a value or a date bound. A field with
            // neither, and not open, takes part in neither the filter nor the expansion.
            List<QueryFieldInfo> notExpandFieldList = fieldList.Where(p => p.Value != null || p.Value2 != null).ToList();

            // Example: open fields Code and Project, table VM_SPC_X and a fixed Line of A give
            // "select distinct Code,Project from VM_SPC_X  where 1=1  and Line=N'A'".
            string strSql = "select distinct " + sFieldName + " from " + setting.ControlChartDefinition.DataSource.DataTable+ " ";

            var filterStr = CreateFilterSql(notExpandFieldList, setting.ControlChartDefinition.DataSource.Database.DatabaseType);
            strSql += filterStr;

            // Runs against the definition's own source database through
            // DataBaseController.QueryData, not against the SPC database.
            DataTable dataTable = AppRuntime.Service.Resolve<DataBaseController>().QueryData(strSql, setting.ControlChartDefinition.DataSource.Database);
            // A null table or a result with no rows yields an empty list, so only the total query
            // gets analysed.
            if (dataTable?.Rows?.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // One query per distinct row. Its criteria object is built fresh, and its
                    // values combine the fixed filters with that row's open columns.
                    SpcQueryInfo spcQueryInfo = new SpcQueryInfo
                    {
                        ChartCriteria = GetQueryCriteria(setting),
                        QueryValues = GetQueryValuesDetail(setting, row, fieldNames, notExpandFieldList)
                    };
                    result.Add(spcQueryInfo);
                }
            }
            return result;
        }

        private string CreateFilterSql(IEnumerable<QueryFieldInfo> fieldList, string databaseType)
        {
            // Starting with "where 1=1" lets every condition, including the first, be appended as
            // " and ...". An empty list leaves a filter that matches every row.
            StringBuilder strSql = new StringBuilder(" where 1=1 ");

            foreach (var field in fieldList)
            {
                // A plain field becomes an N'...' literal compared for equality, after quotes
                // (and, for MySql, backslashes) are doubled by EscapeSqlValue.
                if (!field.IsDateTime)
                    strSql.Append($" and {field.FieldName}=N'{EscapeSqlValue(field.Value, databaseType)}'");
                else
                {
                    object beginValue = field.Value;
                    object endvalue = field.Value2;

                    // Date bounds are inclusive and each one is optional. Both are written in
                    // yyyy-MM-dd HH:mm:ss form, and for Oracle they are wrapped in to_date with
                    // the matching format mask.
                    if (databaseType == "Oracle")                    
                    {
                        if (beginValue is not null)
                            strSql.Append(" and " + field.FieldName + ">=to_date('" + Convert.ToDateTime(beginValue).ToString("yyyy-MM-dd HH:mm:ss") + "','yyyy-mm-dd hh24:mi:ss')");
                        if (endvalue is not null)
                            strSql.Append(" and " + field.FieldName + "<=to_date('" + Convert.ToDateTime(endvalue).ToString("yyyy-MM-dd HH:mm:ss") + "','yyyy-mm-dd hh24:mi:ss')");
                    }
                    else if (databaseType == "SQLServer" || databaseType == "MySql")
                    {
                        // SQLServer and MySql compare against a plain string literal. For any
                        // other database type a date field adds no condition at all.
                        if (beginValue is not null)
                            strSql.Append(" and " + field.FieldName + ">='" + Convert.ToDateTime(beginValue).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                        if (endvalue is not null)
                            strSql.Append(" and " + field.FieldName + "<='" + Convert.ToDateTime(endvalue).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    }
                }
            }

            return strSql.ToString();
        }

        /// <summary>
        /// 转义SQL字符串值
        /// </summary>
        internal static string EscapeSqlValue(object value, string databaseType)
        {
            // A null value becomes an empty string. For example, it's becomes it''s, and for MySql
            // a\b becomes a\\b before the quotes are doubled.
            string escapedValue = Convert.ToString(value) ?? string.Empty;
            if (databaseType == "MySql")
                escapedValue = escapedValue.Replace("\\", "\\\\");
            return escapedValue.Replace("'", "''");
        }

        private SpcChartCriteria GetQueryCriteria(CpkReportSetting setting)
        {
            // A new criteria object is built for each query, in automatic data mode, so the
            // queries in the list never share one instance.
            SpcChartCriteria result = new SpcChartCriteria { ControlChartDefinitionId = setting.ControlChartDefinitionId, ControlChartDefinition = setting.ControlChartDefinition, Mode = ControlChartRules.GetDataMode.Automatic };
            return result;
        }

        private List<QueryFieldInfo> GetDefFieldList(CpkReportSetting setting)
        {
            EntityList<LayerCondition> layers = setting.ControlChartDefinition.LayerConditionList;
            List<QueryFieldInfo> queryValues = new List<QueryFieldInfo>();
            // One QueryFieldInfo is built per layer condition of the definition, in list order.
            foreach (var layer in layers)
            {
                QueryFieldInfo field = new QueryFieldInfo();
                field.FieldName = layer.Name;

                // Code and Project layers take their value from the setting's own column. When
                // that column is empty, the layer is marked for expansion over its distinct
                // values.
                if (layer.ConditionType == ConditionType.Code)
                {
                    if (setting.Code.IsNotEmpty())
                        field.Value = setting.Code;
                    else
                        field.IsExpand = true;
                }
                else if (layer.ConditionType == ConditionType.Project)
                {
                    if (setting.Project.IsNotEmpty())
                        field.Value = setting.Project;
                    else
                        field.IsExpand = true;
                }
                else
                {
                    // Other layers are read from the Topic JSON. With no Topic, such a layer is
                    // neither valued nor expanded and is ignored by both queries and filters.
                    if (setting.Topic.IsNotEmpty())
                    {
                        // QueryFieldInfo is a struct, so it is passed by ref; without ref, the
                        // values set in AnalysisTopic would be lost on a copy.
                        AnalysisTopic(setting, layer, ref field);
                    }
                }
                queryValues.Add(field);
            }

            return queryValues;
        }

        private void AnalysisTopic(CpkReportSetting setting, LayerCondition layer, ref QueryFieldInfo fieldInfo)
        {
            Dictionary<string, string> pair = JsonConvert.DeserializeObject<Dictionary<string, string>>(setting.Topic);
            if (layer.ControlType == ControlType.DateTimeEdit)
            {
                // Date layers are always flagged IsDateTime, even without bounds, and are never
                // expanded. Their bounds come from the keys Name_Start and Name_End.
                fieldInfo.IsDateTime = true;
                if (pair is not null)
                {
                    pair.TryGetValue(layer.Name + "_Start", out var start);
                    // A bound that cannot be converted is logged and skipped. If the start
                    // converts but the end fails, the field keeps only its lower bound.
                    try
                    {
                        if (start is not null)
                            fieldInfo.Value = Convert.ToDateTime(start);
                        pair.TryGetValue(layer.Name + "_End", out var end);
                        if (end is not null)
                            fieldInfo.Value2 = Convert.ToDateTime(end);
                    }
                    catch (Exception ex)
                    {
                        AppRuntime.Logger.Error(ex);
                    }
                }
            }
            else
            {
                // A missing key or an empty value marks the layer as open, to be expanded over the
                // distinct values in the source view.
                if (pair is not null && pair.TryGetValue(layer.Name, out var value) && value.IsNotEmpty())
                    fieldInfo.Value = value;
                else
                    fieldInfo.IsExpand = true;
            }
        }

        private Dictionary<object, object> GetQueryValuesTotal(CpkReportSetting setting, List<QueryFieldInfo> fieldList)
        {
            Dictionary<object, object> result = new Dictionary<object, object>();

            // Date fields always add both _Start and _End keys, even when null. Other fields are
            // added only when they have a value. Two layers with the same name would make Add
            // throw.
            fieldList?.ForEach(field =>
            {
                if (field.IsDateTime)
                {
                    result.Add(field.FieldName + "_Start", field.Value);
                    result.Add(field.FieldName + "_End", field.Value2);
                }
                else if (field.Value is not null)
                {
                    result.Add(field.FieldName, field.Value);
                }
            });

            return result;
        }

        private Dictionary<object, object> GetQueryValuesDetail(CpkReportSetting setting, DataRow row, List<string> targetFields, List<QueryFieldInfo> notExpandFieldList)
        {
            Dictionary<object, object> result = new Dictionary<object, object>();
            // The fixed values are added the same way as in GetQueryValuesTotal, and then each
            // open column gets its value from the distinct row.
            notExpandFieldList?.ForEach(field =>
            {
                if (field.IsDateTime)
                {
                    result.Add(field.FieldName + "_Start", field.Value);
                    result.Add(field.FieldName + "_End", field.Value2);
                }
                else if (field.Value is not null)
                {
                    result.Add(field.FieldName, field.Value);
                }
            });

            targetFields?.ForEach(field =>
            {
                // A database null in the row is stored as "|NULL|" rather than null, so the key is
                // still present and the query can target rows where that column is empty.
                result.Add(field, NullFormat(row[field]));
            });
            return result;
        }

        /// <summary>
        /// The marker string stands in for DBNull; SaveCpkReportDetail maps it back to an empty
        /// string in Topic.
        /// </summary>
        private object NullFormat(object obj) => obj == DBNull.Value ? "|NULL|" : obj;



        /// <summary>
        /// A value type: it is copied on assignment, so AnalysisTopic takes it by ref, and each
        /// item is filled in completely before it is added to the list. Value2 is used only as the
        /// end bound of a date field, and IsExpand marks a field whose values come from the source
        /// view.
        /// </summary>
        struct QueryFieldInfo
        {   
            public string FieldName { get; set; }
            public object Value { get; set; }
            public object Value2 { get; set; }
            public bool IsDateTime { get; set; }
            public bool IsExpand { get; set; }
        }
    }
}
