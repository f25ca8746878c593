/*
 * Resends rows to a Feishu Bitable table based on an earlier sync call's API log. The public
 * ToFeishuFun pulls the row ids out of the logged request body and runs each one through
 * RealViewToFeishu and realTimeFunc. That path loads the sync config and field mappings, queries
 * the view row, converts it to Feishu records and fetches a tenant token. The private ToFeishuFun
 * then splits the records into updates for rows whose stored bind still resolves through batch_get
 * and inserts for the rest, and posts them in chunks of 500. Every request outcome is written onto
 * the same SmomFeishuApiLog instance, and successful responses are passed to the bind controller.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;
using static CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto;
using CYVIVO.FeiShu.Trancefer.Log;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using static CYVIVO.FeiShu.Trancefer.Dto.BatchQueryDto;
using CYVIVO.Services;
using System.Text.Json;
using CYVIVO.FeiShu.Trancefer.Category;
using CYVIVO.Domain;

namespace CYVIVO.FeiShu.Trancefer.FeiShu
{
    /// <summary>
    /// The controller has no fields: each method resolves its collaborators from AppRuntime.Service
    /// on every call, so nothing carries over between calls.
    /// </summary>
    public class ReLoadFeiShuController : DomainController
    {
        /// <summary>
        /// Entry point that replays a logged request. The config is found by the log's
        /// InterfaceType, which the batch methods below set to the config's ConfigName, so a log
        /// they wrote finds its own config again.
        /// </summary>
        [Api.ApiService]
        public virtual void ToFeishuFun(double apiLogId)
        {
            SmomFeishuSyncLogController logController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();
            SmomFeishuApiLog log = logController.GetSmomFeishuApiLog(apiLogId);
            SmomFeishuSyncConfig syncConfig = GetSyncConfig(log.InterfaceType);
            // Newtonsoft falls back to case-insensitive property matching, so a body like
            // {"records":[{"fields":{...}}]}, as serialized by the batch methods, fills FeishuRoot
            // and FeishuRecordWrapper.
            var root = JsonConvert.DeserializeObject<FeishuRoot>(log.RequestBody);
            List<double> realIds = new List<double>();
            foreach (var wrapper in root.Records)
            {
                if (wrapper.Fields == null)
                    continue;
                // The case-insensitive copy lets "id", "Id" or "ID" all match. If the fields hold
                // two keys differing only by case, this constructor throws ArgumentException on
                // the duplicate.
                wrapper.Fields =
                    new Dictionary<string, object>(wrapper.Fields, StringComparer.OrdinalIgnoreCase);
                if (!wrapper.Fields.ContainsKey("id"))
                    continue;
                // Reading "ID" after checking "id" hits the same entry because of the comparer set
                // above.
                var idValue = wrapper.Fields["ID"];
                if (idValue == null || idValue == DBNull.Value)
                    continue;
                // An integer JSON value arrives as a long, so 42 becomes "42" and then 42.0. A
                // non-numeric value makes double.Parse throw FormatException, ending the whole
                // replay.
                realIds.Add(double.Parse(idValue.ToString()));
            }
            // Ids are collected first and then processed one at a time. Each id therefore gets its
            // own view query, token request and batch calls.
            foreach (var realId in realIds)
            {
                RealViewToFeishu((long)syncConfig.Id, realId, log);
            }
        }
        /// <summary>
        /// Minimal shape of the logged request body. Any other JSON properties, such as record_id
        /// in an update body, are ignored during deserialization.
        /// </summary>
        public class FeishuRoot
        {
            public List<FeishuRecordWrapper> Records { get; set; }
        }
        public class FeishuRecordWrapper
        {
            public Dictionary<string, object> Fields { get; set; }
        }

        /// <summary>
        /// Reloads the config by id rather than reusing the caller's object, and throws if the id
        /// is unknown before any work is done.
        /// </summary>
        public virtual void RealViewToFeishu(long configId, double realId, SmomFeishuApiLog apiLog)
        {
            SmomFeishuSyncConfig syncConfig = GetSyncConfig(configId);
            if (syncConfig == null)
                throw new Exception($"未找到配置ID={configId}的飞书同步配置");
            realTimeFunc(syncConfig, configId, realId, apiLog);

        }

        /// <summary>
        /// Prepares one row for sending. Any exception from the mapping lookup, view query,
        /// conversion or token call is rethrown with a prefixed message. Only the message is
        /// carried over; the original exception is not attached as the inner exception.
        /// </summary>
        private void realTimeFunc(SmomFeishuSyncConfig syncConfig, long configId, double realId, SmomFeishuApiLog apiLog)
        {
            try
            {
                List<double> realIds = new List<double>();
                // A non-positive realId leaves the id list empty, so the bind lookup later gets no
                // ids, while the view query below still receives the value.
                if (realId > 0)
                {
                    realIds.Add(realId);
                }
                SmomToFeishuSyncService syncService = AppRuntime.Service.Resolve<SmomToFeishuSyncService>();
                var fieldMappings = syncService.GetFieldMappings(configId);
                // Without mappings no record could be built, so this fails before the database or
                // Feishu is contacted.
                if (fieldMappings.Count == 0)
                    throw new Exception($"配置ID={configId}未配置字段映射关系");

                DataTable smomViewData = syncService.QuerySmomViewDataReal(syncConfig, realId);
                if (smomViewData.Rows.Count == 0)
                {
                    // With no matching view row, nothing is sent and the API log is left
                    // untouched.
                    return;
                }

                var feishuRecords = syncService.TransformToFeishuFormat(smomViewData, fieldMappings);

                // A tenant token is requested for every row processed.
                string feishuToken = syncService.GetFeishuTenantToken(syncConfig.FeishuAppId, syncConfig.FeishuAppSecret);


                ToFeishuFun(syncConfig, realIds, apiLog, fieldMappings, smomViewData, feishuRecords, feishuToken);
            }
            catch (Exception ex)
            {
                throw new Exception("同步失败：" + ex.Message);
            }
        }

        /// <summary>
        /// Splits the records into updates for rows that already have a stored link and inserts for
        /// everything else, then sends both in batches. Returns false if any batch fails.
        /// Exceptions are caught here, and the failure is written to the API log.
        /// </summary>
        private bool ToFeishuFun(SmomFeishuSyncConfig syncConfig, List<double> realIds, SmomFeishuApiLog log, EntityList<SmomFeishuFieldMapping> fieldMappings, DataTable smomViewData, List<SmomToFeishuSyncService.FeishuRecord> feishuRecords, string feishuToken)


        {
            try
            {
                // Builds a map from the bind's PrimaryKey text to the stored Feishu record_id. If
                // two binds share a key, the later one wins.
                SmomFeishuBindController bindController = AppRuntime.Service.Resolve<SmomFeishuBindController>();
                List<SmomFeishuBind> smomFeishuBinds = bindController.GetFeishuData(realIds, syncConfig.ConfigName);
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                if (smomFeishuBinds != null && smomFeishuBinds.Any())
                {
                    foreach (var bind in smomFeishuBinds)
                    {
                        string syncIdStr = bind.PrimaryKey.ToString();
                        if (!string.IsNullOrEmpty(syncIdStr) && !string.IsNullOrEmpty(bind.RecordId))
                        {
                            dictionary[syncIdStr] = bind.RecordId;
                        }
                    }
                }

                List<SmomToFeishuSyncService.FeishuUpdateRecord> recordsToUpdate =
                    new List<SmomToFeishuSyncService.FeishuUpdateRecord>();
                List<SmomToFeishuSyncService.FeishuRecord> recordsToInsert = new List<SmomToFeishuSyncService.FeishuRecord>();
                foreach (var feishuRecord in feishuRecords)
                {
                    // The record's "id" text must equal PrimaryKey.ToString() to match. For
                    // example, a bind with PrimaryKey 12 and RecordId "recA" makes a record whose
                    // id renders as "12" an update of "recA".
                    string syncIdStr = feishuRecord.Fields["id"]?.ToString();
                    if (string.IsNullOrEmpty(syncIdStr))
                        continue;

                    if (dictionary.TryGetValue(syncIdStr, out string feishuRecordId))
                    {
                        recordsToUpdate.Add(new SmomToFeishuSyncService.FeishuUpdateRecord
                        {
                            record_id = feishuRecordId,
                            fields = feishuRecord.Fields
                        });
                    }
                    else
                    {
                        recordsToInsert.Add(feishuRecord);
                    }
                }

                bool totalFunc = true;
                // Example: 1200 records are sent as batches of 500, 500 and 200.
                int maxBatchSize = 500;

                if (recordsToUpdate.Count > 0)
                {
                    List<string> allRecordIds = recordsToUpdate.Select(u => u.record_id).ToList();
                    List<string> validRecordIds = new List<string>();
                    // Existence checks go in groups of 100 to stay inside BatchGetFeishuRecords'
                    // limit. 250 ids become groups at offsets 0, 100 and 200, of sizes 100, 100
                    // and 50.
                    for (int i = 0; i < allRecordIds.Count; i += 100)
                    {
                        var batchIds = allRecordIds.Skip(i).Take(100).ToList();
                        var queryResponse = BatchGetFeishuRecords(
                            accessToken: feishuToken,
                            tableId: syncConfig.FeishuTableId,
                            appToken: syncConfig.FeishuAppToken,
                            recordIds: batchIds,
                            configName: syncConfig.ConfigName
                        );
                        if (queryResponse?.data == null || queryResponse.code != 0)
                        {
                            validRecordIds.AddRange(batchIds);
                        }
                        else if (queryResponse.data.records != null && queryResponse.data.records.Any())
                        {
                            // Only the record_ids the service returns count as still existing for
                            // this group.
                            validRecordIds.AddRange(queryResponse.data.records.Select(x => x.record_id));
                        }
                    }

                    List<SmomToFeishuSyncService.FeishuUpdateRecord> finalRecordsToUpdate =
                        new List<SmomToFeishuSyncService.FeishuUpdateRecord>();
                    foreach (var updateRecord in recordsToUpdate)
                    {
                        // A linked row the service no longer returns is moved to the insert list
                        // with the same fields, so the record is recreated rather than lost. A
                        // failed batch_get keeps that group on the update path; an empty result
                        // makes every id in that group look missing, so those rows are inserted.
                        if (validRecordIds.Contains(updateRecord.record_id))
                        {
                            finalRecordsToUpdate.Add(updateRecord);
                        }
                        else
                        {
                            SmomToFeishuSyncService.FeishuRecord insertRecord =
                                new SmomToFeishuSyncService.FeishuRecord { Fields = updateRecord.fields };
                            recordsToInsert.Add(insertRecord);
                        }
                    }

                    // From here on, recordsToUpdate holds only confirmed rows. The others have
                    // already been appended to recordsToInsert.
                    recordsToUpdate = finalRecordsToUpdate;
                }

                // Updates go out before inserts. BatchUpdateFeishuTable throws on any failure, so
                // a failed update batch jumps to the catch below and skips the remaining update
                // batches and every insert batch. The Code check here only sees a returned
                // response.
                if (recordsToUpdate.Count > 0)
                {
                    for (int i = 0; i < recordsToUpdate.Count; i += maxBatchSize)
                    {
                        var batchUpdate = recordsToUpdate.Skip(i).Take(maxBatchSize).ToList();
                        FeishuBatchCreateResponse updateResponse = BatchUpdateFeishuTable(
                            accessToken: feishuToken,
                            tableId: syncConfig.FeishuTableId,
                            appToken: syncConfig.FeishuAppToken,
                            records: batchUpdate,
                            apiLog: log,
                            syncConfig: syncConfig
                        );

                        if (updateResponse == null || updateResponse.Code != 0)
                        {
                            totalFunc = false;
                        }
                    }
                }

                // BatchInsertToFeishu returns a non-zero Code instead of throwing, so a failed
                // insert batch marks the result false and later batches are still sent.
                if (recordsToInsert.Count > 0)
                {
                    for (int i = 0; i < recordsToInsert.Count; i += maxBatchSize)
                    {
                        var batchInsert = recordsToInsert.Skip(i).Take(maxBatchSize).ToList();
                        FeishuBatchCreateResponse insertResponse = BatchInsertToFeishu(
                            accessToken: feishuToken,
                            tableId: syncConfig.FeishuTableId,
                            appToken: syncConfig.FeishuAppToken,
                            records: batchInsert,
                            apiLog: log,
                            syncConfig: syncConfig
                        );

                        if (insertResponse == null || insertResponse.Code != 0)
                        {
                            totalFunc = false;
                        }
                    }
                }

                return totalFunc;
            }
            catch (Exception ex)
            {
                // Reached mostly through a failed update. BatchUpdateFeishuTable has already
                // logged that failure, and the same log object is passed to AddSmomFeishuApiLog
                // again here with this message.
                log.ErrorMsg = "批量同步飞书异常：" + ex.Message;
                log.RequestStatus = SuccessFaildCategory.Failed;
                log.EndTime = DateTime.Now;
                AppRuntime.Service.Resolve<SmomFeishuSyncLogController>().AddSmomFeishuApiLog(log);

                return false;
            }
        }


        /// <summary>
        /// Posts one batch_update call. It returns null for an empty list, returns the parsed
        /// response on success, and throws in every failure case after logging it. The log instance
        /// is overwritten and passed to AddSmomFeishuApiLog once per call.
        /// </summary>
        public virtual FeishuBatchCreateResponse BatchUpdateFeishuTable(string accessToken, string tableId, string appToken, List<SmomToFeishuSyncService.FeishuUpdateRecord> records, SmomFeishuApiLog apiLog, SmomFeishuSyncConfig syncConfig)
        {
            if (records == null || records.Count == 0)
                return null;

            // The client is created per call, so the Authorization header added to its default
            // headers applies only to this request.
            using (HttpClient httpClient = new HttpClient())
            {
                string std = string.Empty;
                SmomFeishuSyncLogController syncLogController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();
                try
                {
                    var body = new { records = records };
                    // This resolver renames dictionary keys as well as properties, so a field key
                    // like "Name" is written as "name". Names that already start lowercase, such
                    // as record_id and fields, are unchanged.
                    var settings = new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver(),
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                    };
                    std = JsonConvert.SerializeObject(body, settings);
                    var httpContent = new StringContent(std, Encoding.UTF8, "application/json");
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);
                    string url = $"{CYVIVO.Oauth2Request.FeishuOpenApi.BaseUrl}bitable/v1/apps/{appToken}/tables/{tableId}/records/batch_update";
                    // .Result blocks the calling thread until the HTTP response and body are read.
                    var jieguoRes = httpClient.PostAsync(url, httpContent).Result;
                    var responseText = jieguoRes.Content.ReadAsStringAsync().Result;
                    if (!jieguoRes.IsSuccessStatusCode)
                    {
                        throw new Exception($"飞书批量更新接口HTTP请求失败！\n请求URL：{url}" +
                                            $"\nHTTP状态码：{jieguoRes.StatusCode}" +
                                            $"\n响应内容：{responseText}");
                    }
                    var jsonResponse = JsonConvert.DeserializeObject<FeishuBatchCreateResponse>(responseText);
                    // A 200 response can still carry a business error. Only Code 0 counts as
                    // success.
                    if (jsonResponse == null || jsonResponse.Code != 0)
                    {
                        throw new Exception($"飞书批量更新接口返回错误！响应：{responseText}");
                    }
                    var bindController = AppRuntime.Service.Resolve<SmomFeishuBindController>();
                    if (jsonResponse.Data?.Records != null && jsonResponse.Data.Records.Count > 0)
                    {
                        // The returned records are passed to InsertSmomFeishuBind with the config
                        // id and name.
                        bindController.InsertSmomFeishuBind(jsonResponse.Data.Records, syncConfig.Id, syncConfig.ConfigName);
                    }
                    apiLog.ResponseBody = responseText;
                    apiLog.RequestBody = std;
                    apiLog.RequestStatus = SuccessFaildCategory.Success;
                    apiLog.EndTime = DateTime.Now;
                    apiLog.InterfaceType = syncConfig.ConfigName;
                    apiLog.OperaStatus = OperationStatusCategory.Update;
                    syncLogController.AddSmomFeishuApiLog(apiLog);

                    return jsonResponse;
                }
                catch (Exception e)
                {
                    // Both throws above land here. The failure is logged without setting EndTime,
                    // then rethrown with the request JSON and the original exception as inner
                    // exception.
                    apiLog.ResponseBody = e.Message;
                    apiLog.RequestBody = std;
                    apiLog.ErrorMsg = e.Message;
                    apiLog.RequestStatus = SuccessFaildCategory.Failed;
                    apiLog.InterfaceType = syncConfig.ConfigName;
                    apiLog.OperaStatus = OperationStatusCategory.Update;
                    syncLogController.AddSmomFeishuApiLog(apiLog);
                    throw new Exception($"飞书批量更新数据失败！" +
                                        $"\n核心异常：{e.Message}" +
                                        $"\n请求JSON：{std}", e);
                }
            }
        }
        /// <summary>
        /// Posts one batch_create call and never throws. Blank credentials, HTTP errors, unparsable
        /// or failed responses and exceptions all come back through BuildFailResponse with a
        /// non-zero Code.
        /// </summary>
        private FeishuBatchCreateResponse BatchInsertToFeishu(string accessToken, string tableId, string appToken, List<SmomToFeishuSyncService.FeishuRecord> records, SmomFeishuApiLog apiLog, SmomFeishuSyncConfig syncConfig)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                string errorMsg = "飞书访问令牌(accessToken)不能为空";
                return BuildFailResponse(apiLog, syncConfig, errorMsg, null);
            }

            if (string.IsNullOrWhiteSpace(tableId))
            {
                string errorMsg = "飞书表格ID(tableId)不能为空";
                return BuildFailResponse(apiLog, syncConfig, errorMsg, null);
            }

            if (string.IsNullOrWhiteSpace(appToken))
            {
                string errorMsg = "飞书应用Token(appToken)不能为空";
                return BuildFailResponse(apiLog, syncConfig, errorMsg, null);
            }

            // The URL is built outside the try so that the catch can include it in the message.
            using (HttpClient httpClient = new HttpClient())
            {
                string std = string.Empty;
                SmomFeishuSyncLogController syncLogController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();
                string url = $"{CYVIVO.Oauth2Request.FeishuOpenApi.BaseUrl}bitable/v1/apps/{appToken}/tables/{tableId}/records/batch_create";
                try
                {
                    var body = new { records = records };
                    var settings = new JsonSerializerSettings
                    {
                        ContractResolver = new CamelCasePropertyNamesContractResolver(),
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                    };
                    std = JsonConvert.SerializeObject(body, settings);

                    var httpContent = new StringContent(std, Encoding.UTF8, "application/json");
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);
                    var jieguoRes = httpClient.PostAsync(url, httpContent).Result;
                    var responseText = jieguoRes.Content.ReadAsStringAsync().Result;
                    if (!jieguoRes.IsSuccessStatusCode)
                    {
                        string errorMsg = $"飞书接口HTTP请求失败！\n请求URL：{url}" +
                                          $"\nHTTP状态码：{jieguoRes.StatusCode}" +
                                          $"\n响应内容：{responseText}";
                        return BuildFailResponse(apiLog, syncConfig, errorMsg, std);
                    }
                    FeishuBatchCreateResponse jsonResponse =
                        JsonConvert.DeserializeObject<FeishuBatchCreateResponse>(responseText);
                    if (jsonResponse == null)
                    {
                        string errorMsg = $"飞书接口响应解析为空！请求JSON：{std}，响应JSON：{responseText}";
                        return BuildFailResponse(apiLog, syncConfig, errorMsg, std);
                    }
                    // Success needs both Code 0 and Msg equal to "success" ignoring case. A null
                    // Msg counts as failure.
                    if (jsonResponse.Code != 0 || jsonResponse.Msg?.ToLower() != "success")
                    {
                        string errorMsg = $"飞书接口返回业务失败！" +
                                          $"\n错误码：{jsonResponse.Code}" +
                                          $"\n错误信息：{jsonResponse.Msg}" +
                                          $"\n请求URL：{url}" +
                                          $"\n请求JSON：{std}";
                        // The parsed response is passed along so that Feishu's own non-zero error
                        // code is kept for the caller.
                        return BuildFailResponse(apiLog, syncConfig, errorMsg, std, jsonResponse);
                    }
                    SmomFeishuBindController bindController =
                        AppRuntime.Service.Resolve<SmomFeishuBindController>();
                    if (jsonResponse.Data?.Records != null && jsonResponse.Data.Records.Count > 0)
                    {
                        bindController.InsertSmomFeishuBind(jsonResponse.Data.Records, syncConfig.Id, syncConfig.ConfigName);
                    }
                    apiLog.ResponseBody = responseText;
                    apiLog.RequestBody = std;
                    apiLog.RequestStatus = SuccessFaildCategory.Success;
                    apiLog.EndTime = DateTime.Now;
                    apiLog.InterfaceType = syncConfig.ConfigName;
                    apiLog.OperaStatus = OperationStatusCategory.Add;
                    syncLogController.AddSmomFeishuApiLog(apiLog);

                    return jsonResponse;
                }
                catch (Exception ex)
                {
                    string errorMsg = $"飞书批量插入数据失败！" +
                                      $"\n核心异常：{ex.Message}" +
                                      $"\n请求JSON：{std}" +
                                      $"\n请求URL：{url}";
                    return BuildFailResponse(apiLog, syncConfig, errorMsg, std);
                }
            }
        }


        /// <summary>
        /// Fetches up to 100 records by id. Fewer than one or more than 100 ids throws
        /// ArgumentException before any request is made.
        /// </summary>
        public virtual BatchQueryGetResponse BatchGetFeishuRecords(string accessToken, string tableId, string appToken, List<string> recordIds, string configName)
        {
            if (recordIds == null || recordIds.Count == 0 || recordIds.Count > 100)
                throw new ArgumentException("record_ids不能为空且最多支持100条记录");

            using (var httpClient = new HttpClient())
            {
                string std = string.Empty;
                SmomFeishuSyncLogController syncLogController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();

                // These names already start lowercase, so the camel-case resolver sends them as
                // written.
                var requestBody = new
                {
                    record_ids = recordIds,
                    user_id_type = "open_id",
                    with_shared_url = true,
                    automatic_fields = true
                };
                var settings = new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                };
                std = JsonConvert.SerializeObject(requestBody, settings);
                var httpContent = new StringContent(std, Encoding.UTF8, "application/json");
                httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);
                string url =
                    $"{CYVIVO.Oauth2Request.FeishuOpenApi.BaseUrl}bitable/v1/apps/{appToken}/tables/{tableId}/records/batch_get";
                // The HTTP status is not checked. Whatever body comes back is deserialized, and
                // the caller treats a null result or a non-zero code as the lookup failing.
                var jieguoRes = httpClient.PostAsync(url, httpContent).Result;
                var responseText = jieguoRes.Content.ReadAsStringAsync().Result;
                var response = JsonConvert.DeserializeObject<BatchQueryGetResponse>(responseText);
                return response;
            }
        }

        /// <summary>
        /// Writes a failure entry, always tagged as an Add, and returns a response the caller can
        /// test by Code.
        /// </summary>
        private FeishuBatchCreateResponse BuildFailResponse(
    SmomFeishuApiLog log,
    SmomFeishuSyncConfig syncConfig,
    string failMsg,
    string requestJson,
    FeishuBatchCreateResponse feishuResponse = null)
        {
            SmomFeishuSyncLogController syncLogController =
    AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();
            log.ResponseBody = failMsg;
            // A null request JSON, as in the credential checks, is stored as an empty string.
            log.RequestBody = requestJson ?? string.Empty;
            log.ErrorMsg = failMsg;
            log.RequestStatus = SuccessFaildCategory.Failed;
            log.EndTime = DateTime.Now;
            log.InterfaceType = syncConfig.ConfigName;
            log.OperaStatus = OperationStatusCategory.Add;
            syncLogController.AddSmomFeishuApiLog(log);
            FeishuBatchCreateResponse response = feishuResponse ?? new FeishuBatchCreateResponse();
            // A Feishu code such as 1254045 is kept. A fresh response, or one with Code 0 but a
            // non-success Msg, gets -1, so every result from here has a non-zero Code.
            response.Code = response.Code == 0 ? -1 : response.Code;
            response.Msg = failMsg;
            // Data is never left null, so callers can read Data.Records without a null check.
            response.Data = response.Data ?? new FeishuBatchCreateData
            {
                Records = new List<FeishuCreateRecordInfo>()
            };
            return response;
        }

        /// <summary>
        /// Looks up the config by name. This overload is picked when a string such as a log's
        /// InterfaceType is passed.
        /// </summary>
        private SmomFeishuSyncConfig GetSyncConfig(string name)
        {
            var syncService = AppRuntime.Service.Resolve<SmomFeiShuController>();
            var syncConfigs = syncService.GetSmomFeishuSyncConfigByName(name);
            return syncConfigs;
        }

        /// <summary>
        /// Looks up the config by numeric id. Callers such as RealViewToFeishu check the result for
        /// null themselves.
        /// </summary>
        private SmomFeishuSyncConfig GetSyncConfig(long configId)
        {
            var syncService = AppRuntime.Service.Resolve<SmomFeiShuController>();

            var syncConfig = syncService.getSmomFeishuSyncConfig(configId);
            return syncConfig;
        }
    }
}
