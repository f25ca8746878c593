/*
 * Collects batching-scale readings from a SCADA service into SEMU material records and reads them
 * back as a filtered report. SaveSeMuMaterialData posts once for each scale code, SMZL01 and
 * SMZL02. It stores readings according to each reading's auto-batching flag and the newest stored
 * record, then stores one run-log row for each start/stop tag that reads True. GetSemuMaterialData
 * takes its machine and time window either from the criteria or from a finished production note,
 * reads the stored records and run-log rows with SQL, and builds view models whose totals are
 * summed with getdecimal. It then passes the models through FilterSemuMaterialList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Interfases;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CYVIVO.MES.SilkWorkOrders;
using System.Data.Common;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.Resources;
using CYVIVO.Packages;
using CYVIVO.Domain.Validation;
using System.Data.SqlClient;
using CYVIVO.CSM;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.Resources.WipResources;
using CYVIVO.Equipments;
using CYVIVO.Equipments.DeviceControls.Configs;
using CYVIVO.Equipments.DeviceControls;

namespace CYVIVO.MES.SeMuMaterials
{
    /// <summary>
    /// Holds both the collection job and the report query; they are linked through the
    /// SEMU_MATERIAL_DATA table, which SaveSeMuMaterialData fills and GetSemuMaterialData reads.
    /// </summary>
    public class SeMuMaterialDataController : DomainController
    {
        #region SeMu物料秤读取
        /// <summary>
        /// Any HTTP error throws a ValidationException at once, so a failure on the first scale
        /// also skips the second scale and the run-log step.
        /// </summary>
        public virtual void SaveSeMuMaterialData()
        {
            // 获取SMDC的API Prefix
            var smdcApiConfig = ConfigService.GetConfig(new SmdcApiConfig());
            // A missing config or a blank SCADA prefix throws before any request is sent.
            if (smdcApiConfig == null || smdcApiConfig.ScadaApiPrefix.IsNullOrEmpty())
                throw new ValidationException("未配置SCADA地址!".L10N());
            var url_remote = smdcApiConfig.ScadaApiPrefix + "SCADAService/GetSeMuMaterial";

            var device_id = 1;
            // device_id takes the values 1 and 2, so the requested codes are SMZL01 and SMZL02.
            while (device_id < 3)
            {
                JObject parameters = new JObject();
                parameters["AssectCode"] = "SMZL0" + device_id;
                var response = HttpHelper.Post<string>(url_remote, parameters.ToString());
                if (response.HasError)
                {
                    throw new ValidationException("请求出错：{0}".L10nFormat(response.ErrorMessage));
                }
                var res = JsonConvert.DeserializeObject<SeMuMaterialResponse>(response.Response);
                // The stored record and the latest-record lookup both use each item's own
                // AssectCode, not the code that was requested.
                List<SeMuMaterialItem> userlist = res.Result;
                foreach (var item in userlist)
                {
                    // Auto readings are always saved. A manual reading is saved only when no
                    // record exists for that code or when the newest stored record is auto. For
                    // example, if the newest record is auto, a manual reading is saved; on the
                    // next poll the newest record is that manual one, so later manual readings are
                    // skipped until an auto reading is stored again.
                    var checkifexist = false;
                    // 判断是否自动配料，  如果是自动就记录  如果配料信息未发生变化 也不记录
                    if (item.Auto_JL_Status == true)
                    {
                        checkifexist = true;
                    }
                    else
                    {
                        // 取出数据库中 最新的数据 进行判断是否需要保存
                        var user = this.Query<SeMuMaterialData>().Where(p => p.AssectCode == item.AssectCode).OrderByDescending(p => p.CreateDate).FirstOrDefault();
                        if (user == null)
                        {
                            checkifexist = true;
                        }
                        else
                        {
                            if (user.AutoStatus == true)
                            {
                                checkifexist = true;
                            }
                        }
                    }
                    if (checkifexist)
                    {
                        SeMuMaterialData record = new SeMuMaterialData();
                        record.AssectCode = item.AssectCode; // 配料设备
                        // 配料值
                        record.Com1Setting = item.Com1_Setting;
                        record.Com1Actual = item.Com1_Actual;
                        // 配料值
                        record.Com2Setting = item.Com2_Setting;
                        record.Com2Actual = item.Com2_Actual;
                        // 配料值
                        record.Com3Setting = item.Com3_Setting;
                        record.Com3Actual = item.Com3_Actual;
                        // 配料值
                        record.Com4Setting = item.Com4_Setting;
                        record.Com4Actual = item.Com4_Actual;
                        // 配料值
                        record.Com5Setting = item.Com5_Setting;
                        record.Com5Actual = item.Com5_Actual;
                        // 配料值
                        record.Com6Setting = item.Com6_Setting;
                        record.Com6Actual = item.Com6_Actual;
                        // 配料值
                        record.Com7Setting = item.Com7_Setting;
                        record.Com7Actual = item.Com7_Actual;
                        // 配料值
                        record.Com8Setting = item.Com8_Setting;
                        record.Com8Actual = item.Com8_Actual;
                        // 配料值
                        record.Com9Setting = item.Com9_Setting;
                        record.Com9Actual = item.Com9_Actual;
                        // 配料值
                        record.Com101Setting = item.Com10_JL1_Setting;
                        record.Com101Actual = item.Com10_JL1_Actual;
                        // 配料值
                        record.Com102Setting = item.Com10_JL2_Setting;
                        record.Com102Actual = item.Com10_JL2_Actual;
                        // 配料值
                        record.Com103Setting = item.Com10_JL3_Setting;
                        record.Com103Actual = item.Com10_JL3_Actual;
                        record.AutoStatus = item.Auto_JL_Status; // 是否自动配料
                        record.HotMixedStatus = item.HotMixed_Status; // 是热拌标志
                        // One record is saved per qualifying item, so one poll can add up to one
                        // row per returned item.
                        RepositoryFactory.Save(record);

                    }
                }
                device_id = device_id + 1;
            }
            // 运行一次即可
            // 机台实时数据
            var url_remote1 = smdcApiConfig.ScadaApiPrefix + "SCADAService/GetDeviceRealTimeDatas_ByTagName";
            // The polled asset is SZL008-1, but the rows written below are stored under SMZL01;
            // GetSemuMaterialData counts run-log rows by that stored code.
            string parameters1 = "{\"AssetCode\": \"SZL008-1\",\"TagIDList\": [\"启停\"]}"; // TagIDList启停
            var response1 = HttpHelper.Post<string>(url_remote1, parameters1);
            if (response1.HasError)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(response1.ErrorMessage));
            }
            var res1 = JsonConvert.DeserializeObject<MachineRealTimeResponse>(response1.Response);
            List<TagListItem> userlist1 = res1.TagList;
            foreach (var item1 in userlist1)
            {
                // The comparison is exact and case-sensitive, so only the string "True" writes a
                // row; "true", "False" or null write nothing.
                if (item1.Value == "True")
                {

                    // Each poll that reads True adds one row. GetSemuMaterialData turns the number
                    // of these rows in a window into its operation rate.
                    MachineRealTimelData record = new MachineRealTimelData();
                    record.AssectCode = "SMZL01";  // 机械设备 SMZL01
                    record.LogType = "运行";  // 状态
                    RepositoryFactory.Save(record);
                }
            }
        }
        #endregion

        /// <summary>
        /// Restricts the result to resources Z08 and Z10, the same machine codes the
        /// production-note lookup in GetSemuMaterialData accepts; with a blank keyword both are
        /// returned.
        /// </summary>
        public virtual EntityList<WipResource> GetWipResourcesByCode(string keyword)
        {
            IEntityQueryer<WipResource> query = this.Query<WipResource>().Where(p => p.Code == "Z08" || p.Code == "Z10");
            if (keyword.IsNotEmpty())
                query.Where(p => p.Code.Contains(keyword.ToFuzzyQuery()) || p.Name.Contains(keyword.ToFuzzyQuery()));
            return query.ToList(options: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据查询条件返回查询结果
        /// </summary>
        public virtual EntityList<SemuMaterialViewModel> GetSemuMaterialData(SemuMaterialViewModelCriteria criteria)
        {
            // This list stays empty when no production note is found, and FilterSemuMaterialList
            // then returns a new empty list.
            EntityList<SemuMaterialViewModel> resEntityList = new EntityList<SemuMaterialViewModel>();
            var checkifexist = true;
            double machineId = 1;
            DateTime beginDate = DateTime.Now, endDate = DateTime.Now;

            // Without a production note number, the machine and both date bounds must come from
            // the criteria, and each missing one throws in that order. With a note number, the
            // criteria dates and machine are ignored.
            if (criteria.ProductNoteNo.IsNullOrEmpty())
            {
                // 检查 机台
                if (!criteria.MachineId.HasValue)
                {
                    throw new ValidationException("请选择机台!".L10N());
                }
                // 检查开始时间
                if (criteria.QueryDate.BeginValue == null)
                {
                    throw new ValidationException("请选择下料开始时间!".L10N());
                }
                // 检查结束时间
                if (criteria.QueryDate.EndValue == null)
                {
                    throw new ValidationException("请选择下料结束时间!".L10N());
                }
                // The machine id is held as a double so it can be compared with 101418 and 101420
                // below.
                machineId = Convert.ToDouble(criteria.MachineId);
                beginDate = Convert.ToDateTime(criteria.QueryDate.BeginValue);
                endDate = Convert.ToDateTime(criteria.QueryDate.EndValue);
            }
            else
            {
                // Takes the first SM-process note with this number on machine Z08 or Z10 that has
                // both actual dates. Its machine and actual start and end then define the window.
                var entity = DB.Query<SilkWOProdNote>(null)
                    .Where(p => p.ProductionNote.Process.Code == "SM")
                    .Where(p => p.ProductionNote.No == criteria.ProductNoteNo)
                    .Where(p => p.ProductionNote.Machine.Code == "Z08" || p.ProductionNote.Machine.Code == "Z10")
                    .Where(p => p.ActualBeginDate != null && p.ActualEndDate != null).FirstOrDefault();
                if (entity != null)
                {
                    machineId = Convert.ToDouble(entity.ProductionNote.MachineId);
                    beginDate = Convert.ToDateTime(entity.ActualBeginDate);
                    endDate = Convert.ToDateTime(entity.ActualEndDate);
                }
                else
                {
                    checkifexist = false;
                }
            }
            if (checkifexist)
            {
                // 加入条件 
                var assectCode = "";
                // Only machine ids 101418 and 101420 are given a scale code (SMZL01 and SMZL02);
                // both SQL queries filter on that code.
                if (machineId == 101418)
                {
                    assectCode = "SMZL01";
                }
                if (machineId == 101420)
                {
                    assectCode = "SMZL02";
                }

                using (var accesser = DbAccesserFactory.Create("MES"))
                {
                    // Selects every stored reading in the window for the scale, newest first. NOS
                    // joins with ", " the numbers of the production notes on this machine whose
                    // actual start-to-end span contains the reading's CREATE_DATE. COALESCE turns
                    // the case with no note into an empty string.
                    var cmdText = "SELECT  SMD.*, COALESCE((SELECT STRING_AGG(PNO.NO, ', ') FROM SILK_PROD_NOTE SPN  LEFT JOIN PROD_NOTE_ORDER PNO ON PNO.ID = SPN.Production_Note_Id WHERE SMD.CREATE_DATE BETWEEN SPN.Actual_Begin_Date AND SPN.Actual_End_Date AND SPN.Actual_Begin_Date IS NOT NULL AND SPN.Actual_End_Date IS NOT NULL  AND SPN.IS_PHANTOM=0  AND SPN.INV_ORG_ID=1010  AND PNO.PROCESS_ID=100006  AND PNO.MACHINE_ID=" + machineId + " ), '') AS NOS FROM SEMU_MATERIAL_DATA SMD" +
                        " WHERE SMD.CREATE_DATE>='" + beginDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and SMD.CREATE_DATE<='" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and SMD.ASSECT_CODE='" + assectCode + "'" +
                        " ORDER BY SMD.CREATE_DATE DESC;";
                    var dt = accesser.ExecuteDataTable(cmdText);

                    var totalCount = 0;
                    // Counts run-log rows for the same scale and window in the current inventory
                    // organization; ISNULL and the row check keep totalCount at 0 when nothing
                    // matches.
                    cmdText = "select ISNULL(count(id),0) from MACHINE_REAL_TIME_DATA where ASSECT_CODE='" + assectCode + "' and CREATE_DATE>='" + beginDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and CREATE_DATE<='" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and IS_PHANTOM=0 and INV_ORG_ID=" + AppRuntime.InvOrg;
                    var dt1 = accesser.ExecuteDataTable(cmdText);
                    if (dt1.Rows.Count > 0)
                    {
                        totalCount = Convert.ToInt32(dt1.Rows[0][0]);
                    }
                    var currentDate = DateTime.Now;
                    // The window end is capped at the current time, so a window that is still open
                    // is measured only up to now.
                    var DiffMinute = ((endDate > currentDate ? currentDate : endDate) - beginDate).TotalMinutes;
                    // Each run-log row counts as two running minutes. Example: 30 rows in a
                    // 120-minute window give 30*2*100/120 = 50, shown as "50%". The division is
                    // done in double, so a zero-length window gives infinity or NaN instead of an
                    // exception.
                    var opRate = Math.Round((totalCount * 2 * 100) / DiffMinute, 2, MidpointRounding.AwayFromZero) + "%";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        decimal settingAll = 0;
                        decimal actualAll = 0;
                        SemuMaterialViewModel model = new SemuMaterialViewModel();
                        model.ProductNoteNo = Convert.ToString(dt.Rows[i]["NOS"]);
                        // All rows share the same rate string, because it is computed once for the
                        // whole window.
                        model.OpRate = opRate;
                        model.AutoStatus = Convert.ToBoolean(dt.Rows[i]["Auto_Status"]);
                        model.HotMixedStatus = Convert.ToBoolean(dt.Rows[i]["Hot_Mixed_Status"]);
                        model.RecordTime = Convert.ToDateTime(dt.Rows[i]["Create_Date"]);
                        model.Com1Setting = Convert.ToString(dt.Rows[i]["Com1_Setting"]);
                        model.Com1Actual = Convert.ToString(dt.Rows[i]["Com1_Actual"]);
                        model.Com2Setting = Convert.ToString(dt.Rows[i]["Com2_Setting"]);
                        model.Com2Actual = Convert.ToString(dt.Rows[i]["Com2_Actual"]);
                        model.Com3Setting = Convert.ToString(dt.Rows[i]["Com3_Setting"]);
                        model.Com3Actual = Convert.ToString(dt.Rows[i]["Com3_Actual"]);
                        model.Com4Setting = Convert.ToString(dt.Rows[i]["Com4_Setting"]);
                        model.Com4Actual = Convert.ToString(dt.Rows[i]["Com4_Actual"]);
                        model.Com5Setting = Convert.ToString(dt.Rows[i]["Com5_Setting"]);
                        model.Com5Actual = Convert.ToString(dt.Rows[i]["Com5_Actual"]);
                        model.Com6Setting = Convert.ToString(dt.Rows[i]["Com6_Setting"]);
                        model.Com6Actual = Convert.ToString(dt.Rows[i]["Com6_Actual"]);
                        model.Com7Setting = Convert.ToString(dt.Rows[i]["Com7_Setting"]);
                        model.Com7Actual = Convert.ToString(dt.Rows[i]["Com7_Actual"]);
                        model.Com8Setting = Convert.ToString(dt.Rows[i]["Com8_Setting"]);
                        model.Com8Actual = Convert.ToString(dt.Rows[i]["Com8_Actual"]);
                        model.Com9Setting = Convert.ToString(dt.Rows[i]["Com9_Setting"]);
                        model.Com9Actual = Convert.ToString(dt.Rows[i]["Com9_Actual"]);
                        model.Com101Setting = Convert.ToString(dt.Rows[i]["Com101_Setting"]);
                        model.Com101Actual = Convert.ToString(dt.Rows[i]["Com101_Actual"]);
                        model.Com102Setting = Convert.ToString(dt.Rows[i]["Com102_Setting"]);
                        model.Com102Actual = Convert.ToString(dt.Rows[i]["Com102_Actual"]);
                        model.Com103Setting = Convert.ToString(dt.Rows[i]["Com103_Setting"]);
                        model.Com103Actual = Convert.ToString(dt.Rows[i]["Com103_Actual"]);

                        // getdecimal turns each NULL or unparsable column into zero, so one bad
                        // value lowers the total instead of failing the row.
                        settingAll = getdecimal(dt.Rows[i]["Com1_Setting"]) + getdecimal(dt.Rows[i]["Com2_Setting"]) + getdecimal(dt.Rows[i]["Com3_Setting"]) +
                            getdecimal(dt.Rows[i]["Com4_Setting"]) + getdecimal(dt.Rows[i]["Com5_Setting"]) + getdecimal(dt.Rows[i]["Com6_Setting"]) +
                            getdecimal(dt.Rows[i]["Com7_Setting"]) + getdecimal(dt.Rows[i]["Com8_Setting"]) + getdecimal(dt.Rows[i]["Com9_Setting"]) +
                            getdecimal(dt.Rows[i]["Com101_Setting"]) + getdecimal(dt.Rows[i]["Com102_Setting"]) + getdecimal(dt.Rows[i]["Com103_Setting"]);
                        actualAll = getdecimal(dt.Rows[i]["Com1_Actual"]) + getdecimal(dt.Rows[i]["Com2_Actual"]) + getdecimal(dt.Rows[i]["Com3_Actual"]) +
                        getdecimal(dt.Rows[i]["Com4_Actual"]) + getdecimal(dt.Rows[i]["Com5_Actual"]) + getdecimal(dt.Rows[i]["Com6_Actual"]) +
                        getdecimal(dt.Rows[i]["Com7_Actual"]) + getdecimal(dt.Rows[i]["Com8_Actual"]) + getdecimal(dt.Rows[i]["Com9_Actual"]) +
                        getdecimal(dt.Rows[i]["Com101_Actual"]) + getdecimal(dt.Rows[i]["Com102_Actual"]) + getdecimal(dt.Rows[i]["Com103_Actual"]);

                        // The totals are stored as strings; FilterSemuMaterialList converts
                        // ActualAll back to decimal for its zero test.
                        model.SettingAll = Convert.ToString(settingAll);
                        model.ActualAll = Convert.ToString(actualAll);

                        resEntityList.Add(model);
                    }
                }
            }
            


            // Filtering runs on the newest-first list, so an "i + 1" index in the filter means the
            // next older reading.
            var resList = FilterSemuMaterialList(resEntityList);
            return resList;
        }

        /// <summary>
        /// Keeps index 0, the newest reading in GetSemuMaterialData's order. A manual reading is
        /// kept when its actual total is non-zero. When a manual reading's actual total is zero,
        /// the reading itself is dropped and the next entry is kept if it is auto. An auto reading
        /// appears only through these two rules. Null or empty input gives a new empty list.
        /// </summary>
        public static EntityList<SemuMaterialViewModel> FilterSemuMaterialList(EntityList<SemuMaterialViewModel> source)
        {
            if (source == null || source.Count == 0)
                return new EntityList<SemuMaterialViewModel>();

            // Index 0 is added before the scan, so the first entry is kept whatever its status or
            // totals.
            var indices = new HashSet<int> { 0 };

            // 扫描所有记录，标记保留区间
            for (int i = 0; i < source.Count; i++)
            {
                var current = source[i];

                // Auto entries add nothing themselves; they are kept only as index 0 or as the
                // successor of a zero-total manual entry.
                if (!current.AutoStatus)
                {
                    if (Convert.ToDecimal(current.ActualAll) != 0m)
                    {
                        indices.Add(i);
                    }
                    else
                    {
                        // Example: for [A0 auto, M1 manual 0, A2 auto, M3 manual 5, A4 auto] the
                        // set becomes {0, 2, 3}, so A0, A2 and M3 are kept and M1 and A4 are
                        // dropped.
                        if (i + 1 < source.Count && source[i + 1].AutoStatus)
                        {
                            indices.Add(i + 1);
                        }
                    }
                }
            }

            // 构造结果列表
            var result = new EntityList<SemuMaterialViewModel>();
            // The result is built by walking the source in order, so kept entries keep their
            // original order, and an index added twice appears only once because indices is a set.
            for (int i = 0; i < source.Count; i++)
            {
                if (indices.Contains(i))
                {
                    result.Add(source[i]);
                }
            }

            return result;
        }

        //string类型转decimal
        public virtual decimal getdecimal(object str)
        {
            decimal resValue;
            if (decimal.TryParse(Convert.ToString(str), out resValue))
            {
                return resValue;
            }
            // 字符串无法解析为数字
            return decimal.Zero;

        }
    }

    /// <summary>
    /// The shape of the GetSeMuMaterial response; only Result is read, and Status and Message are
    /// deserialized but not checked.
    /// </summary>
    public class SeMuMaterialResponse
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<SeMuMaterialItem> Result { get; set; }
    }
    /// <summary>
    /// One scale reading as sent by SCADA. All the Com values arrive as strings and are copied into
    /// the record unparsed; Auto_JL_Status controls the save rule in SaveSeMuMaterialData.
    /// </summary>
    public class SeMuMaterialItem
    {
        public string AssectCode { get; set; }
        public string Com1_Setting { get; set; }
        public string Com1_Actual { get; set; }
        public string Com2_Setting { get; set; }
        public string Com2_Actual { get; set; }
        public string Com3_Setting { get; set; }
        public string Com3_Actual { get; set; }
        public string Com4_Setting { get; set; }
        public string Com4_Actual { get; set; }
        public string Com5_Setting { get; set; }
        public string Com5_Actual { get; set; }
        public string Com6_Setting { get; set; }
        public string Com6_Actual { get; set; }
        public string Com7_Setting { get; set; }
        public string Com7_Actual { get; set; }
        public string Com8_Setting { get; set; }
        public string Com8_Actual { get; set; }
        public string Com9_Setting { get; set; }
        public string Com9_Actual { get; set; }
        public string Com10_JL1_Setting { get; set; }
        public string Com10_JL1_Actual { get; set; }
        public string Com10_JL2_Setting { get; set; }
        public string Com10_JL2_Actual { get; set; }
        public string Com10_JL3_Setting { get; set; }
        public string Com10_JL3_Actual { get; set; }
        public bool Auto_JL_Status { get; set; }
        public bool HotMixed_Status { get; set; }
    }
}
