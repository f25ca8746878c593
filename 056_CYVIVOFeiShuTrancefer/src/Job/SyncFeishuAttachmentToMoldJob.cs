/*
 * Copies file attachments from Feishu table records, already stored locally, onto matching mold
 * accounts. Under a per-organization lock, the job loads the stored records and their field
 * values, gets a tenant access token, and reads each record's code field to find the
 * FeishuMoldAccount with that Code. SyncAttachmentsForRecord treats any field that parses as a
 * Feishu attachment array as a source. It downloads each file through DownloadFeishuFile, stores
 * the bytes via AttachmentController, appends an attachment row and saves the mold once. Files
 * whose name already exists on the mold are skipped, and the results for each record are counted
 * and logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Threading;
using CYVIVO.FeiShu.Trancefer.FeiShu;
using CYVIVO.Common.Attachments;

namespace CYVIVO.FeiShu.Trancefer.Job
{
    /// <summary>
    /// 从飞书多维表格下载附件，上传到 EMS 模具台账（按啄木鸟编码匹配）
    /// </summary>
    [Job("同步飞书附件到模具台账")]
    public class SyncFeishuAttachmentToMoldJob : JobBase
    {
        /// <summary>
        /// TABLE_ID selects the stored records and is also embedded in the extra parameter of each
        /// download request.
        /// </summary>
        private const string APP_TOKEN = "YOUR_BITABLE_APP_TOKEN";
        private const string TABLE_ID = "tbloGIGoTdHKPKDu";
        private const string VIEW_ID = "vewsKzz8e2";

        /// <summary>
        /// 啄木鸟编码在飞书表格中的字段名
        /// </summary>
        private const string CODE_FIELD_NAME = "啄木鸟模具编码";

        /// <summary>
        /// The whole run is wrapped so that an unhandled exception ends in a log entry instead of
        /// escaping the job.
        /// </summary>
        protected override void ExecuteJob(object param)
        {
            // The lock key includes AppRuntime.InvOrg, so runs for the same organization are
            // serialized while other organizations run independently.
            using (SyncLocker.Lock("同步飞书附件到模具台账-" + typeof(SyncFeishuAttachmentToMoldJob).FullName + AppRuntime.InvOrg + "!"))
            {
                try
                {
                    var controller = AppRuntime.Service.Resolve<FeishuTableRecordController>();
                    var feishuService = AppRuntime.Service.Resolve<SmomToFeishuSyncService>();

                    // 1. 获取飞书表格数据
                    var tableRecords = controller.GetRecordsBy(APP_TOKEN, TABLE_ID);
                    // Records must already have been downloaded into local tables; when there are
                    // none, the job logs and stops.
                    if (tableRecords == null || tableRecords.Count == 0)
                    {
                        this.AddLog("飞书表格数据为空，请先执行下载操作".L10N());
                        return;
                    }

                    var recordIds = tableRecords.Select(r => r.Id).ToList();
                    // Field values for all records are fetched in one call and grouped by
                    // TableRecordId. A null field name or value becomes "", and a repeated name
                    // within one record keeps the last value.
                    var fieldValues = controller.GetFieldValuesByRecordIds(recordIds);
                    var fieldDict = new Dictionary<double, Dictionary<string, string>>();
                    foreach (var fv in fieldValues)
                    {
                        if (!fieldDict.ContainsKey(fv.TableRecordId))
                            fieldDict[fv.TableRecordId] = new Dictionary<string, string>();
                        fieldDict[fv.TableRecordId][fv.FieldName ?? ""] = fv.FieldValue ?? "";
                    }

                    // 2. 获取飞书 tenant_access_token
                    string accessToken;
                    try
                    {
                        // Without a token no file can be downloaded, so a failure here ends the
                        // run before any mold is read.
                        accessToken = feishuService.GetFeishuTenantToken(
                            "YOUR_FEISHU_APP_ID",
                            "YOUR_FEISHU_APP_SECRET");
                    }
                    catch (Exception ex)
                    {
                        this.AddLog(("获取飞书访问令牌失败：" + ex.Message).L10N());
                        return;
                    }

                    // 3. 提取每条记录的啄木鸟编码，查询 EMS 模具台账
                    var recordCode = new Dictionary<double, string>();
                    // The set removes duplicate codes so the mold query lists each code once,
                    // while recordCode still keeps one entry per record.
                    var codeSet = new HashSet<string>();
                    foreach (var record in tableRecords)
                    {
                        if (!fieldDict.TryGetValue(record.Id, out var fields))
                            continue;
                        if (!fields.TryGetValue(CODE_FIELD_NAME, out var codeRaw) || string.IsNullOrWhiteSpace(codeRaw))
                            continue;
                        // The code field may hold JSON rich text or plain text;
                        // ExtractTextFromField reduces both to a string, and records with no
                        // usable code are left out.
                        var code = ExtractTextFromField(codeRaw);
                        if (string.IsNullOrWhiteSpace(code))
                            continue;
                        recordCode[record.Id] = code;
                        codeSet.Add(code);
                    }

                    var codeList = codeSet.ToList();
                    var moldDict = new Dictionary<string, FeishuMoldAccount>();
                    // With no codes the mold query is skipped, and every record is later counted
                    // as skipped.
                    if (codeList.Count > 0)
                    {
                        var loadOptions = new EagerLoadOptions();
                        loadOptions.LoadWith(FeishuMoldAccount.AttachmentListProperty);
                        // Attachments are eager-loaded with the molds because
                        // SyncAttachmentsForRecord reads the existing file names of each mold.
                        var molds = DB.Query<FeishuMoldAccount>().Where(m => codeList.Contains(m.Code)).ToList(null, loadOptions);
                        foreach (var m in molds)
                        {
                            // When two molds share a Code, only the first one returned keeps it,
                            // and the other receives no attachments.
                            if (!string.IsNullOrEmpty(m.Code) && !moldDict.ContainsKey(m.Code))
                                moldDict[m.Code] = m;
                        }
                    }

                    // 4. 遍历飞书记录，匹配模具台账并同步附件
                    var total = 0;
                    var success = 0;
                    var skipped = 0;
                    var failed = 0;

                    foreach (var record in tableRecords)
                    {
                        try
                        {
                            // Every record adds to total, so at the end total equals success plus
                            // skipped plus failed.
                            total++;
                            if (!fieldDict.TryGetValue(record.Id, out var fields))
                            {
                                skipped++;
                                continue;
                            }
                            if (!recordCode.TryGetValue(record.Id, out var code))
                            {
                                skipped++;
                                continue;
                            }
                            if (!moldDict.TryGetValue(code, out var moldAccount))
                            {
                                skipped++;
                                continue;
                            }

                            // A record counts as a success only if at least one new file was
                            // added; a match where every file already exists or every download
                            // fails counts as skipped.
                            var attCount = SyncAttachmentsForRecord(fields, moldAccount, accessToken);
                            if (attCount > 0)
                                success++;
                            else
                                skipped++;
                        }
                        catch (Exception ex)
                        {
                            // An exception on one record is logged with its RecordId and counted
                            // as failed, and the loop goes on to the next record.
                            this.AddLog(("处理记录 " + record.RecordId + " 异常：" + ex.Message).L10N());
                            failed++;
                        }
                    }

                    this.AddLog(string.Format("同步完成：处理 {0} 条，成功 {1} 条，跳过 {2} 条，失败 {3} 条", total, success, skipped, failed).L10N());
                }
                catch (Exception ex)
                {
                    this.AddLog(("同步飞书附件到模具台账任务异常：" + ex.Message + "\n" + ex.StackTrace).L10N());
                }
            }
        }

        // ====================== 辅助方法 ======================

        /// <summary>
        /// 从飞书字段值中提取纯文本。
        /// 飞书附件字段等复杂类型存储为 JSON，编码字段也可能是 JSON，此方法自动解析。
        /// </summary>
        private string ExtractTextFromField(string rawJson)
        {
            // Blank input returns null, which the caller treats as having no code.
            if (string.IsNullOrWhiteSpace(rawJson))
                return null;

            var trimmed = rawJson.Trim();
            try
            {
                // For an array, the text of every object's "text" property and the string form of
                // any other item are joined, so [{"text":"AB"},{"text":"12"}] gives "AB12". A JSON
                // scalar such as 123 gives "123". An empty array or a JSON object returns the
                // trimmed input. Text that is not JSON, such as M-001, fails to parse and is
                // returned trimmed.
                var token = JToken.Parse(trimmed);
                if (token is JArray arr && arr.Count > 0)
                {
                    // 拼接所有 text 段，如 "COOLER 芯体"
                    var sb = new System.Text.StringBuilder();
                    foreach (var item in arr)
                    {
                        if (item is JObject o)
                        {
                            var t = o["text"]?.ToString();
                            if (!string.IsNullOrEmpty(t))
                                sb.Append(t);
                        }
                        else
                        {
                            sb.Append(item.ToString());
                        }
                    }
                    return sb.ToString().Trim();
                }
                if (token is JValue val)
                {
                    return val.ToString().Trim();
                }
                return trimmed;
            }
            catch
            {
                return trimmed;
            }
        }

        /// <summary>
        /// 从飞书字段值中解析附件列表并上传到 EMS 台账。
        /// 返回本次新增的附件数量（已存在同名文件则跳过不计数）。
        /// </summary>
        private int SyncAttachmentsForRecord(
            Dictionary<string, string> fields,
            FeishuMoldAccount moldAccount,
            string tenantToken)
        {
            // Holds the names of attachments already on the mold; a file whose name is here is not
            // downloaded, so a rerun does not add the same name twice.
            var added = 0;
            var existingNames = new HashSet<string>();
            foreach (var att in moldAccount.AttachmentList)
            {
                if (!string.IsNullOrEmpty(att.FileName))
                    existingNames.Add(att.FileName);
            }

            // Every field of the record is tried, not one named field. Only values that
            // deserialize as a list of attachment items take part; any other value, such as plain
            // text, throws and is passed over.
            foreach (var kv in fields)
            {
                var rawValue = kv.Value;
                if (string.IsNullOrWhiteSpace(rawValue))
                    continue;

                List<FeishuAttachmentItem> attItems = null;
                try
                {
                    attItems = JsonConvert.DeserializeObject<List<FeishuAttachmentItem>>(rawValue);
                }
                catch
                {
                    continue;
                }
                if (attItems == null || attItems.Count == 0)
                    continue;

                foreach (var att in attItems)
                {
                    // Items without file_token cannot be downloaded and are ignored.
                    if (string.IsNullOrEmpty(att.file_token))
                        continue;

                    // A missing name falls back to the token plus ".bin", so such a file is still
                    // recorded and is later deduplicated by that name.
                    var fileName = !string.IsNullOrEmpty(att.name)
                        ? att.name
                        : att.file_token + ".bin";

                    // 同名文件已存在则跳过避免重复
                    if (existingNames.Contains(fileName))
                        continue;

                    // Null or empty content means DownloadFeishuFile has already logged an error;
                    // the item is logged again here and skipped without touching the mold.
                    var content = DownloadFeishuFile(att.file_token, tenantToken);
                    if (content == null || content.Length == 0)
                    {
                        this.AddLog(("下载附件 " + fileName + " (token=" + att.file_token + ") 失败").L10N());
                        continue;
                    }

                    // 上传到 FTP，得到存储路径
                    var fileType = "EquipAccountAttachment";
                    // Each file gets its own path, "EquipAccountAttachment/" followed by a
                    // 32-hex-digit Guid, so files with the same name get different paths.
                    var savePath = fileType + "/" + Guid.NewGuid().ToString("N");
                    try
                    {
                        var attController = AppRuntime.Service.Resolve<AttachmentController>();
                        // If storing fails, no attachment row is created for that file and the
                        // loop moves to the next item.
                        attController.FileStorage(fileName, content, savePath);
                    }
                    catch (Exception uploadEx)
                    {
                        this.AddLog(("上传附件 " + fileName + " 到 FTP 失败：" + uploadEx.Message).L10N());
                        continue;
                    }

                    // 添加到台账的 AttachmentList
                    var newAtt = new FeishuEquipAccountAttachment
                    {
                        FileName = fileName,
                        FileExtesion = Path.GetExtension(fileName),
                        FileSize = FormatFileSize(content.Length),
                        FilePath = savePath,
                        IsEquipLogo = false
                    };
                    // The new row joins the mold's child list. FileExtesion keeps the dot from
                    // Path.GetExtension, so "a.pdf" gives ".pdf", and FileSize is the text form
                    // from FormatFileSize.
                    moldAccount.AttachmentList.Add(newAtt);
                    // Recording the name here stops a second item with the same name, in this
                    // field or a later one, from being downloaded again.
                    existingNames.Add(fileName);
                    added++;
                }
            }

            if (added > 0)
            {
                // One save per mold persists all rows added for this record, and nothing is saved
                // when no rows were added.
                RepositoryFactory.Save(moldAccount);
            }
            return added;
        }

        private byte[] DownloadFeishuFile(string fileToken, string tenantToken)
        {
            try
            {
                // extra 参数需要是 JSON 字符串，并进行 URL 编码
                var extraJson = "{\"bitablePerm\":{\"tableId\":\"" + TABLE_ID + "\"}}";
                var encodedExtra = Uri.EscapeDataString(extraJson);
                // The URL is FeishuOpenApi.BaseUrl followed by the drive media download path for
                // this token, with the escaped bitablePerm JSON as extra.
                var url = CYVIVO.Oauth2Request.FeishuOpenApi.BaseUrl + "drive/v1/medias/" + fileToken + "/download?extra=" + encodedExtra;
                using (var http = new System.Net.Http.HttpClient())
                {
                    // The tenant token goes in a Bearer Authorization header on a new HttpClient
                    // created for each file.
                    http.DefaultRequestHeaders.Add("Authorization", "Bearer " + tenantToken);
                    // .Result blocks the job thread until the response arrives, which keeps the
                    // method synchronous like its caller.
                    var resp = http.GetAsync(url).Result;
                    // A non-success status logs the status code and the response body and returns
                    // null, which the caller treats as a failed download.
                    if (!resp.IsSuccessStatusCode)
                    {
                        var body = resp.Content.ReadAsStringAsync().Result;
                        this.AddLog(string.Format("下载失败 HTTP {0}: {1}", (int)resp.StatusCode, body).L10N());
                        return null;
                    }
                    return resp.Content.ReadAsByteArrayAsync().Result;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one wrapped by .Result, is logged and becomes null, so
                // a download error does not reach the record loop's catch.
                this.AddLog(("下载文件异常：" + ex.Message).L10N());
                return null;
            }
        }

        private static string FormatFileSize(long bytes)
        {
            // Sizes below 1024 are shown in whole bytes; larger ones are divided by powers of 1024
            // and shown with two decimals: 500 gives "500B", 1536 gives "1.50KB" and 1048576 gives
            // "1.00MB".
            if (bytes < 1024) return bytes + "B";
            if (bytes < 1024 * 1024) return (bytes / 1024.0).ToString("0.00") + "KB";
            if (bytes < 1024 * 1024 * 1024) return (bytes / 1024.0 / 1024.0).ToString("0.00") + "MB";
            return (bytes / 1024.0 / 1024.0 / 1024.0).ToString("0.00") + "GB";
        }

        /// <summary>
        /// 飞书附件结构（飞书字段值 JSON 中的 item 结构）
        /// </summary>
        private class FeishuAttachmentItem
        {
            /// <summary>
            /// The property names match the keys of each item in the JSON of a Feishu attachment
            /// field; this job reads only file_token and name.
            /// </summary>
            public string file_token { get; set; }
            public string name { get; set; }
            public string type { get; set; }
            public long? size { get; set; }
            public string url { get; set; }
            public string tmp_url { get; set; }
        }
    }
}
