/*
 * Sends documents and queries to the K3 ERP through InvokeHelper, and packs the request text,
 * timestamps, outcome and parsed data into a SapResult. Erp runs a bill query and maps the
 * returned rows onto new objects through SetFieldValue. ErpQueryGroupInfo deserializes a whole
 * reply into one object. The two UpLoadToErp overloads pick an InvokeHelper call from a CloudType,
 * sending the close and suspend kinds through ExcuteOperation, then read either the report-order
 * reply shape or the ErpResult shape. The generic overload first serializes through
 * JsonConverOptions, which drops nulls and may move Model.FDate to the next month once the
 * configured close day is reached.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Core.Erp;
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.K3.Enums;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYVIVO.ERPInterface.K3.Connection
{
    public class K3Helper
    {
        /// <summary>
        /// Serializes the query parameters, runs them as a bill query and expects back a JSON array
        /// of rows, each row an array of cells. Any exception ends in the catch with IsSuccess
        /// false and the exception message in both Message and Result. That includes a reply that
        /// is not shaped as such an array.
        /// </summary>
        public SapResult Erp<E, T>(E sapParameters, T t)
        {
            SapResult result = new SapResult();

            try
            {

                List<T> results = new List<T>(); ;

                var data = Newtonsoft.Json.JsonConvert.SerializeObject(sapParameters);
                result.RequestStr = data;
                result.RequestDate = DateTime.Now;
                string strResult = InvokeHelper.ExecuteBillQuery(data);

                var lstResult = Newtonsoft.Json.JsonConvert.DeserializeObject<List<List<dynamic>>>(strResult);

                // An error reply comes back in the same row shape. If the very first cell is
                // itself a JSON object, that cell is returned as the failure message. For example
                // [["1001","A"]] goes on to mapping, while [[{"Result":...}]] stops here. An empty
                // first row makes the index throw, and the catch turns that into a failure.
                if (lstResult.Count > 0)
                {
                    var val = lstResult[0][0].ToString();
                    if (IsValidJson(val))
                    {
                        result.ResponseStr = val;
                        result.ResponseDate = DateTime.Now;
                        result.IsSuccess = false;
                        result.Message = val.ToString();
                        return result;
                    }
                }

                if (strResult != null)
                {
                    if (lstResult.Count > 0)
                    {
                        // Rows become new instances of t's runtime type. Rows whose cell count
                        // differs from the property count are dropped.
                        results = SetFieldValue(t, lstResult.ToList<List<dynamic>>());
                    }
                }

                // The raw reply is serialized again, so ResponseStr holds it as a quoted JSON
                // string literal rather than as the array itself.
                result.ResponseStr = Newtonsoft.Json.JsonConvert.SerializeObject(strResult);
                result.ResponseDate = DateTime.Now;
                result.IsSuccess = true;
                result.Result = results;
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                result.Result = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Unlike Erp, there is no row mapping or error-cell check here. The whole reply of the
        /// group-info call is deserialized straight into T, and a reply that does not fit T fails
        /// through the catch.
        /// </summary>
        public SapResult ErpQueryGroupInfo<E, T>(string formid, E sapParameters, T t)
        {
            SapResult result = new SapResult();

            try
            {
                var data = Newtonsoft.Json.JsonConvert.SerializeObject(sapParameters);
                result.RequestStr = data;
                result.RequestDate = DateTime.Now;
                string strResult = InvokeHelper.ExecuteQueryGroupInfo(formid, data);

                T c = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(strResult);

                result.ResponseStr = Newtonsoft.Json.JsonConvert.SerializeObject(strResult);
                result.ResponseDate = DateTime.Now;
                result.IsSuccess = true;
                result.Result = c;
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                result.Result = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Serializes through JsonConverOptions, so null members are left out and Model.FDate may
        /// be rewritten before sending. RequestStr stores that final form. The switch maps each of
        /// the thirteen CloudType values to one InvokeHelper call or to ExcuteOperation.
        /// </summary>
        public SapResult UpLoadToErp<E>(string formid, CloudType cloudType, E sapParameters)
        {
            SapResult result = new SapResult();

            try
            {
                string data = this.JsonConverOptions<E>(sapParameters);
                result.RequestStr = data;
                result.RequestDate = DateTime.Now;
                string strResult = "";

                switch (cloudType)
                {
                    case CloudType.Save:
                        strResult = InvokeHelper.ExecuteSave(formid, data);
                        break;
                    case CloudType.Push:
                        strResult = InvokeHelper.ExecutePush(formid, data);
                        break;
                    case CloudType.Audit:
                        strResult = InvokeHelper.ExecuteAudit(formid, data);
                        break;
                    case CloudType.Submit:
                        strResult = InvokeHelper.ExecuteSubmit(formid, data);
                        break;
                    case CloudType.ReportOrder:
                        strResult= InvokeHelper.UploadReportOrder(data);
                        break;
                    case CloudType.Suspend:
                    case CloudType.UnSuspend:
                    case CloudType.ForceClose:
                    case CloudType.Terminate:
                    case CloudType.BillClose:
                    case CloudType.BusinessEnd:
                        strResult = ExcuteOperation(formid, cloudType, data);
                        break;
                    case CloudType.Deleted:
                        strResult = InvokeHelper.ExecuteDelete(formid, data);
                        break;
                    case CloudType.UnAudit:
                        strResult = InvokeHelper.ExecuteUnAudit(formid, data);
                        break;
                }

                result.ResponseStr = strResult;
                result.ResponseDate = DateTime.Now;



                // Report-order replies use their own shape: a root object whose IsSuccess must be
                // the JSON string "true" and whose Message is itself JSON array text. Any other
                // string counts as failure, and a non-string IsSuccess makes GetString throw into
                // the catch. A reply without IsSuccess leaves IsSuccess and RequestState
                // untouched.
                if (cloudType == CloudType.ReportOrder)
                {
                    var rootElement = System.Text.Json.JsonDocument.Parse(result.ResponseStr).RootElement;
                    if (rootElement.TryGetProperty("IsSuccess", out var jsonElement))
                    {
                        if (jsonElement.GetString() == "true")
                        {
                            if (rootElement.TryGetProperty("Message", out var ch))
                            {
                                // Only the first result is used: its FID becomes ResponseCode and
                                // its FBillNo becomes ResponseNo. An empty array yields null here,
                                // and the member access then throws into the catch.
                                OptPlanOptResult obj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<OptPlanOptResult>>(ch.ToString()).FirstOrDefault();
                                result.ResponseCode = obj.FID;
                                result.ResponseNo = obj.FBillNo;
                            }
                            
                            result.IsSuccess = true;
                            result.RequestState = true;
                        }
                        else 
                        {
                            if (rootElement.TryGetProperty("Message", out var ch))
                            {
                                result.Message = ch.ToString();
                            }
                            result.IsSuccess = false;
                            result.RequestState = false;
                        }
                    }
                }
                else 
                {
                    // Every other operation replies in the ErpResult shape. This branch sets
                    // RequestState and, on success, the Id and Number of the first success entity,
                    // but it leaves IsSuccess as constructed.
                    var erpResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                    if (erpResult.Result.ResponseStatus.IsSuccess)
                    {
                        result.ResponseCode = erpResult.Result.ResponseStatus.SuccessEntitys.FirstOrDefault().Id;
                        result.ResponseNo = erpResult.Result.ResponseStatus.SuccessEntitys.FirstOrDefault()?.Number;
                        result.RequestState = true;
                    }
                    else
                    {
                        // On failure the message joins every error text after the error code. For
                        // example, code 500 with errors "A" and "B" gives "错误码：500 A,B".
                        IEnumerable<string> Zt = from Temp in erpResult.Result.ResponseStatus.Errors select Temp.Message;
                        result.Message = "错误码：" + erpResult.Result.ResponseStatus.ErrorCode + " " + string.Join(",", Zt);
                        result.ResponseCode = "";
                        result.RequestState = false;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                result.Result = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Produces indented JSON with null members omitted, then passes it through IfToNextMonth
        /// before returning it.
        /// </summary>
        public string JsonConverOptions<T>(T data)
        {
            // 配置序列化选项
            var serializerSettings = new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
            };
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(data, Newtonsoft.Json.Formatting.Indented, serializerSettings);
            return IfToNextMonth(json);

        }

        /// <summary>
        /// The rewrite happens only for a close date in the current year and month whose day is on
        /// or before today. A close date in another month, or no configured date, returns the JSON
        /// unchanged. For example, with the close day on the 25th, a call on the 27th of that month
        /// sets Model.FDate to the 1st of the next month, while a call on the 24th leaves it alone.
        /// </summary>
        public static string IfToNextMonth(string json)
        {
            //判断是否跨月
            DateTime dt = DateTime.Now;
            DateTime? closeDate = ConfigService.GetConfig<AccountCloseConfigValue>(new AccountCloseConfig()).CloseDate;
            if (!closeDate.HasValue)
            {
                return json;
            }
            // The stored value is relabelled Unspecified, and ToLocalTime treats an Unspecified
            // value as UTC. The comparison therefore uses the close date shifted to local time.
            closeDate = DateTime.SpecifyKind((DateTime)closeDate, DateTimeKind.Unspecified).ToLocalTime();
            Console.WriteLine(closeDate.Value.ToString());
            if (closeDate.Value.Year == dt.Year)
            {
                //先对比月份
                if (closeDate.Value.Month == dt.Month)
                {
                    //在进行月中的日期对比
                    if (closeDate.Value.Day<=dt.Day)
                    {
                        //将json字符串转换为json对象
                        JObject jo = JObject.Parse(json);
                        //json对象对比
                        if (jo["Model"] != null && jo["Model"].Type == Newtonsoft.Json.Linq.JTokenType.Object)
                        {
                            // JObject.Parse needs a JSON object at the root and otherwise throws
                            // to the caller. FDate is written only when Model exists as an object,
                            // and the property is added if Model lacked it.
                            jo["Model"]["FDate"] = NextMonthDate();
                            //覆盖原有的json
                            json = jo.ToString();
                        }
                    }
                }
            }
            return json;
        }

        /// <summary>
        /// Returns the first day of the month after today as yyyy-MM-dd. In December, AddMonths
        /// rolls the year over, so the result is January 1st of the next year.
        /// </summary>
        private static string NextMonthDate()
        {
           var now = DateTime.Now;
            var lastDayOfMonth = new DateTime(now.AddMonths(1).Year, now.AddMonths(1).Month, 01, 00, 00, 00).Date;
            return lastDayOfMonth.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Turns every double underscore into a dot, so "FMaterial__FNumber" becomes
        /// "FMaterial.FNumber". Text without "__" is returned as is, and a null argument throws.
        /// </summary>
        public string JsonConverData(string Json)
        {
            if (Json.Contains("__"))
            {
                Json = Json.Replace("__", ".");
            }
            return Json;
        }

        /// <summary>
        /// Uses the same dispatch as the generic overload, but sends the caller's JSON unchanged,
        /// with no null stripping or FDate rewrite. Result carries the raw reply text unless an
        /// exception occurs.
        /// </summary>
        public SapResult UpLoadToErp(string formid, CloudType cloudType, string jsonData)
        {
            SapResult result = new SapResult();

            try
            {
                result.RequestStr = jsonData;
                result.RequestDate = DateTime.Now;
                string strResult = "";

                switch (cloudType)
                {
                    case CloudType.Save:
                        strResult = InvokeHelper.ExecuteSave(formid, jsonData);
                        break;
                    case CloudType.Push:
                        strResult = InvokeHelper.ExecutePush(formid, jsonData);
                        break;
                    case CloudType.Audit:
                        strResult = InvokeHelper.ExecuteAudit(formid, jsonData);
                        break;
                    case CloudType.Submit:
                        strResult = InvokeHelper.ExecuteSubmit(formid, jsonData);
                        break;
                    case CloudType.ReportOrder:
                        strResult= InvokeHelper.UploadReportOrder(jsonData);
                        break;
                    case CloudType.Suspend:
                    case CloudType.UnSuspend:
                    case CloudType.ForceClose:
                    case CloudType.Terminate:
                    case CloudType.BillClose:
                    case CloudType.BusinessEnd:
                        strResult = ExcuteOperation(formid, cloudType, jsonData);
                        break;
                    case CloudType.Deleted:
                        strResult = InvokeHelper.ExecuteDelete(formid, jsonData);
                        break;
                    case CloudType.UnAudit:
                        strResult = InvokeHelper.ExecuteUnAudit(formid, jsonData);
                        break;
                }

                result.ResponseStr = strResult;
                result.ResponseDate = DateTime.Now;
                result.Result = strResult;

                if (cloudType == CloudType.ReportOrder)
                {
                    var rootElement = System.Text.Json.JsonDocument.Parse(result.ResponseStr).RootElement;
                    if (rootElement.TryGetProperty("IsSuccess", out var jsonElement))
                    {
                        if (jsonElement.GetString() == "true")
                        {
                            if (rootElement.TryGetProperty("Message", out var ch))
                            {
                                OptPlanOptResult obj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<OptPlanOptResult>>(ch.ToString()).FirstOrDefault();
                                result.ResponseCode = obj.FID;
                                result.ResponseNo = obj.FBillNo;
                            }
                            result.IsSuccess = true;
                            result.RequestState = true;
                        }
                        else
                        {
                            if (rootElement.TryGetProperty("Message", out var ch))
                            {
                                result.Message = ch.ToString();
                            }
                            result.IsSuccess = false;
                            result.RequestState = false;
                        }
                    }
                }
                else
                {
                    var erpResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                    if (erpResult.Result.ResponseStatus.IsSuccess)
                    {
                        result.ResponseCode = erpResult.Result.ResponseStatus.SuccessEntitys.FirstOrDefault().Id;
                        result.ResponseNo = erpResult.Result.ResponseStatus.SuccessEntitys.FirstOrDefault()?.Number;
                        result.RequestState = true;
                    }
                    else
                    {
                        // Unlike the generic overload, a failed ErpResult builds no Message here.
                        // The error details remain only in ResponseStr and Result.
                        result.ResponseCode = "";
                        result.RequestState = false;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                result.Result = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Maps the six close and suspend kinds to the operation name passed to
        /// InvokeHelper.ExcuteOperation. Any other CloudType leaves the name empty and still makes
        /// the call.
        /// </summary>
        public string ExcuteOperation(string formid, CloudType cloudType, string JsonParameters)
        {
            string strOperation = "";
            switch (cloudType)
            {
                case CloudType.Suspend:
                    strOperation = "Suspend";
                    break;
                case CloudType.UnSuspend:
                    strOperation = "UnSuspend";
                    break;
                case CloudType.ForceClose:
                    strOperation = "ForceClose";
                    break;
                case CloudType.Terminate:
                    strOperation = "Terminate";
                    break;
                case CloudType.BillClose:
                    strOperation = "BillClose";
                    break;
                case CloudType.BusinessEnd:
                    strOperation = "BusinessEnd";
                    break;
            }
            var result = InvokeHelper.ExcuteOperation(formid, strOperation, JsonParameters);

            return result;
        }

        /// <summary>
        /// Builds one object per row by reflection, using the runtime type of t and the assembly
        /// that defines T. Cells are turned into strings (null stays null) and assigned by
        /// position, in the order GetProperties returns, so every property must accept a string. A
        /// row with 3 cells for a 4-property type is skipped.
        /// </summary>
        private List<T> SetFieldValue<T>(T t, List<System.Collections.Generic.List<dynamic>> strings)
        {
            Type type = t.GetType();

            List<T> list = new List<T>();

            System.Reflection.PropertyInfo[] propertyInfos = type.GetProperties();

            Assembly assembly = Assembly.GetAssembly(typeof(T));

            for (int i = 0; i < strings.Count; i++)
            {
                var value = strings[i].ConvertAll(x => x?.ToString()).ToList();

                if (propertyInfos.Length == value.Count)
                {
                    // CreateInstance needs a public parameterless constructor on that type.
                    object entity = assembly.CreateInstance(type.FullName);

                    for (int j = 0; j < propertyInfos.Length; j++)
                    {
                        propertyInfos[j].SetValue((T)entity, value[j], null);
                    }

                    list.Add((T)entity);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns true only when the text parses as JSON and, once trimmed, starts with { and ends
        /// with }. So "[1]" or "5" give false, and malformed text gives false through the caught
        /// JsonReaderException.
        /// </summary>
        public static bool IsValidJson(string jsonString)
        {
            try
            {
                // 尝试解析 JSON 字符串
                Newtonsoft.Json.Linq.JToken.Parse(jsonString);

                // 进一步验证是否为对象类型
                return jsonString.Trim().StartsWith("{") && jsonString.Trim().EndsWith("}");

            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                // 解析失败，不是有效的 JSON
                return false;
            }
        }

        /// <summary>
        /// 用于排除属性值为null的 Json 转换器
        /// </summary>
        public class ExcludeNullConverter : Newtonsoft.Json.JsonConverter
        {
            /// <summary>
            /// Claims every type, so wherever it is registered it sees every value the serializer
            /// writes.
            /// </summary>
            public override bool CanConvert(Type objectType)
            {
                return true;
            }

            /// <summary>
            /// Writes nothing for a null value and passes any other value back to
            /// serializer.Serialize on the same writer.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
            {
                if (value != null)
                {
                    serializer.Serialize(writer, value);
                }
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                return null;
            }

            /// <summary>
            /// With CanRead false, Newtonsoft reads values itself and does not call ReadJson.
            /// </summary>
            public override bool CanRead { get { return false; } }
        }

    }
}
