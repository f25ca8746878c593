/*
 * Builds report lists for the MES screens from historical SCADA data, reached over HTTP at the
 * address prefix stored in SmdcApiConfig. Four queries share one path: check the criteria, append
 * an endpoint to the prefix, post a JSON body holding a time window, deserialize the reply and
 * copy each record into a view model. GetAdhesiveScadaHis first reads time windows for a notice
 * and machine from the MES database, then posts one request per window. The glue-tank pair works
 * in two steps: GetJiaoGuanData lists the distinct notice and volume pairs from adhesive report
 * rows, and each of those rows is the input that GetJiaoGuanDetailData expands into per-minute
 * glue usage from the MES database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Equipments.DeviceControls.Configs;
using CYVIVO.Common.Configs;
using NPOI.Util;
using CYVIVO.EMS.ScadaDataCollects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HttpHelper = CYVIVO.Core.Interfases.HttpHelper;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.Common.Utils;

namespace CYVIVO.MES.AdhesiveScadaHis
{
    public class AdhesiveScadaHisController : DomainController
    {
        /// <summary>
        /// Holds one time window and its asset code, read from a row of the GetTimeRanges stored
        /// procedure; each window becomes one SCADA request.
        /// </summary>
        [Serializable]
        public class TimeRangesData
        {
            public DateTime StartTime { get; set; }

            public DateTime EndTime { get; set; }

            public string Code { get; set; }
        }

        /// <summary>
        /// 获取SCADA历史点位数据
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>查询结果</returns>
        public virtual EntityList<AdhesiveScadaHisViewModel> GetAdhesiveScadaHis(AdhesiveScadaHisViewModelCriteria criteria)
        {
            var result = new EntityList<AdhesiveScadaHisViewModel>();
            // Both the machine and the notice number are required, because the stored procedure is
            // keyed on the notice number and the machine code.
            if (!criteria.MachineId.HasValue)
            {
                throw new ValidationException("请选择机台号!".L10N());
            }
            if (criteria.NoteNo.IsNullOrEmpty())
            {
                throw new ValidationException("请输入通知单号!".L10N());
            }
            // A missing config or an empty prefix stops the query before any database or HTTP
            // work, since every URL is built by appending an endpoint to this prefix.
            var config = ConfigService.GetConfig(new SmdcApiConfig());
            if (config == null || config.ScadaApiPrefix.IsNullOrEmpty()) throw new ValidationException("未配置SCADA地址!".L10N());
            var url = config.ScadaApiPrefix + "BJ/BjHisData";
            var timeRanges = new List<TimeRangesData>();
            using (var dbAccesser = DbAccesserFactory.Create("MES"))
            {
                try
                {
                    // Returns zero or more windows for the notice, machine code and current
                    // inventory org; each row needs StartTime, EndTime and Code columns, and a
                    // null or non-date value fails the conversion.
                    using (var RCReader = dbAccesser.ExecuteReader("GetTimeRanges", CommandType.StoredProcedure, true,
                                                              dbAccesser.ParameterFactory.CreateParameter("No", criteria.NoteNo, DbType.String, ParameterDirection.Input),
                                                              dbAccesser.ParameterFactory.CreateParameter("Code", criteria.Machine.Code, DbType.String, ParameterDirection.Input),
                                                              dbAccesser.ParameterFactory.CreateParameter("OrgId", AppRuntime.InvOrg, DbType.Int32, ParameterDirection.Input)))
                    {
                        while (RCReader.Read())
                        {
                            TimeRangesData timeRange = new TimeRangesData();
                            timeRange.StartTime = Convert.ToDateTime(RCReader["StartTime"]);
                            timeRange.EndTime = Convert.ToDateTime(RCReader["EndTime"]);
                            timeRange.Code = Convert.ToString(RCReader["Code"]);
                            timeRanges.Add(timeRange);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading the windows, including a conversion error, is
                    // rethrown as a ValidationException carrying the original message, so the
                    // caller sees one error type.
                    throw new ValidationException("获取【通知单+机台】数据失败:{0}".L10nFormat(ex.Message));
                }
            }
            // With no windows, no request is sent and an empty list is returned.
            if (timeRanges != null && timeRanges.Count > 0)
            {
                foreach (TimeRangesData timeRange in timeRanges)
                {
                    var data = new JObject();
                    data["assetCode"] = timeRange.Code;
                    // Times are sent to the second, with no time zone; the asset code comes from
                    // the procedure row, not from the criteria.
                    data["startTime"] = timeRange.StartTime.ToString("yyyy-MM-dd HH:mm:ss");
                    data["endTime"] = timeRange.EndTime.ToString("yyyy-MM-dd HH:mm:ss");
                    var response = HttpHelper.Post<string>(url, data.ToString());
                    // An HTTP error or a false Status on any window throws at once, so rows
                    // already gathered from earlier windows are discarded.
                    if (response.HasError)
                    {
                        throw new ValidationException("请求出错：{0}".L10nFormat(response.ErrorMessage));
                    }
                    var apiRes = JsonConvert.DeserializeObject<ScadaApiResponse>(response.Response);
                    if (apiRes.Status == false)
                    {
                        throw new ValidationException("请求出错：{0}".L10nFormat(apiRes.Message));
                    }
                    var ret = apiRes.Data;
                    if (ret.IsNotEmpty())
                    {
                        foreach (var jsonObj in ret)
                        {
                            var item = new AdhesiveScadaHisViewModel();
                            // Every sample in a window carries that window's start and end, so the
                            // rows of several windows stay apart in one list.
                            item.StartTime = timeRange.StartTime;
                            item.EndTime = timeRange.EndTime;
                            item.Temp_01_up = jsonObj.Temp_01_up;
                            item.Temp_02_up = jsonObj.Temp_02_up;
                            item.Temp_03_up = jsonObj.Temp_03_up;
                            item.Temp_04_up = jsonObj.Temp_04_up;
                            item.Temp_05_up = jsonObj.Temp_05_up;
                            item.Temp_06_up = jsonObj.Temp_06_up;
                            item.Temp_07_up = jsonObj.Temp_07_up;
                            item.Temp_08_up = jsonObj.Temp_08_up;
                            item.Temp_09_up = jsonObj.Temp_09_up;
                            item.Temp_10_up = jsonObj.Temp_10_up;
                            item.Temp_01_down = jsonObj.Temp_01_down;
                            item.Temp_02_down = jsonObj.Temp_02_down;
                            item.Temp_03_down = jsonObj.Temp_03_down;
                            item.Temp_04_down = jsonObj.Temp_04_down;
                            item.Temp_05_down = jsonObj.Temp_05_down;
                            item.Temp_06_down = jsonObj.Temp_06_down;
                            item.Temp_07_down = jsonObj.Temp_07_down;
                            item.Temp_08_down = jsonObj.Temp_08_down;
                            item.Temp_09_down = jsonObj.Temp_09_down;
                            item.Temp_10_down = jsonObj.Temp_10_down;
                            item.Speed_01_up = jsonObj.Speed_01_up;
                            item.Speed_02_up = jsonObj.Speed_02_up;
                            item.Speed_03_up = jsonObj.Speed_03_up;
                            item.Speed_04_up = jsonObj.Speed_04_up;
                            item.Speed_05_up = jsonObj.Speed_05_up;
                            item.Speed_06_up = jsonObj.Speed_06_up;
                            item.Speed_07_up = jsonObj.Speed_07_up;
                            item.Speed_08_up = jsonObj.Speed_08_up;
                            item.Speed_09_up = jsonObj.Speed_09_up;
                            item.Speed_10_up = jsonObj.Speed_10_up;
                            item.Speed_01_down = jsonObj.Speed_01_down;
                            item.Speed_02_down = jsonObj.Speed_02_down;
                            item.Speed_03_down = jsonObj.Speed_03_down;
                            item.Speed_04_down = jsonObj.Speed_04_down;
                            item.Speed_05_down = jsonObj.Speed_05_down;
                            item.Speed_06_down = jsonObj.Speed_06_down;
                            item.Speed_07_down = jsonObj.Speed_07_down;
                            item.Speed_08_down = jsonObj.Speed_08_down;
                            item.Speed_09_down = jsonObj.Speed_09_down;
                            item.Speed_10_down = jsonObj.Speed_10_down;
                            item.Speed_device = jsonObj.Speed_device;
                            item.Line_Status = jsonObj.Line_Status;
                            item.Warn = jsonObj.Warn;
                            item.Da_Juan1 = jsonObj.Da_Juan1;
                            item.Da_Juan2 = jsonObj.Da_Juan2;
                            item.Update_Time = jsonObj.Update_Time;
                            result.Add(item);
                        }
                    }
                }
            }

            // The whole result is returned in one list; only the page size and total count are
            // set, with the total equal to the number of rows gathered.
            criteria.PagingInfo.PageSize = 100;
            criteria.PagingInfo.TotalCount = result.Count;

            result.SetTotalCount(result.Count);
            return result;
        }

        /// <summary>
        /// 获取配方记录
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>查询结果</returns>
        public virtual EntityList<RecipeRecordViewModel> GetRecipeRecord(RecipeRecordViewModelCriteria criteria) 
        {
            var result = new EntityList<RecipeRecordViewModel>();
            if (!criteria.QueryDate.BeginValue.HasValue)
            {
                throw new ValidationException("请选择开始日期!".L10N());
            }
            if (!criteria.QueryDate.EndValue.HasValue)
            {
                throw new ValidationException("请选择结束日期!".L10N());
            }
            // The values were checked above, so Value is safe here.
            var beginTime = Convert.ToDateTime(criteria.QueryDate.BeginValue.Value);
            var endTime = Convert.ToDateTime(criteria.QueryDate.EndValue.Value);
            // TimeSpan.Days counts whole days only, so a span of 31 days and 23 hours gives 31 and
            // passes, while 32 days is rejected.
            if ((endTime - beginTime).Days > 31)
            {
                throw new ValidationException("最多可查询一个月的数据!".L10N());
            }
            var config = ConfigService.GetConfig(new SmdcApiConfig());
            if (config == null || config.ScadaApiPrefix.IsNullOrEmpty()) throw new ValidationException("未配置SCADA地址!".L10N());
            var url = config.ScadaApiPrefix + "Sl/GetSLRecipeRecord_His";
            var data = new JObject();
            data["startTime"] = beginTime.ToString("yyyy-MM-dd HH:mm:ss");
            data["endTime"] = endTime.ToString("yyyy-MM-dd HH:mm:ss");
            var response = HttpHelper.Post<string>(url, data.ToString());
            if (response.HasError)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(response.ErrorMessage));
            }
            // Unlike the notice query, only the transport error is checked here; the Data list is
            // mapped as it comes back.
            var apiRes = JsonConvert.DeserializeObject<RecipeRecordResponse>(response.Response);           
            var ret = apiRes.Data;
            if (ret.IsNotEmpty())
            {
                foreach (var jsonObj in ret)
                {
                    var item = new RecipeRecordViewModel();               
                    // Only these four fields are copied from each record.
                    item.DeviceName = jsonObj.device_name;
                    item.AssetCode = jsonObj.assetCode;
                    item.StartTime = jsonObj.startTime;
                    item.Warn = jsonObj.warn;                   
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// 报警记录
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>查询结果</returns>
        public virtual EntityList<AlarmRecordViewModel> GetAlarmRecord(AlarmRecordViewModelCriteria criteria)
        {
            var result = new EntityList<AlarmRecordViewModel>();
            if (!criteria.QueryDate.BeginValue.HasValue)
            {
                throw new ValidationException("请选择开始日期!".L10N());
            }
            if (!criteria.QueryDate.EndValue.HasValue)
            {
                throw new ValidationException("请选择结束日期!".L10N());
            }
            var beginTime = Convert.ToDateTime(criteria.QueryDate.BeginValue.Value);
            var endTime = Convert.ToDateTime(criteria.QueryDate.EndValue.Value);
            // The same whole-day limit applies: 31 days and some hours is allowed.
            if ((endTime - beginTime).Days > 31)
            {
                throw new ValidationException("最多可查询一个月的数据!".L10N());
            }
            var config = ConfigService.GetConfig(new SmdcApiConfig());
            if (config == null || config.ScadaApiPrefix.IsNullOrEmpty()) throw new ValidationException("未配置SCADA地址!".L10N());
            var url = config.ScadaApiPrefix + "Sl/GetSLAlarmRecord_His";
            var data = new JObject();
            data["startTime"] = beginTime.ToString("yyyy-MM-dd HH:mm:ss");
            data["endTime"] = endTime.ToString("yyyy-MM-dd HH:mm:ss");
            var response = HttpHelper.Post<string>(url, data.ToString());
            if (response.HasError)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(response.ErrorMessage));
            }
            var apiRes = JsonConvert.DeserializeObject<AlarmRecordResponse>(response.Response);
            var ret = apiRes.Data;
            if (ret.IsNotEmpty())
            {
                foreach (var jsonObj in ret)
                {
                    var item = new AlarmRecordViewModel();
                    item.AssetCode = jsonObj.assetCode;
                    item.DeviceName = jsonObj.device_name;
                    item.AlarmCode = jsonObj.alarmCode;
                    item.StartTime = jsonObj.startTime;
                    item.EndTime = jsonObj.endTime;
                    // The duration arrives in seconds and is stored without conversion.
                    item.InSeconds = jsonObj.durationInSeconds;
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// 拉丝历史数据
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>查询结果</returns>
        public virtual EntityList<LasihisDataViewModel> LasihisData(LasihisDataViewModelCriteria criteria)
        {
            EntityList<LasihisDataViewModel> result = new EntityList<LasihisDataViewModel>();
            if (!criteria.MachineId.HasValue)
            {
                throw new ValidationException("请选择机台!".L10N());
            }
            if (!criteria.QueryDate.BeginValue.HasValue)
            {
                throw new ValidationException("请选择开始日期!".L10N());
            }
            if (!criteria.QueryDate.EndValue.HasValue)
            {
                throw new ValidationException("请选择结束日期!".L10N());
            }
            var machineCode = criteria.Machine.Code;
            var TableSource = "";
            // The first collection-table row for the selected machine that matches the name filter
            // gives the SCADA asset code; if none matches, the query stops.
            ScadaDataCollect tableSource = this.Query<ScadaDataCollect>().Where(p => p.WipResourceId == criteria.MachineId && p.ScadaTableName.Contains("%-%")).FirstOrDefault();
            if (tableSource == null)
            {
                throw new ValidationException("获取数采点位表失败!".L10N());
            }
            // Only the text before the first dot is kept: a name of the form X.Y gives X, and a
            // name without a dot is used whole.
            TableSource = tableSource.ScadaTableName.Split('.')[0];
            var beginTime = Convert.ToDateTime(criteria.QueryDate.BeginValue.Value);
            var endTime = Convert.ToDateTime(criteria.QueryDate.EndValue.Value);
            if ((endTime - beginTime).Days > 31)
            {
                throw new ValidationException("最多可查询一个月的数据!".L10N());
            }
            var config = ConfigService.GetConfig(new SmdcApiConfig());
            if (config == null || config.ScadaApiPrefix.IsNullOrEmpty()) throw new ValidationException("未配置SCADA地址!".L10N());
            var url = config.ScadaApiPrefix + "LaSi/LaSiHisData";
            var data = new JObject();
            // The request uses the table-derived code, while each result row shows the machine
            // code read above.
            data["AssetCode"] = TableSource;
            data["StartTime"] = beginTime.ToString("yyyy-MM-dd HH:mm:ss");
            data["EndTime"] = endTime.ToString("yyyy-MM-dd HH:mm:ss");
            var response = HttpHelper.Post<string>(url, data.ToString());
            if (response.HasError)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(response.ErrorMessage));
            }
            var apiRes = JsonConvert.DeserializeObject<LasihisDataResponse>(response.Response);
            var ret = apiRes.Data;
            if (ret.IsNotEmpty())
            {
                foreach (var arr in ret)
                {
                    LasihisDataViewModel newItem = new LasihisDataViewModel();
                    newItem.Update_Time = arr.Update_Time;
                    newItem.AssectCode = machineCode;
                    newItem.Speed_ZhuJi1 = arr.Speed_ZhuJi1;
                    newItem.Speed_ZhuJi2 = arr.Speed_ZhuJi2;
                    newItem.Speed_ZhuJi3 = arr.Speed_ZhuJi3;
                    newItem.Speed_ZhuJi4 = arr.Speed_ZhuJi4;
                    newItem.Speed_JiLiang1 = arr.Speed_JiLiang1;
                    newItem.Speed_JiLiang2 = arr.Speed_JiLiang2;
                    newItem.Speed_JiLiang3 = arr.Speed_JiLiang3;
                    newItem.Speed_JiLiang4 = arr.Speed_JiLiang4;
                    newItem.Speed_DingXing = arr.Speed_DingXing;
                    newItem.Temp_Dingxing = arr.Temp_Dingxing;
                    newItem.Temp_QianShe = arr.Temp_QianShen;
                    newItem.Line_Status = arr.Line_Status;
                    result.Add(newItem);
                }
            }
            return result;
        }

        /// <summary>
        /// 胶罐用胶数据
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>查询结果</returns>
        public virtual EntityList<JiaoGuanViewModel> GetJiaoGuanData(JiaoGuanViewModelCriteria criteria)
        {
            EntityList<JiaoGuanViewModel> result = new EntityList<JiaoGuanViewModel>();
            if (!criteria.MachineId.HasValue)
            {
                throw new ValidationException("请选择机台!".L10N());
            }
            if (!criteria.QueryDate.BeginValue.HasValue)
            {
                throw new ValidationException("请选择上料开始时间!".L10N());
            }
            if (!criteria.QueryDate.EndValue.HasValue)
            {
                throw new ValidationException("请选择上料结束时间!".L10N());
            }
            // Both values must be present and above zero; they are not used here but are copied
            // into each row for the detail query.
            if (criteria.PreTime.IsNullOrEmpty() || criteria.PreTime <= 0)
            {
                throw new ValidationException("请输入正确的上胶准备时间!".L10N());
            }
            if (criteria.RotaSpeed.IsNullOrEmpty() || criteria.RotaSpeed <= 0)
            {
                throw new ValidationException("请输入正确的背胶转速!".L10N());
            }
            // The raw begin and end values are the creation-date filter on report rows, inclusive
            // at both ends.
            var Cbegtime = Convert.ToDateTime(criteria.QueryDate.BeginValue);
            var Cendtime = Convert.ToDateTime(criteria.QueryDate.EndValue);
            // Report rows for the machine created inside the window are loaded, along with their
            // view properties, because the grouping reads the notice number and volume number.
            EntityList<AdhesiveReportSeq> adr = this.Query<AdhesiveReportSeq>().Where(p => p.MachineId == criteria.MachineId && p.CreateDate >= Cbegtime && p.CreateDate <= Cendtime).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Rows collapse to distinct pairs sorted by notice then volume; if no report rows are
            // found, the result is empty.
            var items = adr.GroupBy(p => new { ProductionNoteNo = p.ProductionNoteNo, VolumeNo = p.VolumeNo }).Select(p => new { ProductionNoteNo = p.Key.ProductionNoteNo, VolumeNo = p.Key.VolumeNo }).OrderBy(p => p.ProductionNoteNo).ThenBy(p => p.VolumeNo).ToList();
            foreach (var item in items)
            {
                JiaoGuanViewModel newItem = new JiaoGuanViewModel();
                newItem.ProductNoteNo = item.ProductionNoteNo;
                newItem.VolumeNo = item.VolumeNo;
                // Each row repeats the machine, window, preparation time and speed, so it holds
                // everything GetJiaoGuanDetailData needs.
                newItem.MachineId = criteria.MachineId;
                newItem.BeginTime = Convert.ToDateTime(criteria.QueryDate.BeginValue);
                newItem.EndTime = Convert.ToDateTime(criteria.QueryDate.EndValue);
                newItem.PreTime = criteria.PreTime;
                newItem.RotaSpeed = criteria.RotaSpeed;
                result.Add(newItem);
            }
            return result;
        }

        /// <summary>
        /// Expands one row from GetJiaoGuanData into one detail row per creation minute: report
        /// rows are grouped by minute, a glue window is derived from the summed length, and tank
        /// weight drops inside that window are summed and divided by the summed area. The input is
        /// not validated, so it is expected to carry the machine, window, notice, volume,
        /// preparation time and speed set by GetJiaoGuanData.
        /// </summary>
        public virtual EntityList<JiaoGuanDetailViewModel> GetJiaoGuanDetailData(JiaoGuanViewModel criteria)
        {
            EntityList<JiaoGuanDetailViewModel> result = new EntityList<JiaoGuanDetailViewModel>();
            var machineCode = criteria.Machine.Code;
            // Filtering on notice and volume narrows the rows to one roll, and ordering by
            // creation date fixes which row is first in each minute.
            EntityList<AdhesiveReportSeq> adr = this.Query<AdhesiveReportSeq>().Where(p =>
            p.MachineId == criteria.MachineId
            && p.CreateDate >= criteria.BeginTime
            && p.CreateDate <= criteria.EndTime
            && p.ProductionNote.No == criteria.ProductNoteNo
            && p.ProductNoteVolume.ProductionVolume.VolumeNo == criteria.VolumeNo)
                .OrderBy(p => p.CreateDate)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // All four maps share the minute key. voluDicts records which minutes exist,
            // rollLenDicts sums lengths, rollAreaDicts keeps the first row's area, and
            // rollAllAreaDicts sums areas.
            Dictionary<string, string> voluDicts = new Dictionary<string, string>();
            Dictionary<string, decimal> rollLenDicts = new Dictionary<string, decimal>();
            Dictionary<string, decimal> rollAreaDicts = new Dictionary<string, decimal>();
            Dictionary<string, decimal> rollAllAreaDicts = new Dictionary<string, decimal>();
            foreach (var ar in adr)
            {
                // Seconds are dropped, so rows created at 08:00:15 and 08:00:50 on the same day
                // fall into one key.
                string keyTime = ar.CreateDate.ToString("yyyy-MM-dd HH:mm");
                //计算总长、总面积
                if (voluDicts.ContainsKey(keyTime))
                {
                    // For a later row in the same minute, length and total area grow, while the
                    // single-roll area keeps the first row's value. For example, lengths 500 and
                    // 700 with areas 30 and 40 give 1200, 30 and 70.
                    var len = rollLenDicts[keyTime] + ar.SingleRollLen;
                    rollLenDicts[keyTime] = len;
                    var area = rollAllAreaDicts[keyTime] + ar.SingleRollArea;
                    rollAllAreaDicts[keyTime] = area;
                }
                else
                {
                    voluDicts.Add(keyTime, ar.VolumeNo);
                    rollLenDicts.Add(keyTime, ar.SingleRollLen);
                    rollAreaDicts.Add(keyTime, ar.SingleRollArea);
                    rollAllAreaDicts.Add(keyTime, ar.SingleRollArea);
                }
            }
            // Each minute key gives exactly one detail row, whether or not the weight lookup
            // succeeds.
            foreach (string key in voluDicts.Keys)
            {
                // Glue use is taken to start PreTime minutes after the minute key.
                var upInfusStartTime = Convert.ToDateTime(key).AddMinutes(criteria.PreTime);
                var upInfusStarkTime = upInfusStartTime.ToString("yyyy-MM-dd HH:mm:ss");
                // The end offset is the summed length, rounded to an int, divided by the speed,
                // plus PreTime. For a key of 08:00, PreTime 10, length 1200 and speed 60, the
                // offset is 1200/60 + 10 = 30, so the window runs from 08:10 to 08:30.
                double usedTime = Convert.ToInt32(rollLenDicts[key]) / criteria.RotaSpeed + criteria.PreTime;
                var upInfusEndTime = Convert.ToDateTime(key).AddMinutes(usedTime);
                var upInfusEndTimekey = upInfusEndTime.ToString("yyyy-MM-dd HH:mm:ss");
                try
                {
                    decimal AllJiaoWeight = 0;
                    // A new connection is opened for each minute key.
                    using (var dbAccesser = DbAccesserFactory.Create("MES"))
                    {
                        // Sums only positive weight differences for this org and machine code
                        // within the window, inclusive at both ends, and skips phantom rows;
                        // ISNULL makes an empty match return 0 instead of null.
                        var sql = "select ISNULL(sum(Diff_Weight),0) as DiffWeight from JIAO_GUAN_WEIGHT where is_phantom=0 and inv_org_id=@OrgId and Assect_Code =@AssectCode and diff_weight>0 and weight_time>=@StartTime and weight_time<=@EndTime";
                        using (var weightReader = dbAccesser.ExecuteReader(sql, CommandType.Text, true,
                                                              dbAccesser.ParameterFactory.CreateParameter("OrgId", AppRuntime.InvOrg, DbType.Int32, ParameterDirection.Input),
                                                              dbAccesser.ParameterFactory.CreateParameter("AssectCode", (object)machineCode ?? DBNull.Value, DbType.String, ParameterDirection.Input),
                                                              dbAccesser.ParameterFactory.CreateParameter("StartTime", upInfusStarkTime, DbType.String, ParameterDirection.Input),
                                                              dbAccesser.ParameterFactory.CreateParameter("EndTime", upInfusEndTimekey, DbType.String, ParameterDirection.Input)))
                        {
                            // The aggregate returns one row, so a single Read gives the sum.
                            if (weightReader.Read())
                            {
                                AllJiaoWeight = Convert.ToDecimal(weightReader[0]);
                            }
                        }
                    }
                    JiaoGuanDetailViewModel temp = new JiaoGuanDetailViewModel();
                    temp.UpTime = key;
                    temp.SingleRollArea = rollAreaDicts[key];
                    temp.AllArea = rollAllAreaDicts[key];
                    temp.UpJiaoDD = upInfusStartTime.ToString("yyyy-MM-dd");
                    temp.UpJiaoStart = upInfusStartTime.ToString("HH:mm");
                    temp.UpJiaoEnd = upInfusEndTime.ToString("HH:mm");
                    temp.AllJiaoWeight = AllJiaoWeight;
                    // Glue per unit area is rounded to three places with midpoints away from zero.
                    // For example, 25 over an area of 70 gives 0.357142… and becomes 0.357.
                    temp.JiaoEff = Math.Round(AllJiaoWeight / rollAllAreaDicts[key], 3, MidpointRounding.AwayFromZero);
                    result.Add(temp);
                }
                catch
                {
                    // Any failure in the lookup or the division falls through to here, including
                    // division by zero when the minute's total area is 0. The row keeps its areas
                    // and times but gets zero weight and zero efficiency, so the minute still
                    // appears.
                    JiaoGuanDetailViewModel temp = new JiaoGuanDetailViewModel();
                    temp.UpTime = key;
                    temp.SingleRollArea = rollAreaDicts[key];
                    temp.AllArea = rollAllAreaDicts[key];
                    temp.UpJiaoDD = upInfusStartTime.ToString("yyyy-MM-dd");
                    temp.UpJiaoStart = upInfusStartTime.ToString("HH:mm");
                    temp.UpJiaoEnd = upInfusEndTime.ToString("HH:mm");
                    temp.AllJiaoWeight = 0;
                    temp.JiaoEff = 0;
                    result.Add(temp);
                }
            }
            return result;
        }
    }
}
