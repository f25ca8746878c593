/*
 * Moves rows from database views into Feishu Bitable tables, and copies a Bitable table back into
 * local FeishuTableRecord entities. A sync configuration names the view, the Feishu app
 * credentials and the target table. Field mappings turn each view row into a Feishu field
 * dictionary through TransformToFeishuFormat and ConvertToFeishuType. The scheduled path reads
 * rows changed since the last logged sync end, and the real-time paths read one row by ID. Both
 * hand their records to ToFeishuFun, which sends rows already bound to a Feishu record to
 * batch_update and the rest to batch_create. The batch write methods store the returned record ids
 * in a binding table, whose PrimaryKey is later matched against each record's id field, and they
 * record an API log entry per request.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CYVIVO.Domain;
using CYVIVO.FeiShu.Trancefer.Category;
using static CYVIVO.FeiShu.Trancefer.Dto.AppMetaDto;
using static CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto;
using static CYVIVO.FeiShu.Trancefer.Dto.BatchQueryDto;
using CYVIVO.FeiShu.Trancefer.Log;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using CYVIVO.Oauth2Request;

namespace CYVIVO.FeiShu.Trancefer.FeiShu
{
    /// <summary>
    /// Smom数据同步飞书服务
    /// 功能：抽取Smom视图配置数据、基于字段映射关系解析Smom表数据、对接飞书多维表格API实现同步
    /// </summary>
    public class SmomToFeishuSyncService : DomainService
    {
        /// <summary>
        /// 飞书记录实体
        /// </summary>
        public class FeishuRecord
        {
            /// <summary>
            /// 字段键值对（Key=目标字段名，Value=转换后的数据）
            /// </summary>
            public Dictionary<string, object> Fields { get; set; }
        }

        /// <summary>
        /// 飞书多维表格查询响应模型
        /// </summary>
        public class FeishuQueryResponse
        {
            /// <summary>
            /// 接口响应码（0=成功）
            /// </summary>
            public int code { get; set; }

            /// <summary>
            /// 接口响应消息
            /// </summary>
            public string msg { get; set; }

            /// <summary>
            /// 查询结果数据
            /// </summary>
            public FeishuQueryData data { get; set; }
        }

        /// <summary>
        /// 飞书查询结果数据模型（包含记录列表和分页信息）
        /// </summary>
        public class FeishuQueryData
        {
            /// <summary>
            /// 查询到的记录列表
            /// </summary>
            [JsonProperty("items")]
            public List<FeishuRecordWithId> Items { get; set; }

            /// <summary>
            /// 是否还有更多数据（true=需要继续请求下一页）
            /// </summary>
            [JsonProperty("has_more")]
            public bool HasMore { get; set; }

            /// <summary>
            /// 下一页分页标记（上一页返回的token，为空则无下一页）
            /// </summary>
            [JsonProperty("page_token")]
            public string PageToken { get; set; }

            /// <summary>
            /// 符合筛选条件的总记录数（可选字段）
            /// </summary>
            [JsonProperty("total")]
            public int Total { get; set; }
        }

        /// <summary>
        /// 飞书搜索条件过滤器模型
        /// </summary>
        public class FeishuSearchFilter
        {
            /// <summary>
            /// 筛选条件列表
            /// </summary>
            [JsonProperty("conditions")]
            public List<FeishuSearchCondition> Conditions { get; set; }

            /// <summary>
            /// 条件关联类型（and=且、or=或）
            /// </summary>
            [JsonProperty("conjunction")]
            public string Conjunction { get; set; } = "and"; // 默认and
        }

        /// <summary>
        /// 飞书搜索单个条件模型
        /// </summary>
        public class FeishuSearchCondition
        {
            /// <summary>
            /// 筛选字段名（必须是飞书服务端真实存在的字段名）
            /// </summary>
            [JsonProperty("field_name")]
            public string FieldName { get; set; }

            /// <summary>
            /// 操作符（如is=等于、contains=包含）
            /// </summary>
            [JsonProperty("operator")]
            public string Operator { get; set; }

            /// <summary>
            /// 筛选值列表（无值操作符如isEmpty可传空列表）
            /// </summary>
            [JsonProperty("value")]
            public List<string> Value { get; set; }
        }

        /// <summary>
        /// 飞书搜索排序规则模型
        /// </summary>
        public class FeishuSearchSort
        {
            /// <summary>
            /// 排序字段名
            /// </summary>
            [JsonProperty("field_name")]
            public string FieldName { get; set; }

            /// <summary>
            /// 排序方向（true=降序、false=升序）
            /// </summary>
            [JsonProperty("desc")]
            public bool Desc { get; set; }
        }

        /// <summary>
        /// 飞书单条记录基础模型
        /// </summary>
        public class FeishuRecordWithId
        {
            /// <summary>
            /// 飞书记录唯一ID
            /// </summary>
            [JsonProperty("record_id")]
            public string RecordId { get; set; }

            /// <summary>
            /// 记录字段值字典（Key=字段名，Value=字段值）
            /// </summary>
            [JsonProperty("fields")]
            public Dictionary<string, object> Fields { get; set; }

            /// <summary>
            /// 记录创建人信息
            /// </summary>
            [JsonProperty("created_by")]
            public FeishuUserInfo CreatedBy { get; set; }

            /// <summary>
            /// 记录创建时间（毫秒级时间戳）
            /// </summary>
            [JsonProperty("created_time")]
            public long? CreatedTime { get; set; }

            /// <summary>
            /// 记录最后修改人信息
            /// </summary>
            [JsonProperty("last_modified_by")]
            public FeishuUserInfo LastModifiedBy { get; set; }

            /// <summary>
            /// 记录最后修改时间（毫秒级时间戳）
            /// </summary>
            [JsonProperty("last_modified_time")]
            public long? LastModifiedTime { get; set; }
        }

        /// <summary>
        /// 飞书用户信息模型
        /// </summary>
        public class FeishuUserInfo
        {
            /// <summary>
            /// 用户open_id
            /// </summary>
            [JsonProperty("id")]
            public string Id { get; set; }

            /// <summary>
            /// 用户（中文名）
            /// </summary>
            [JsonProperty("name")]
            public string Name { get; set; }

            /// <summary>
            /// 用户英文名
            /// </summary>
            [JsonProperty("en_name")]
            public string EnName { get; set; }

            /// <summary>
            /// 用户email
            /// </summary>
            [JsonProperty("email")]
            public string Email { get; set; }
        }

        /// <summary>
        /// 飞书批量更新接口的单条记录模型（符合API文档）
        /// </summary>
        public class FeishuUpdateRecord
        {
            /// <summary>
            /// 飞书记录唯一ID
            /// </summary>
            public string record_id { get; set; }

            /// <summary>
            /// 需要更新的字段字典（Key=字段名，Value=要更新的值）
            /// </summary>
            public Dictionary<string, object> fields { get; set; }
        }

        /// <summary>
        /// 手动同步指定视图全部数据到飞书
        /// </summary>
        /// <param name="configId">飞书同步配置ID</param>
        public virtual void SyncViewToFeishu(long configId)
        {
            // GetSyncConfig can come back empty, and the sync reads the view name and the Feishu
            // credentials from the configuration, so a missing configuration stops here with an
            // exception before any log row is created.
            var syncConfig = this.GetSyncConfig(configId); // 获取同步配置
            if (syncConfig == null)
                throw new Exception($"未找到配置ID={configId}的飞书同步配置");

            // In scheduledFunc this name only labels the main sync log entries; the SQL itself
            // reads ViewName from syncConfig again.
            string viewName = syncConfig.ViewName;   // 获取视图名称

            // The manual trigger runs the same code as the scheduled job, so it also reads only
            // rows whose UPDATE_DATE is later than the last logged sync end, not the whole view.
            scheduledFunc(syncConfig, configId, viewName); // 调用定时任务同步方法（避免重复逻辑）

        }

        /// <summary>
        /// 同步单条Smom数据到飞书（实时接口）
        /// </summary>
        /// <param name="configId">飞书同步配置ID</param>
        /// <param name="realId">Smom的业务ID（精准匹配单条数据）</param>
        public virtual void RealViewToFeishu(long configId, double realId)
        {
            // 1. 验证配置是否存在
            var syncConfig = this.GetSyncConfig(configId);
            if (syncConfig == null)
                throw new Exception($"未找到配置ID={configId}的飞书同步配置");


            // 验证同步方式：仅实时模式执行后续逻辑
            if (syncConfig.SyncType != SyncTypeCategory.RealTime)
            {
                // A configuration set to any other sync type returns silently, with no exception
                // and no log, so calling this on a scheduled configuration does nothing.
                return;
            }

            // 执行实时同步
            realTimeFunc(syncConfig, configId, realId);
        }

        /// <summary>
        /// 实时回传妙搭：按物料编码取配置名称为"妙搭"的实时配置视图行（ID=物料Id），
        /// 附加照片地址列 FULLADDRESS（分号分隔）后按字段映射推送飞书
        /// </summary>
        /// <param name="itemCode">物料编码</param>
        /// <param name="fullAddresses">照片地址</param>
        public virtual void RealViewToMiaoDa(string itemCode, List<string> fullAddresses)
        {
            // An empty item code, an unknown item or a configuration that is not real-time all
            // return quietly; only a missing configuration or a configuration without field
            // mappings throws.
            if (string.IsNullOrEmpty(itemCode)) return;
            // The configuration is found by its name and Enable status, not by id; if several
            // match, FirstOrDefault takes whichever one the query returns first.
            var syncConfig = RF.Query<SmomFeishuSyncConfig>().Where(p => p.ConfigName == "妙搭" && p.Status == StatusCategory.Enable).FirstOrDefault();
            if (syncConfig == null)
                throw new Exception("未找到配置名称为[妙搭]的飞书同步配置");
            if (syncConfig.SyncType != SyncTypeCategory.RealTime) return;
            var item = RF.Query<CYVIVO.Items.Item>().Where(p => p.Code == itemCode).FirstOrDefault();
            if (item == null) return;

            // The id is cast to long because GetFieldMappings and ToFeishuFun take a long
            // configuration id.
            long configId = (long)syncConfig.Id;
            var fieldMappings = GetFieldMappings(configId);
            if (fieldMappings.Count == 0)
                throw new Exception($"配置ID={configId}未配置字段映射关系");
            // The view is filtered by the item's Id, so the view's ID column has to carry item ids
            // for this configuration; an empty result ends the call without contacting Feishu.
            var smomViewData = QuerySmomViewDataReal(syncConfig, item.Id);
            if (smomViewData.Rows.Count == 0) return;
            // FULLADDRESS is added when the view lacks it and overwritten when the view has it. It
            // reaches Feishu only if a field mapping names FULLADDRESS as its SourceField, because
            // TransformToFeishuFormat reads nothing but mapped columns.
            if (!smomViewData.Columns.Contains("FULLADDRESS")) smomViewData.Columns.Add("FULLADDRESS", typeof(string));
            // Every returned row gets the same joined string: addresses a.jpg and b.jpg become
            // "a.jpg;b.jpg", and a null or empty list gives an empty string.
            foreach (DataRow row in smomViewData.Rows)
                row["FULLADDRESS"] = string.Join(";", fullAddresses ?? new List<string>());

            var feishuRecords = TransformToFeishuFormat(smomViewData, fieldMappings);
            string feishuToken = GetFeishuTenantToken(syncConfig.FeishuAppId, syncConfig.FeishuAppSecret);
            // The boolean result of ToFeishuFun is not read here and this call is not wrapped in a
            // catch; the outcome of each Feishu write is recorded in the API log entries that the
            // batch methods write.
            ToFeishuFun(syncConfig, new List<double> { item.Id }, fieldMappings, smomViewData, feishuRecords, feishuToken, configId);
        }

        /// <summary>
        /// 实时同步逻辑方法（独立分离，提升代码复用性和可维护性）
        /// </summary>
        /// <param name="syncConfig">飞书同步配置</param>
        /// <param name="configId">配置ID</param>
        /// <param name="realId">Smom实时ID</param>
        private void realTimeFunc(SmomFeishuSyncConfig syncConfig, long configId, double realId)
        {
            // idList feeds the binding lookup in ToFeishuFun. For a realId of zero or below it
            // stays empty, while the view query below still runs with that value.
            List<double> idList = new List<double>();
            if (realId > 0)
            {
                idList.Add(realId);
            }
            SmomFeishuApiLog log = new SmomFeishuApiLog();
            log.configId = configId;
            log.SyncType = SyncTypeCategory.RealTime;
            log.StartTime = DateTime.Now;

            try
            {
                // 4. 获取字段映射关系
                EntityList<SmomFeishuFieldMapping> fieldMappings = GetFieldMappings(configId);
                // With no mappings, TransformToFeishuFormat would build records with empty field
                // dictionaries, so the sync stops before the view is read or Feishu is contacted.
                if (fieldMappings.Count == 0)
                    throw new Exception($"配置ID={configId}未配置字段映射关系");


                // 5. 查询Smom视图数据
                var smomViewData = QuerySmomViewDataReal(syncConfig, realId);
                // No row for this ID ends the call without an error, so to the caller an ID
                // missing from the view looks the same as a successful sync.
                if (smomViewData.Rows.Count == 0)
                {
                    return;
                }

                // 6. 转换为飞书批量新增格式
                var feishuRecords = TransformToFeishuFormat(smomViewData, fieldMappings);


                // 7. 获取飞书访问令牌
                string feishuToken = GetFeishuTenantToken(syncConfig.FeishuAppId, syncConfig.FeishuAppSecret);

                // ToFeishuFun catches its own exceptions and returns false, and that result is not
                // read here. This catch therefore only sees failures from the mapping lookup, the
                // view query, the transformation and the token request.
                ToFeishuFun(syncConfig, idList, fieldMappings,
                    smomViewData, feishuRecords, feishuToken, configId);
            }
            catch (Exception ex)
            {
                // The rethrow keeps the message text but not the original exception as inner
                // exception, so its stack trace is not carried up.
                throw new Exception($"同步失败：{ex.Message}");
            }

        }

        /// <summary>
        /// 同步数据到飞书
        /// </summary>
        /// <param name="syncConfig">同步配置</param>
        /// <param name="realIds">实时ID列表(一般为1条记录)</param>
        /// <param name="fieldMappings">字段映射</param>
        /// <param name="smomViewData">查询到的数据</param>
        /// <param name="feishuRecords">解析的数据</param>
        /// <param name="feishuToken">token</param>
        /// <param name="configId">配置id</param>
        private bool ToFeishuFun(SmomFeishuSyncConfig syncConfig, List<double> realIds,
            EntityList<SmomFeishuFieldMapping> fieldMappings,
            DataTable smomViewData, List<FeishuRecord> feishuRecords, string feishuToken, long configId)
        {
            // Any exception inside, including a failed batch_update (which throws), ends the
            // method with false. Insert failures come back as a non-zero Code instead and only
            // clear overallSuccess, so the remaining insert batches still run.
            try
            {
                // 获取绑定关系控制器
                var bindController = AppRuntime.Service.Resolve<SmomFeishuBindController>();

                // 第一步：根据realIds查询绑定关系表，获取已绑定的飞书记录
                var feishuBinds = bindController.GetFeishuData(realIds, syncConfig.ConfigName);

                // bindMap maps a view primary key, as text, to the Feishu record_id it was written
                // to; if two binds share a key, the later one in the list wins.
                var bindMap = new Dictionary<string, string>();
                if (feishuBinds != null && feishuBinds.Any())
                {
                    // 根据绑定表的pk和configname构建查询字典
                    foreach (var bind in feishuBinds)
                    {
                        // PrimaryKey is turned into text with ToString and must print exactly as
                        // the record's id field does below for the two to match; for example a
                        // double key of 12 prints "12".
                        var pkStr = bind.PrimaryKey.ToString();
                        if (!string.IsNullOrEmpty(pkStr) && !string.IsNullOrEmpty(bind.RecordId))
                        {
                            bindMap[pkStr] = bind.RecordId;
                        }
                    }
                }

                // 第二步：区分需要更新和需要插入的记录
                var updateRecords = new List<FeishuUpdateRecord>();
                var insertRecords = new List<FeishuRecord>();

                foreach (var record in feishuRecords)
                {
                    // The lookup needs a mapping whose TargetField is exactly "id"; without that
                    // key the indexer throws and the catch below returns false. A null id was
                    // stored as DBNull.Value, whose ToString is empty, so such a record is skipped
                    // rather than inserted.
                    var idStr = record.Fields["id"]?.ToString();
                    if (string.IsNullOrEmpty(idStr))
                        continue;

                    // 如果在绑定关系中找到，使用绑定的飞书记录ID进行更新
                    if (bindMap.TryGetValue(idStr, out string feishuRecordId))
                    {
                        // The field dictionary is shared with the FeishuRecord rather than
                        // rebuilt, so the update payload also carries the id field itself.
                        updateRecords.Add(new FeishuUpdateRecord
                        {
                            record_id = feishuRecordId,
                            fields = record.Fields
                        });
                    }
                    else
                    {
                        // 未找到绑定，需要插入
                        insertRecords.Add(record);
                    }
                }

                // 第三步：执行更新操作（使用绑定关系中的飞书记录ID）
                bool overallSuccess = true;
                // 500 records go into each batch_update or batch_create request. For example, 1200
                // inserts go out as 500, 500 and 200, with a 150 ms pause between requests and
                // none after the last.
                int batchSize = 500;

                // A bound record_id may point at a Feishu record that no longer exists, so the ids
                // are looked up with batch_get before any update is sent.
                if (updateRecords.Count > 0)
                {
                    // 批量查询需要更新的记录ID，确保它们存在于飞书中
                    var updateRecordIds = updateRecords.Select(u => u.record_id).ToList();
                    var existingRecordIds = new List<string>();

                    // 分批查询（飞书batch_get接口最多支持100条记录）
                    const int queryPageSize = 100;
                    // BatchGetFeishuRecords rejects more than 100 ids, hence the 100-id slices;
                    // 250 bound ids become lookups of 100, 100 and 50.
                    for (int i = 0; i < updateRecordIds.Count; i += queryPageSize)
                    {
                        var currentQueryBatch = updateRecordIds.Skip(i).Take(queryPageSize).ToList();
                        var batchQueryResponse = BatchGetFeishuRecords(
                            feishuToken,
                            syncConfig.FeishuTableId,
                            syncConfig.FeishuAppToken,
                            currentQueryBatch,
                            syncConfig.ConfigName
                        );

                        // A null or failed batch_get response keeps its ids on the update path;
                        // only ids missing from a successful response fall through to insert below.
                        if (batchQueryResponse?.data == null || batchQueryResponse.code != 0)
                        {
                            existingRecordIds.AddRange(currentQueryBatch);
                        }
                        else if (batchQueryResponse.data.records != null && batchQueryResponse.data.records.Any())
                        {
                            // On a successful lookup only the record ids the response lists count
                            // as existing; a successful response with no records sends its whole
                            // slice to the insert path.
                            existingRecordIds.AddRange(
                                batchQueryResponse.data.records.Select(x => x.record_id)
                            );
                        }
                    }

                    // 过滤出存在的记录ID，进行更新；不存在的记录转为插入
                    var validUpdateRecords = new List<FeishuUpdateRecord>();
                    // A record stays on the update path only if its record_id came back or its
                    // slice's lookup failed. Otherwise its fields, id included, are queued for
                    // insert, which gives the row a new Feishu record and, through
                    // BatchInsertToFeishu, a new binding.
                    foreach (var updateRecord in updateRecords)
                    {
                        if (existingRecordIds.Contains(updateRecord.record_id))
                        {
                            validUpdateRecords.Add(updateRecord);
                        }
                        else
                        {
                            // 记录不存在于飞书中，转为插入
                            var insertRecord = new FeishuRecord { Fields = updateRecord.fields };
                            insertRecords.Add(insertRecord);
                        }
                    }

                    // From here updateRecords holds the ids a successful lookup confirmed, and every
                    // id of a batch whose lookup failed.
                    updateRecords = validUpdateRecords;
                }

                // 第四步：执行批量更新
                if (updateRecords.Count > 0)
                {
                    // Both the update log here and the insert log below are tagged Scheduled,
                    // whichever entry point called this method, and one log object serves every
                    // batch of its kind.
                    var updateLog = new SmomFeishuApiLog
                    {
                        configId = configId,
                        SyncType = SyncTypeCategory.Scheduled,
                        StartTime = DateTime.Now
                    };

                    // Draining a queue in chunks of batchSize keeps the records in order and sends
                    // the remainder in the last, shorter batch.
                    var updateQueue = new Queue<FeishuUpdateRecord>(updateRecords);
                    while (updateQueue.Count > 0)
                    {
                        var currentBatchUpdate = new List<FeishuUpdateRecord>();
                        for (int i = 0; i < batchSize && updateQueue.Count > 0; i++)
                        {
                            currentBatchUpdate.Add(updateQueue.Dequeue());
                        }

                        // BatchUpdateFeishuTable throws on any HTTP or Feishu error. That jumps
                        // straight to the catch below, so the remaining update batches and every
                        // insert are skipped.
                        var updateResult = BatchUpdateFeishuTable(
                            feishuToken,
                            syncConfig.FeishuTableId,
                            syncConfig.FeishuAppToken,
                            currentBatchUpdate,
                            updateLog,
                            syncConfig
                        );

                        // A null result arises only for an empty batch, and this loop never builds
                        // one.
                        if (updateResult == null || updateResult.Code != 0)
                        {
                            overallSuccess = false;
                        }

                        if (updateQueue.Count > 0)
                            System.Threading.Thread.Sleep(150);
                    }
                }

                // 第五步：执行批量插入（仅插入绑定关系表中未匹配的新数据）
                if (insertRecords.Count > 0)
                {
                    var insertLog = new SmomFeishuApiLog
                    {
                        configId = configId,
                        SyncType = SyncTypeCategory.Scheduled,
                        StartTime = DateTime.Now
                    };

                    var insertQueue = new Queue<FeishuRecord>(insertRecords);
                    while (insertQueue.Count > 0)
                    {
                        var currentBatchInsert = new List<FeishuRecord>();
                        for (int i = 0; i < batchSize && insertQueue.Count > 0; i++)
                        {
                            currentBatchInsert.Add(insertQueue.Dequeue());
                        }

                        // BatchInsertToFeishu does not throw for HTTP or Feishu errors; it logs
                        // them and returns a response with a non-zero Code. A failed batch
                        // therefore only clears overallSuccess, and the loop goes on to the next
                        // batch.
                        var insertResult = BatchInsertToFeishu(
                            feishuToken,
                            syncConfig.FeishuTableId,
                            syncConfig.FeishuAppToken,
                            currentBatchInsert,
                            insertLog,
                            syncConfig
                        );

                        if (insertResult == null || insertResult.Code != 0)
                        {
                            overallSuccess = false;
                        }

                        if (insertQueue.Count > 0)
                            System.Threading.Thread.Sleep(150);
                    }
                }

                // True only when every update and insert batch reported Code 0.
                return overallSuccess;
            }
            catch (Exception)
            {
                // 批量同步异常不抛出，仅返回失败状态
                return false;
            }
        }


        /// <summary>
        /// 查询SMOM视图数据（实时接口）
        /// </summary>
        /// <param name="syncConfig">同步配置</param>
        /// <param name="realId">Smom的业务ID（大写ID，匹配Smom表）</param>
        public virtual DataTable QuerySmomViewDataReal(SmomFeishuSyncConfig syncConfig, double realId)
        {

            // 解析器依赖注入
            var syncLogController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();

            // 1. 构建查询SQL
            if (string.IsNullOrEmpty(syncConfig.ViewName))
                throw new Exception("同步配置中未设置SMOM视图名称");

            // The name is trimmed before it is used in both the SQL text and the pattern check, so
            // surrounding spaces are accepted, but any inner character other than a letter, digit
            // or underscore is refused before the query runs.
            string viewName = syncConfig.ViewName.Trim();
            // realId is written into the SQL in double's default text form, so 123 gives WHERE ID
            // = 123. The column name ID is fixed, so every view used this way must expose it.
            string sql = $"SELECT * FROM {viewName} WHERE ID = {realId}";

            // 2. 安全校验：防止SQL注入（仅允许字母、数字、下划线）
            if (!Regex.IsMatch(viewName, @"^[a-zA-Z0-9_]+$"))
            {
                throw new Exception($"非法的视图名：{viewName}，仅允许字母、数字、下划线");
            }


            // 7. 执行查询并填充DataTable
            DataTable resultTable = new DataTable();
            
            // The connection is opened by the MES name, and the using block closes it even when
            // the query fails. The rethrow keeps only the message, without the inner exception.
            using (var dbAccesser = DbAccesserFactory.Create("MES"))
            {
                try
                {
                    // 执行SQL并加载数据
                    using (var dataReader = dbAccesser.ExecuteReader(sql))
                    {
                        // Load builds the columns from the reader's schema, so later code finds
                        // columns such as id and FULLADDRESS by the names the view returns.
                        resultTable.Load(dataReader);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

            // When no row has that ID, an empty table comes back rather than null; callers test
            // Rows.Count.
            return resultTable;
        }

        /// <summary>
        /// 定时任务专用：查询SMOM视图数据并同步到飞书
        /// </summary>
        /// <param name="syncConfig">同步配置</param>
        /// <param name="configId">配置ID</param>
        /// <param name="viewName">视图名称</param>
        private void scheduledFunc(SmomFeishuSyncConfig syncConfig, long configId, string viewName)
        {
            // 解析器依赖注入
            var syncLogController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();

            // The main sync log row is created first so that every exit below, including the early
            // return and both catches, can close it through UpdateSyncMainLog with log.Id.
            var log = syncLogController.AddSmomFeishuSyncLog(configId);

            int successCount = 0;
            string failReason = string.Empty;

            try
            {
                // 4. 获取字段映射
                var fieldMappings = GetFieldMappings(configId);
                if (fieldMappings.Count == 0)
                    throw new Exception($"配置ID={configId}未配置字段映射关系");

                // 5. 查询SMOM视图数据
                var smomViewData = QuerySmomViewData(syncConfig);
                // The id column must exist because the id values decide between a plain insert of
                // every row and the update-or-insert path below.
                string idFieldName = "id"; // SMOM表的业务主键ID小写
                if (!smomViewData.Columns.Contains(idFieldName))
                {
                    throw new Exception($"SMOM视图表中未找到ID字段：{idFieldName}，配置ID={configId}");
                }
                // Ids are parsed from their text so that numeric and numeric-string columns both
                // work: "42" and 42 both give 42.0. A non-numeric id throws and aborts the whole
                // run through the outer catch, and Distinct drops repeated ids.
                var idList = smomViewData.AsEnumerable()
                    .Select(row => row[idFieldName])
                    .Where(id => id != DBNull.Value && id != null)
                    .Select(id =>
                    {
                        try
                        {
                            // 优先兼容数值型、文本型数值
                            if (double.TryParse(id.ToString(), out var parsedDouble))
                            {
                                return parsedDouble;
                            }

                            throw new Exception($"ID值 {id} 不是有效数值，无法转换为double类型");


                        }
                        catch (Exception ex)
                        {
                            // 抛出带明确ID值的异常，定位问题
                            throw new Exception($"ID值 {id} 无法转换为double类型，配置ID={configId}，原因：{ex.Message}");
                        }
                    })
                    .Distinct()
                    .ToList();

                // An empty id list means that either no row changed since the last sync end or
                // every id was null. The log is closed as Completed with zero rows, and Feishu is
                // never contacted.
                if (idList.Count == 0)
                {
                    syncLogController.UpdateSyncMainLog(
                        log.Id,
                        DateTime.Now,
                        0,
                        SyncStatusCategory.Completed,
                        viewName
                    );
                    return;
                }

                // 6. 查询飞书Access Token
                string feishuToken = GetFeishuTenantToken(syncConfig.FeishuAppId, syncConfig.FeishuAppSecret);
                string idFieldName2 = "id"; // SMOM表的业务主键ID
                var bindController = AppRuntime.Service.Resolve<SmomFeishuBindController>();
                // GetListPrimaryKey returns the keys already bound for this configuration name,
                // and the intersection with this run's ids picks the path. For example, ids {1, 2,
                // 3} and bound keys {2, 5} give {2}, so the update-or-insert branch runs for all
                // three rows, not only row 2.
                var primaryKeyList = bindController.GetListPrimaryKey(syncConfig.ConfigName);
                var matchedIdList = idList.Intersect(primaryKeyList).ToList(); // 取交集

                // No changed row has been bound before, so every transformed record goes to
                // batch_create without a binding lookup.
                if (matchedIdList.Count == 0)
                {
                    // The current time fills the leading {2} slot, and the two id lists fill the
                    // other slots through L10nFormat.
                    AppRuntime.Logger.InfoFormat("{2}上传飞书：idList:{0},primaryKeyList{1},".L10nFormat(idList, primaryKeyList, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    // 开启事务（自动管理，出异常自动回滚，成功自动提交）
                    using (var scope = DbAccesserFactory.TransactionScope("MES"))
                    {

                        // One insert log object is shared by every batch of this run.
                        var insertLog = new SmomFeishuApiLog
                        {
                            configId = configId,
                            SyncType = SyncTypeCategory.Scheduled,
                            StartTime = DateTime.Now
                        };

                        // These three values are read in the finally block, so they must hold
                        // their final state before any throw.
                        SyncStatusCategory syncStatus = SyncStatusCategory.Completed;
                        int successCountInRecords = 0;
                        string feishuErrorMsg = string.Empty;
                        try
                        {


                            var feishuRecords = TransformToFeishuFormat(smomViewData, fieldMappings);
                            // If every row was dropped for a missing required field, the list is
                            // empty, and that counts as a completed sync with zero records.
                            if (feishuRecords == null || !feishuRecords.Any())
                            {
                                syncStatus = SyncStatusCategory.Completed;
                                successCountInRecords = 0;
                            }
                            else
                            {
                                // This uses the same 500-record batching as ToFeishuFun but
                                // without a pause; 1200 records give Skip windows starting at 0,
                                // 500 and 1000.
                                int batchSize = 500;
                                int totalRows = feishuRecords.Count;

                                for (int i = 0; i < totalRows; i += batchSize)
                                {
                                    var currentBatch = feishuRecords.Skip(i).Take(batchSize).ToList();
                                    var batchResult = BatchInsertToFeishu(feishuToken, syncConfig.FeishuTableId, syncConfig.FeishuAppToken
                                        , currentBatch, insertLog, syncConfig);

                                    // 校验飞书返回结果
                                    if (batchResult.Code != 0 || !string.Equals(batchResult.Msg, "success", System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        // BatchInsertToFeishu reports failure by its return value,
                                        // so the exception is raised here. It leaves
                                        // scope.Complete uncalled, so the database transaction
                                        // rolls back, while batches Feishu has already created
                                        // stay in the Feishu table.
                                        syncStatus = SyncStatusCategory.Failed;
                                        feishuErrorMsg = $"批次失败：{batchResult.Code} | {batchResult.Msg}";
                                        throw new Exception(feishuErrorMsg); // 触发事务回滚
                                    }

                                    // The count adds the records Feishu reports as created, not
                                    // the size of the batch sent.
                                    successCountInRecords += batchResult.Data?.Records?.Count ?? 0;
                                }
                            }
                            // 全部批次成功时提交事务
                            scope.Complete();
                        }
                        catch (Exception ex)
                        {
                            // This catch also receives the exception thrown just above for a
                            // failed batch. The finally writes only the status and the count; the
                            // rethrown exception then reaches the outer catch, which updates the
                            // same log row again with the full exception text.
                            syncStatus = SyncStatusCategory.Failed;
                            feishuErrorMsg = "系统异常：" + ex.Message;
                            throw new Exception($"飞书同步异常：{ex.Message}", ex); // 触发事务回滚
                        }
                        finally
                        {
                            // 无论成功/失败，都更新同步主日志
                            syncLogController.UpdateSyncMainLog(
                                log.Id,
                                DateTime.Now,
                                successCountInRecords,
                                syncStatus,
                                viewName
                            );
                        }
                    }
                }
                else
                {
                    // Success and Defeat follow only ToFeishuFun's single boolean, so either every
                    // id succeeds or every id fails: 3 ids and a false result record 0 successes
                    // and 3 failures.
                    int Success = 0;
                    int Defeat = 0;
                    string FailureCause = string.Empty;
                    // SynchronizationStatus changes only in the catch, so the log written after
                    // ToFeishuFun says Completed even for a false result; that case shows only in
                    // the success and failure counts of the message, where FailureCause is still
                    // empty.
                    SyncStatusCategory SynchronizationStatus = SyncStatusCategory.Completed;
                    using (var scope = DbAccesserFactory.TransactionScope("MES"))
                    {
                        try
                        {
                            var feishuRecords = TransformToFeishuFormat(smomViewData, fieldMappings); // 全局批量解析

                            List<double> realIds = new List<double>();
                            // realIds is rebuilt row by row, so unlike idList it keeps duplicate
                            // ids, and Success counts rows with an id rather than distinct ids.
                            foreach (DataRow row in smomViewData.Rows)
                            {
                                if (!smomViewData.Columns.Contains(idFieldName2))
                                    continue;
                                var idValue = row[idFieldName2];
                                if (idValue == DBNull.Value || idValue == null)
                                {
                                    continue; // ID为空则跳过
                                }
                                // 兼容所有可能的类型（DateTime/long/int/double/string）
                                if (double.TryParse(idValue.ToString(), out double parsedValue))
                                {
                                    realIds.Add(parsedValue);
                                }

                            }

                            // ToFeishuFun chooses update or insert per record from the bindings of
                            // these ids, so in the example above rows 1 and 3 are inserted and row
                            // 2 is updated.
                            bool result = ToFeishuFun(syncConfig, realIds, fieldMappings,
                                smomViewData, feishuRecords, feishuToken, configId);
                            if (result)
                            {
                                Success = realIds.Count; // 批量同步，成功数为匹配ID总数
                                Defeat = 0;
                            }
                            else
                            {
                                Success = 0;
                                Defeat = realIds.Count;
                            }

                            syncLogController.UpdateSyncMainLog(
                             log.Id,
                             DateTime.Now,
                             Success,
                             SynchronizationStatus,
                             viewName,
                             $"{viewName}（成功{Success}行，失败{Defeat}行，失败原因：{FailureCause}）");
                         
                            // The scope completes only after the log update, so an exception while
                            // writing that log also leaves the transaction uncommitted and goes to
                            // the catch below.
                            scope.Complete();
                        }
                        catch (Exception ex)
                        {
                            // 9. 全局异常处理
                            FailureCause += "批量处理行数据时发生全局异常：" + ex.Message + "; ";
                            SynchronizationStatus = SyncStatusCategory.Failed;


                            // The log row is written as Failed with zero successes here. The
                            // rethrow then reaches the outer catch, which writes the same row once
                            // more with the full exception text.
                            syncLogController.UpdateSyncMainLog(
                    log.Id,
                    DateTime.Now,
                    0,  // 全局异常时成功数保持为0（回滚后数据无效）
                    SyncStatusCategory.Failed,
                    viewName + "（全局异常：" + FailureCause + "）"
                );

                            throw new Exception($"飞书同步（行循环）流程失败，事务已回滚：{ex.Message}", ex);
                        }
                    }
                }



            }
            catch (Exception ex)
            {
                // 异常时更新日志
                failReason = ex.ToString();
                // Every failure above ends up here, including ones already logged, so the main log
                // row finally holds the outermost exception text, and the caller gets a new
                // exception that carries only its message.
                syncLogController.UpdateSyncMainLog(
                    log.Id,
                    DateTime.Now,
                    successCount,
                    SyncStatusCategory.Failed,
                    viewName,
                    failReason
                );
                // 抛出异常让上层接口捕获
                throw new Exception($"同步失败：{ex.Message}");
            }
        }

        #region ===== 飞书接口相关方法 =====
        /// <summary>
        /// 查询飞书表格记录（封装飞书API调用逻辑）
        /// </summary>
        /// <param name="tableId">表格ID</param>
        /// <param name="appToken">应用ID</param>
        /// <param name="filter">最外层筛选条件（支持AND/OR逻辑组合）</param> 
        /// <param name="fieldNames">需要返回的字段名列表（为null时返回全部字段）</param>
        /// <param name="sort">结果排序规则列表（为null时按默认顺序返回）</param>
        /// <param name="viewId">飞书表格视图ID（为null时查询整个表格）</param>
        /// <param name="automaticFields">是否返回自动计算字段（默认false）</param>
        /// <param name="pageSize">单次查询返回数量（1-500，默认20）</param>
        /// <param name="pageToken">分页标记（为null时查询第一页，其他时查询指定页）</param>
        /// <returns>飞书表格查询响应实体</returns>
        public virtual FeishuQueryResponse QueryFeishuTable(
            string tableId,
            string appToken,
            SmomToFeishuSyncService.FeishuSearchFilter filter = null,
            List<string> fieldNames = null,
            List<FeishuSearchSort> sort = null,
            string viewId = null,
            bool automaticFields = false,
            int pageSize = 20,
            string pageToken = null)
        {
            // The token comes from the app id and secret written into this call, not from a sync
            // configuration, so this query and GetAppMeta always run under that one app.
            string accessToken = GetFeishuTenantToken("<FEISHU_APP_ID>", "<FEISHU_APP_SECRET>");
            // Each call builds and disposes its own HttpClient, so the Authorization header added
            // below stays on this request alone.
            using var httpClient = new HttpClient();
            try
            {
                // 1. 构建查询参数（URL+分页参数）
                var queryParams = new List<string>();
                // page_size is sent only when it is positive; a value of 0 or less leaves the page
                // size to Feishu. page_token is URL-escaped, so a call with 500 and token t1
                // yields "?page_size=500&page_token=t1".
                if (pageSize > 0) queryParams.Add($"page_size={pageSize}");
                if (!string.IsNullOrEmpty(pageToken))
                    queryParams.Add($"page_token={Uri.EscapeDataString(pageToken)}");

                string url = $"{FeishuOpenApi.BaseUrl}bitable/v1/apps/{appToken}/tables/{tableId}/records/search" +
                             (queryParams.Count > 0 ? $"?{string.Join("&", queryParams)}" : string.Empty);


                // 3. 构建请求Body（匹配飞书API文档）
                var requestBody = new
                {
                    view_id = viewId,
                    field_names = fieldNames,
                    sort = sort,
                    filter = filter,
                    automatic_fields = automaticFields
                };
                // 4. 序列化Body
                var jsonSerializerSettings = new JsonSerializerSettings
                {
                    ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
                    NullValueHandling = NullValueHandling.Ignore,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                };
                // NullValueHandling.Ignore drops view_id, field_names, sort and filter when they
                // are null, so a call with only the defaults sends just automatic_fields. The
                // camel-case resolver leaves these snake_case names as they are because they
                // already start lowercase.
                string json = JsonConvert.SerializeObject(requestBody, jsonSerializerSettings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                // 5. 添加请求头
                httpClient.DefaultRequestHeaders.Add("Authorization", $"Bearer {accessToken}");

                // 6. 发送POST请求（飞书仅支持POST方式查询）
                HttpResponseMessage response = httpClient.PostAsync(url, content).Result;
                // Blocking on .Result makes this method synchronous. The body is read before the
                // status check so that an HTTP error message can quote it.
                string responseContent = response.Content.ReadAsStringAsync().Result;

                // 7. 校验请求合法性
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception($"飞书查询接口HTTP请求失败！\n请求URL：{url}\nHTTP状态码：{response.StatusCode}\n响应内容：{responseContent}");
                }

                // 8. 解析响应结果
                var feishuResponse = JsonConvert.DeserializeObject<FeishuQueryResponse>(responseContent);
                // A Feishu error can arrive with a successful HTTP status and a non-zero code, so
                // both checks are needed. Either failure, and any other exception, is rethrown
                // wrapped, with the original as inner exception.
                if (feishuResponse == null || feishuResponse.code != 0)
                {
                    throw new Exception($"飞书查询接口返回错误！响应：{responseContent}");
                }

                return feishuResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"查询飞书表格失败：{ex.Message}", ex);
            }
        }

        /// <summary>
        /// 保存飞书表格记录
        /// </summary>
        public virtual void SaveFeishuRecords(string appToken, string tableId, string viewId, List<SmomToFeishuSyncService.FeishuRecordWithId> records)
        {
            // A null list is treated as empty, which marks every stored record of this table
            // configuration as deleted below.
            if (records == null) records = new List<SmomToFeishuSyncService.FeishuRecordWithId>();
            // 1) 获取或创建表配置
            var configController = (FeishuTableConfigController)AppRuntime.Service.Resolve<FeishuTableConfigController>();
            // GetOrCreateConfig ties the records to one app token, table and view, and its Id
            // scopes both the lookup of stored rows and the new inserts.
            FeishuTableConfig config = configController.GetOrCreateConfig(appToken, tableId, viewId, null);

            // 2) 获取已存在的数据库记录（用于判断是否是更新）
            EntityList<FeishuTableRecord> existingDbRecords = (EntityList<FeishuTableRecord>)CYVIVO.Domain.DB.Query<FeishuTableRecord>()
                .Where(r => r.TableConfigId == config.Id)
                .ToList();
            // Stored rows are keyed by Feishu record_id, with null ids under the empty key; two
            // stored rows with the same id, or two with a null id, make ToDictionary throw.
            var existingByRecordId = existingDbRecords.Cast<FeishuTableRecord>().ToDictionary(r => r.RecordId ?? string.Empty, r => r);

            // 3) 找到需要删除的旧记录（在数据库中存在但不在本次返回中）
            HashSet<string> returnedIds = new HashSet<string>();
            foreach (var r in records)
            {
                if (!string.IsNullOrEmpty(r.RecordId)) returnedIds.Add(r.RecordId);
            }

            int inserted = 0, updated = 0, skipped = 0, markedDeleted = 0;

            // 删除数据库中存在但本次未返回的记录
            foreach (var kv in existingByRecordId)
            {
                // A stored record absent from this download is deleted by setting
                // PersistenceStatus to Deleted and saving it; a stored row under the empty key is
                // never deleted this way.
                if (!string.IsNullOrEmpty(kv.Key) && !returnedIds.Contains(kv.Key))
                {
                    kv.Value.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.Deleted; // 标记为删除并保存
                    CYVIVO.Domain.RepositoryFactory.Save(kv.Value);
                    markedDeleted++;
                }
            }

            // 4) 逐条处理（Insert or Update）
            foreach (var rec in records)
            {
                var recordId = rec.RecordId ?? string.Empty;
                // Both timestamps are Feishu's millisecond values and are compared as plain
                // numbers.
                var incomingModified = rec.LastModifiedTime; // incoming timestamp (ms)

                if (existingByRecordId.TryGetValue(recordId, out var existing))
                {
                    // 判断是否需要更新（比较修改时间）
                    var existingModified = existing.ModifiedTime;
                    // An incoming change time that is not newer skips the record: stored 1000 and
                    // incoming 1000 skip, while incoming 1001 updates. When either side has no
                    // time, the record is always rewritten.
                    if (incomingModified.HasValue && existingModified.HasValue && incomingModified.Value <= existingModified.Value)
                    {
                        skipped++;
                        continue;
                    }

                    // UPDATE existing record & replace fields
                    existing.SyncTime = DateTime.Now;
                    existing.CreatedById = rec.CreatedBy?.Id;
                    existing.CreatedByName = rec.CreatedBy?.Name;
                    existing.CreatedByEmail = rec.CreatedBy?.Email;
                    existing.CreatedTime = rec.CreatedTime;
                    existing.ModifiedById = rec.LastModifiedBy?.Id;
                    existing.ModifiedByName = rec.LastModifiedBy?.Name;
                    existing.ModifiedByEmail = rec.LastModifiedBy?.Email;
                    existing.ModifiedTime = rec.LastModifiedTime;

                    // replace field values
                    existing.FieldValues.Clear();
                    // FieldValues was cleared first, so the record keeps only the fields of this
                    // download. DisplayOrder follows the dictionary's enumeration order, starting
                    // at 0.
                    if (rec.Fields != null)
                    {
                        int order = 0;
                        foreach (var fv in rec.Fields)
                        {
                            var fieldValue = CreateFieldValue(fv.Key, fv.Value);
                            fieldValue.DisplayOrder = order++;
                            existing.FieldValues.Add(fieldValue);
                        }
                    }

                    // Each record is written with its own Save call, one call per updated,
                    // inserted or deleted row.
                    CYVIVO.Domain.RepositoryFactory.Save(existing);
                    updated++;
                }
                else
                {
                    // INSERT new record
                    var newRecord = new FeishuTableRecord
                    {
                        TableConfigId = config.Id,
                        RecordId = rec.RecordId,
                        SyncTime = DateTime.Now,
                        CreatedById = rec.CreatedBy?.Id,
                        CreatedByName = rec.CreatedBy?.Name,
                        CreatedByEmail = rec.CreatedBy?.Email,
                        CreatedTime = rec.CreatedTime,
                        ModifiedById = rec.LastModifiedBy?.Id,
                        ModifiedByName = rec.LastModifiedBy?.Name,
                        ModifiedByEmail = rec.LastModifiedBy?.Email,
                        ModifiedTime = rec.LastModifiedTime
                    };

                    // New records get the same field conversion and ordering as updated ones.
                    if (rec.Fields != null)
                    {
                        int order = 0;
                        foreach (var fv in rec.Fields)
                        {
                            var fieldValue = CreateFieldValue(fv.Key, fv.Value);
                            fieldValue.DisplayOrder = order++;
                            newRecord.FieldValues.Add(fieldValue);
                        }
                    }

                    CYVIVO.Domain.RepositoryFactory.Save(newRecord);
                    inserted++;
                }
            }
        }

        /// <summary>
        /// 创建字段值实体
        /// </summary>
        private FeishuTableFieldValue CreateFieldValue(string fieldName, object fieldValue)
        {
            var feishuFieldValue = new FeishuTableFieldValue
            {
                FieldName = fieldName
            };

            // Null is stored as an empty string with type "null", which keeps it apart from an
            // empty text value, stored as the two-character JSON string of quotes.
            if (fieldValue == null)
            {
                feishuFieldValue.FieldValue = string.Empty;
                feishuFieldValue.FieldType = "null";
            }
            else
            {
                // The value is stored as JSON text, not as raw text: the string abc becomes "abc"
                // with its quotes, 12 stays 12, and an array keeps its brackets.
                var jsonValue = JsonConvert.SerializeObject(fieldValue);
                feishuFieldValue.FieldValue = jsonValue;

                // Json.NET gives dictionary values typed as object back as primitives such as
                // long, double, bool and string, or as JArray and JObject for nested content,
                // which is what these type checks follow.
                if (fieldValue is Newtonsoft.Json.Linq.JArray)
                {
                    feishuFieldValue.FieldType = "array";
                }
                else if (fieldValue is long || fieldValue is double || fieldValue is int || (fieldValue is Newtonsoft.Json.Linq.JValue jv && jv.Type == Newtonsoft.Json.Linq.JTokenType.Integer))
                {
                    // A JObject, a string and a JValue that is not an integer all fall through to
                    // text.
                    feishuFieldValue.FieldType = "number";
                }
                else if (fieldValue is bool)
                {
                    feishuFieldValue.FieldType = "boolean";
                }
                else
                {
                    feishuFieldValue.FieldType = "text";
                }
            }

            return feishuFieldValue;
        }

        /// <summary>
        /// 下载并保存飞书表格记录（完整下载所有页，保存到数据库）
        /// </summary>
        /// <param name="appToken">飞书应用ID</param>
        /// <param name="tableId">表格ID</param>
        /// <param name="viewId">表格视图ID</param>
        /// <returns>下载并保存的记录总数</returns>
        public virtual int DownloadAndSaveFeishuRecords(string appToken, string tableId, string viewId)
        {
            // Both identifiers go into the request URL, so an empty one is refused before the
            // token is fetched.
            if (string.IsNullOrEmpty(appToken))
                throw new Exception("飞书应用Token(appToken)不能为空");
            if (string.IsNullOrEmpty(tableId))
                throw new Exception("飞书表格ID(tableId)不能为空");

            // All pages are gathered before anything is saved, because SaveFeishuRecords deletes
            // stored records missing from the list it is given; saving page by page would delete
            // the records of the other pages.
            var allRecords = new List<SmomToFeishuSyncService.FeishuRecordWithId>();
            string currentPageToken = null;
            SmomToFeishuSyncService.FeishuQueryResponse? response = null;

            // 循环下载所有页
            do
            {
                // 调用QueryFeishuTable下载一页数据
                response = QueryFeishuTable(tableId, appToken, null, null, null, viewId, true, 500, currentPageToken);

                // 添加本页所有记录到集合
                if (response?.data?.Items != null && response.data.Items.Count > 0)
                {
                    // QueryFeishuTable throws on any failed page, so nothing is saved unless every
                    // page loads. The loop stops when Feishu reports no more pages or returns an
                    // empty token; at 500 per page, 1200 records take three requests.
                    allRecords.AddRange(response.data.Items);
                }

                // 获取下一页token
                currentPageToken = response?.data?.PageToken;
            } while (response?.data != null && response.data.HasMore && !string.IsNullOrEmpty(currentPageToken));

            // 保存所有下载的记录到数据库
            SaveFeishuRecords(appToken, tableId, viewId, allRecords);

            // The count covers every downloaded record, including those SaveFeishuRecords skipped
            // as unchanged.
            return allRecords.Count;
        }

        /// <summary>
        /// 批量更新飞书多维表格记录
        /// </summary>
        /// <param name="accessToken">飞书访问令牌</param>
        /// <param name="tableId">表格ID</param>
        /// <param name="appToken">应用ID</param>
        /// <param name="records">待更新的记录列表（包含record_id和fields）</param>
        /// <param name="log">接口日志实体</param>
        /// <param name="syncConfig">同步配置</param>
        /// <returns>飞书批量更新接口的响应结果</returns>
        /// <exception cref="Exception">请求失败、接口返回错误时抛出异常</exception>
        public virtual FeishuBatchCreateResponse BatchUpdateFeishuTable(
           string accessToken,
           string tableId,
           string appToken,
           List<FeishuUpdateRecord> records, SmomFeishuApiLog log, SmomFeishuSyncConfig syncConfig)
        {
            // An empty batch returns null without a request or a log entry; ToFeishuFun treats
            // null as failure but never passes an empty batch.
            if (records == null || records.Count == 0) return null;

            using var httpClient = new HttpClient();
            // json is declared outside the try so that the catch can log and quote the request
            // even when the failure comes after serialization.
            string json = string.Empty; // 初始化变量，避免空引用
            SmomFeishuSyncLogController syncLogController = AppRuntime.Service
                .Resolve<SmomFeishuSyncLogController>();
            try
            {
                var requestBody = new
                {
                    records = records
                };
                // The resolver camel-cases the anonymous records member and leaves
                // FeishuUpdateRecord's lowercase record_id and fields as they are.
                var jsonSerializerSettings = new JsonSerializerSettings
                {
                    ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                };
                // 序列化请求体
                json = JsonConvert.SerializeObject(requestBody, jsonSerializerSettings);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                // 设置请求头
                httpClient.DefaultRequestHeaders.Add("Authorization", $"Bearer {accessToken}");


                // 构建接口URL
                string url = $"{FeishuOpenApi.BaseUrl}bitable/v1/apps/{appToken}/tables/{tableId}/records/batch_update";

                // 发送请求
                HttpResponseMessage response = httpClient.PostAsync(url, content).Result;
                string responseContent = response.Content.ReadAsStringAsync().Result;

                // 处理请求响应
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(
                        $"飞书批量更新接口HTTP请求失败！\n请求URL：{url}\nHTTP状态码：{response.StatusCode}\n响应内容：{responseContent}");
                }

                // 反序列化响应结果
                var result = JsonConvert.DeserializeObject<FeishuBatchCreateResponse>(responseContent);
                // The check works in two steps, HTTP status first and then Feishu's code in the
                // body; both failures throw into the catch below.
                if (result == null || result.Code != 0)
                {
                    throw new Exception($"飞书批量更新接口返回错误！响应：{responseContent}");
                }

                // 批量更新成功后，将记录添加到绑定关系表
                var bindController = AppRuntime.Service.Resolve<SmomFeishuBindController>();

                // Updated records are also passed to InsertSmomFeishuBind, the same call that runs
                // after inserts.
                if (result.Data?.Records != null && result.Data.Records.Count > 0)
                {
                    bindController.InsertSmomFeishuBind(
                           result.Data.Records,
                           syncConfig.Id,
                        syncConfig.ConfigName);
                }

                 

                // 8. 记录成功日志（单条，传入最大长度10000）
                log.RequestBody = TruncateText(json, 10000);
                log.ResponseBody = TruncateText(responseContent, 10000);
                log.RequestStatus = SuccessFaildCategory.Success;
                log.EndTime = DateTime.Now;
                log.InterfaceType = syncConfig.ConfigName;
                log.OperaStatus = OperationStatusCategory.Update;
                // The success entry is written only after the binding insert, so an exception from
                // the binding lands in the catch and is logged as a failed update even though
                // Feishu accepted the batch.
                syncLogController.AddSmomFeishuApiLog(log);



                return result;
            }
            catch (Exception ex)
            {
                // Every failure above passes through here, so each failed update writes one Failed
                // log entry before the exception, with the request JSON in its message, goes back
                // to ToFeishuFun.
                log.ResponseBody = TruncateText(ex.Message, 10000);
                log.RequestBody = TruncateText(json, 10000); // 匹配RequestTextLong最大长度
                log.ErrorMsg = ex.Message;
                log.RequestStatus = SuccessFaildCategory.Failed;
                log.InterfaceType = syncConfig.ConfigName;
                log.OperaStatus = OperationStatusCategory.Update;
                syncLogController.AddSmomFeishuApiLog(log);

                // 6. 抛出异常
                throw new Exception($"飞书批量更新数据失败！\n核心异常：{ex.Message}\n请求JSON：{json}", ex);
            }
        }

        /// <summary>
        /// 辅助方法：截断超长文本（避免超出数据库字段长度）
        /// </summary>
        /// <param name="text">待截断的文本</param>
        /// <param name="maxLength">最大长度（默认10000，匹配RequestTextLong/ResponseTextLong）</param>
        /// <returns>截断后的文本</returns>
        private string TruncateText(string text, int maxLength = 10000)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            // Text longer than the limit keeps its first maxLength characters plus "...": 10005
            // characters become 10000 plus three dots, 10003 in all. Null or empty text gives an
            // empty string.
            return text.Length > maxLength ? text.Substring(0, maxLength) + "..." : text;
        }

        /// <summary>
        /// 批量获取飞书多维表格记录（每次最多100条）
        /// </summary>
        /// <param name="accessToken">飞书访问令牌</param>
        /// <param name="tableId">表格ID</param>
        /// <param name="appToken">应用ID</param>
        /// <param name="recordIds">要查询的记录ID列表（最多100条）</param>
        /// <param name="configName">配置名称</param>
        /// <returns>批量查询响应</returns>
        public virtual BatchQueryGetResponse BatchGetFeishuRecords(
            string accessToken,
            string tableId,
            string appToken,
            List<string> recordIds, string configName)
        {
            // 校验入参
            if (recordIds == null || recordIds.Count == 0 || recordIds.Count > 100)
                throw new ArgumentException("record_ids不能为空且最多支持100条记录");

            // Nothing in this method catches and no log is written. A transport failure throws to
            // the caller, the HTTP status is not checked, and whatever the body parses to is
            // returned; ToFeishuFun treats a null result or a non-zero code as a reason to keep
            // the ids on the update path.
            using var httpClient = new HttpClient();
            string requestBodyJson = string.Empty;
            SmomFeishuSyncLogController syncLogController = AppRuntime.Service
                .Resolve<SmomFeishuSyncLogController>();

            // ToFeishuFun reads only record_id from the records this request returns.
            var requestBody = new
            {
                record_ids = recordIds, // 要查询的记录ID列表
                user_id_type = "open_id", // 用户ID类型
                with_shared_url = true, // 返回共享URL
                automatic_fields = true // 返回自动计算字段
            };



            var jsonSerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            requestBodyJson = JsonConvert.SerializeObject(requestBody, jsonSerializerSettings);


            var content = new StringContent(requestBodyJson, Encoding.UTF8, "application/json");

            httpClient.DefaultRequestHeaders.Add("Authorization", $"Bearer {accessToken}");

            string url =
                $"{FeishuOpenApi.BaseUrl}bitable/v1/apps/{appToken}/tables/{tableId}/records/batch_get";

            // 发送POST请求
            HttpResponseMessage response = httpClient.PostAsync(url, content).Result;
            string responseContent = response.Content.ReadAsStringAsync().Result;


            // 解析响应
            var result = JsonConvert.DeserializeObject<BatchQueryGetResponse>(responseContent);

            return result;
        }

        /// <summary>
        /// 转换Smom数据为飞书新增格式（解析Smom表数据为批量新增飞书对应数据）
        /// </summary>
        /// <param name="smomData">SMOM查询数据</param>
        /// <param name="mappings">字段映射</param>
        /// <returns>飞书格式数据</returns>
        public virtual List<FeishuRecord> TransformToFeishuFormat(DataTable smomData, EntityList<SmomFeishuFieldMapping> mappings)
        {
            // Rows come out in table order, with one record per row that has every required value;
            // a mapped SourceField missing from the table makes the row indexer throw and ends the
            // whole transform.
            var feishuRecords = new List<FeishuRecord>();
            foreach (DataRow row in smomData.Rows)
            {
                var fields = new Dictionary<string, object>();
                foreach (var mapping in mappings)
                {
                    // DBNull becomes null so that the required check and ConvertToFeishuType both
                    // see a single kind of empty value.
                    var smomValue = row[mapping.SourceField] == DBNull.Value ? null : row[mapping.SourceField];
                    if (smomValue == null && mapping.IsRequired == IsRequiredCategory.Yes)
                    {
                        // Setting fields to null drops the whole row, not just the field. With
                        // mappings code (required) and remark (optional), a row with an empty code
                        // yields no record, while one with an empty remark yields a record whose
                        // remark is DBNull.Value.
                        fields = null;
                        break;
                    }

                    // 按字段类型转换
                    var feishuValue = ConvertToFeishuType(smomValue, mapping.FieldType);
                    // Dictionary.Add throws if two mappings share a TargetField, so target names
                    // must be unique within a configuration.
                    fields.Add(mapping.TargetField, feishuValue ?? DBNull.Value);
                }
                if (fields != null)
                {
                    feishuRecords.Add(new FeishuRecord { Fields = fields });
                }
            }

            return feishuRecords;
        }

        /// <summary>
        /// 将Smom数据转换为飞书「批量更新」接口要求的格式
        /// </summary>
        /// <param name="smomData">SMOM查询的视图数据</param>
        /// <param name="mappings">字段映射关系</param>
        /// <param name="feishuRecordId">要更新的飞书记录ID（唯一标识）</param>
        /// <returns>飞书更新格式的记录列表</returns>
        public virtual List<FeishuUpdateRecord> TransformToFeishuUpdateFormat(
            DataTable smomData,
            EntityList<SmomFeishuFieldMapping> mappings,
            string feishuRecordId)
        {
            // Every row is given the same feishuRecordId, so a one-row table yields at most one
            // update, and a table with several rows yields several updates of the same Feishu
            // record.
            var updateRecords = new List<FeishuUpdateRecord>();

            // 入参校验
            if (smomData == null || smomData.Rows.Count == 0 || mappings.Count == 0 || string.IsNullOrEmpty(feishuRecordId))
            {
                return updateRecords;
            }

            // 遍历Smom数据行，按字段映射转换为飞书更新格式
            foreach (DataRow row in smomData.Rows)
            {
                var updateFields = new Dictionary<string, object>();
                bool hasRequiredMissing = false;

                foreach (var mapping in mappings)
                {
                    // 处理空值（和插入逻辑保持一致）
                    var smomValue = row[mapping.SourceField] == DBNull.Value ? null : row[mapping.SourceField];
                    if (smomValue == null && mapping.IsRequired == CYVIVO.FeiShu.Trancefer.Category.IsRequiredCategory.Yes)
                    {
                        // Same required-field rule as TransformToFeishuFormat: one missing
                        // required value skips the whole row.
                        hasRequiredMissing = true;
                        break;
                    }

                    // 类型转换（复用原有方法）
                    var feishuValue = ConvertToFeishuType(smomValue, mapping.FieldType);
                    updateFields.Add(mapping.TargetField, feishuValue ?? DBNull.Value);
                }

                // 必填字段缺失则跳过当前行
                if (hasRequiredMissing)
                    continue;

                // 添加到更新列表（只有fields非空时才添加）
                if (updateFields.Count > 0)
                {
                    // updateFields can be empty only when mappings is empty, which the guard above
                    // already rules out, so every row that is not skipped is added.
                    updateRecords.Add(new FeishuUpdateRecord
                    {
                        record_id = feishuRecordId, // 核心：飞书的唯一ID，不能为空
                        fields = updateFields
                    });
                }
            }

            return updateRecords;
        }

        /// <summary>
        /// 获取飞书应用租户访问令牌（核心封装方法，支持自定义应用ID和密钥）
        /// </summary>
        /// <param name="appId">飞书应用ID</param>
        /// <param name="appSecret">飞书应用密钥</param>
        /// <returns>应用租户访问令牌</returns>
        public virtual string GetFeishuTenantToken(string appId, string appSecret)
        {
            // 通过AppRuntime.Service服务定位器获取飞书OAuth2服务组件
            var fsServiceToken = AppRuntime.Service.Resolve<Oauth2RequestServiceFeiShu>();
            // 调用核心方法获取租户令牌
            string token = fsServiceToken.GetFeishuTenantTokenFun(appId, appSecret);

            // Each sync run fetches the token once and passes the same value to all of its batch
            // requests.
            return token;
        }
        #endregion
        /// <summary>
        /// Both public sync entry points check the result for null and throw with the configuration
        /// id.
        /// </summary>
        private SmomFeishuSyncConfig GetSyncConfig(long configId)
        {
            // 解析依赖服务
            var syncConfigController = AppRuntime.Service.Resolve<SmomFeiShuController>();
            return syncConfigController.getSmomFeishuSyncConfig(configId);
        }

        /// <summary>
        /// TransformToFeishuFormat adds target fields in the order of this list and stops a row at
        /// the first missing required value.
        /// </summary>
        public virtual EntityList<SmomFeishuFieldMapping> GetFieldMappings(long configId)
        {
            // 解析依赖服务
            var fieldMappingController = AppRuntime.Service.Resolve<SmomFeishuFieldMappingController>();
            return fieldMappingController.GetSmomFeishuFieldMappingList(configId);
        }

        /// <summary>
        /// 查询SMOM视图数据（按上次同步结束时间增量查询）
        /// </summary>
        private DataTable QuerySmomViewData(SmomFeishuSyncConfig syncConfig)
        {
            // 解析器依赖注入
            var syncLogController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();

            // 1. 构建查询SQL
            if (string.IsNullOrEmpty(syncConfig.ViewName))
                throw new Exception("同步配置中未设置SMOM视图名称");

            string viewName = syncConfig.ViewName.Trim();


            // Without an earlier sync log for this view the lower bound is the current time, so a
            // first run finds only rows whose UPDATE_DATE is later than the moment of the query.
            DateTime? queryEndTime = DateTime.Now; // 无记录时从当前时间开始

            // The newest log for the view sets the window, and its SyncEndTime becomes the
            // exclusive lower bound for UPDATE_DATE.
            var viewLog = syncLogController.GetNewsSyncLogByViewName(viewName);

            if (viewLog != null && viewLog.SyncEndTime != null)
            {
                queryEndTime = viewLog.SyncEndTime.Value;
            }


            // The bound is written as text in a fixed 24-hour format and read back with TO_DATE
            // and the matching mask; seconds are kept and fractions of a second are dropped.
            string paramValue = queryEndTime?.ToString("yyyy-MM-dd HH:mm:ss");
            string sql = $"SELECT * FROM {viewName} WHERE UPDATE_DATE > TO_DATE('{paramValue}', 'YYYY-MM-DD HH24:MI:SS')";

            // 2. 安全校验：防止SQL注入（仅允许字母、数字、下划线）
            if (!Regex.IsMatch(viewName, @"^[a-zA-Z0-9_]+$"))
            {
                throw new Exception($"非法的视图名：{viewName}，仅允许字母、数字、下划线");
            }
            // 7. 执行查询并填充DataTable
            DataTable resultTable = new DataTable();

            // The connection uses the same MES name as the real-time query and is closed by the
            // using block even when the query fails.
            using (var dbAccesser = DbAccesserFactory.Create("MES"))
            {
                try
                {
                    // 执行SQL并加载数据
                    using (var dataReader = dbAccesser.ExecuteReader(sql))
                    {
                        resultTable.Load(dataReader);
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the real-time query, this rethrow keeps the inner exception and adds
                    // the SQL and the bound to the message.
                    throw new Exception($"查询视图{viewName}失败：{ex.Message}\n执行SQL：{sql}\n参数值：{paramValue}", ex);
                }
            }



            return resultTable;
        }

        /// <summary>
        /// 转换飞书字段类型（简化版）
        /// </summary>
        private object ConvertToFeishuType(object value, FieldTypeCategory? fieldType)
        {
            // Null passes through unchanged so that the caller can store DBNull.Value in its
            // place.
            if (value == null) return null!;

            // Number turns 12 or the string "12.5" into a decimal under the current culture, and
            // Date keeps minutes and drops seconds. A value that cannot convert throws and ends
            // the transform for every row, while any other or null field type passes the value on
            // unchanged.
            return fieldType switch
            {
                FieldTypeCategory.Text => value.ToString(),
                FieldTypeCategory.Number => Convert.ToDecimal(value),
                FieldTypeCategory.Date => Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm"), // 飞书日期格式
                FieldTypeCategory.Bool => Convert.ToBoolean(value),
                _ => value
            };
        }

        /// <summary>
        /// 批量插入数据到飞书多维表格
        /// </summary>
        private FeishuBatchCreateResponse BatchInsertToFeishu(string accessToken, string tableId, string appToken, List<FeishuRecord> records, SmomFeishuApiLog log, SmomFeishuSyncConfig syncConfig)
        {
            // 校验：是否有需要插入的数据（业务校验，非系统异常，提前返回成功）
            if (records == null || records.Count == 0)
            {
                // 补充空数据日志（保持日志完整性）
                string emptyDataMsg = "待插入飞书的记录列表为空，无需执行插入操作（操作成功）";
                // An empty batch is logged as a success and answered with a Code 0, "success"
                // response that holds no records, so callers count it as passed without a request
                // being sent.
                log.ResponseBody = TruncateText(emptyDataMsg, 10000);
                log.RequestBody = string.Empty;
                log.RequestStatus = SuccessFaildCategory.Success;
                log.EndTime = DateTime.Now;
                log.InterfaceType = syncConfig.ConfigName;
                log.OperaStatus = OperationStatusCategory.Add;

                var emptyDataLogController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();
                emptyDataLogController.AddSmomFeishuApiLog(log);


                return new CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto.FeishuBatchCreateResponse
                {
                    Code = 0,
                    Msg = "success",
                    Data = new CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto.FeishuBatchCreateData
                    {
                        Records = new List<CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto.FeishuCreateRecordInfo>()
                    }
                };
            }

            // 校验：飞书TOKEN是否为空（核心业务校验）
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                string tokenEmptyMsg = "飞书访问令牌(accessToken)不能为空";
                // A missing token, table id or app token fails before any request; it is logged
                // through BuildFailResponse, which always returns a non-zero Code.
                return BuildFailResponse(log, syncConfig, tokenEmptyMsg, null, null);
            }

            // 校验：表格ID/应用ID是否为空（核心配置校验）
            if (string.IsNullOrWhiteSpace(tableId))
            {
                string tableIdEmptyMsg = "飞书表格ID(tableId)不能为空";
                return BuildFailResponse(log, syncConfig, tableIdEmptyMsg, null, null);
            }
            if (string.IsNullOrWhiteSpace(appToken))
            {
                string appTokenEmptyMsg = "飞书应用Token(appToken)不能为空";
                return BuildFailResponse(log, syncConfig, appTokenEmptyMsg, null, null);
            }




            using var httpClient = new HttpClient();
            // requestJson and url are set before the try so that the catch can include them in its
            // message.
            string requestJson = string.Empty; // 保存请求JSON，失败时也返回
            string url = $"{FeishuOpenApi.BaseUrl}bitable/v1/apps/{appToken}/tables/{tableId}/records/batch_create";

            // 解析器依赖注入
            var syncLogController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();
            try
            {
                // 1. 构建请求体
                var requestBody = new
                {
                    records = records
                };

                var jsonSerializerSettings = new JsonSerializerSettings
                {
                    ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                };
                requestJson = JsonConvert.SerializeObject(requestBody, jsonSerializerSettings);
                var content = new StringContent(requestJson, Encoding.UTF8, "application/json");

                // 2. 发送请求
                httpClient.DefaultRequestHeaders.Add("Authorization", $"Bearer {accessToken}");

                // Blocking on .Result keeps the method synchronous; the body is read before the
                // status check so the failure message can quote it.
                HttpResponseMessage response = httpClient.PostAsync(url, content).Result;
                string responseContent = response.Content.ReadAsStringAsync().Result;

                // 3. 解析飞书响应（核心成功/失败判断逻辑）
                if (!response.IsSuccessStatusCode)
                {
                    string httpFailMsg = $"飞书接口HTTP请求失败！\n请求URL：{url}\nHTTP状态码：{response.StatusCode}\n响应内容：{responseContent}";
                    return BuildFailResponse(log, syncConfig, httpFailMsg, requestJson, null);
                }

                var result = JsonConvert.DeserializeObject<CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto.FeishuBatchCreateResponse>(responseContent);
                if (result == null)
                {
                    string emptyResponseMsg = $"飞书接口响应解析为空！请求JSON：{requestJson}，响应JSON：{responseContent}";
                    return BuildFailResponse(log, syncConfig, emptyResponseMsg, requestJson, null);
                }

                // 核心：业务层面飞书返回错误（无异常，仅业务失败）
                if (result.Code != 0 || result.Msg?.ToLower() != "success")
                {
                    // Feishu's msg must also read success, ignoring case. A zero code with any
                    // other message still counts as a failure, and the parsed result goes to
                    // BuildFailResponse, which turns its zero Code into -1.
                    string businessFailMsg = $"飞书接口返回业务失败！\n错误码：{result.Code}\n错误信息：{result.Msg}\n请求URL：{url}\n请求JSON：{requestJson}";
                    return BuildFailResponse(log, syncConfig, businessFailMsg, requestJson, result);
                }

                // 批量插入成功后，将记录添加到绑定关系表
                var bindController = AppRuntime.Service.Resolve<SmomFeishuBindController>();

                if (result.Data?.Records != null && result.Data.Records.Count > 0)
                {
                    // The created records, each with its new Feishu record_id, are written to the
                    // binding table, and this is what lets ToFeishuFun send them to batch_update
                    // on a later run.
                    bindController.InsertSmomFeishuBind(
                  result.Data.Records,
                  syncConfig.Id,
                  syncConfig.ConfigName);
                }



                // 解析成功(记录日志)
                log.ResponseBody = TruncateText(responseContent, 10000);
                log.RequestBody = TruncateText(requestJson, 10000);
                log.RequestStatus = SuccessFaildCategory.Success;
                log.EndTime = DateTime.Now;
                log.InterfaceType = syncConfig.ConfigName;
                log.OperaStatus = OperationStatusCategory.Add;
                // A throw from the binding insert or from this log write lands in the catch below,
                // which logs a second, failed entry and returns a failure response even though
                // Feishu created the records.
                syncLogController.AddSmomFeishuApiLog(log);
                return result;
            }
            catch (Exception ex)
            {
                // 异常场景（HTTP请求异常、序列化/反序列化异常、日志写入异常）
                string generalExMsg = $"飞书批量插入数据失败！\n核心异常：{ex.Message}\n请求JSON：{requestJson}\n请求URL：{url}";
                // Exceptions are turned into a failure response rather than rethrown, which is why
                // every caller has to check Code.
                return BuildFailResponse(log, syncConfig, generalExMsg, requestJson, null);
            }
        }

        /// <summary>
        /// 统一构建失败响应+写入日志（避免重复代码）
        /// </summary>
        /// <param name="log">日志实体</param>
        /// <param name="syncConfig">同步配置</param>
        /// <param name="failMsg">失败原因</param>
        /// <param name="requestJson">请求JSON</param>
        /// <param name="feishuResponse">飞书返回结果（业务失败时传）</param>
        /// <returns>飞书批量创建响应（失败）</returns>
        private CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto.FeishuBatchCreateResponse BuildFailResponse(
            SmomFeishuApiLog log,
            SmomFeishuSyncConfig syncConfig,
            string failMsg,
            string requestJson,
            CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto.FeishuBatchCreateResponse feishuResponse = null)
        {
            var syncLogController = AppRuntime.Service.Resolve<SmomFeishuSyncLogController>();

            // 补充日志字段
            log.ResponseBody = failMsg;
            // A null request is logged as an empty string; the failure text is stored in both
            // ResponseBody and ErrorMsg.
            log.RequestBody = requestJson ?? string.Empty;
            log.ErrorMsg = failMsg;
            log.RequestStatus = SuccessFaildCategory.Failed;
            log.EndTime = DateTime.Now;
            log.InterfaceType = syncConfig.ConfigName;
            log.OperaStatus = OperationStatusCategory.Add;
            syncLogController.AddSmomFeishuApiLog(log);

            // 构建统一的失败响应（若飞书返回为空则初始化基础对象）
            var failResponse = feishuResponse ?? new CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto.FeishuBatchCreateResponse();
            // A zero Code becomes -1 so a failure never reads as success, while a real Feishu
            // error code such as 5 is kept. Msg is always replaced by the failure text, which also
            // fails the "success" check in scheduledFunc.
            failResponse.Code = failResponse.Code == 0 ? -1 : failResponse.Code;
            failResponse.Msg = failMsg; // 统一使用失败原因
            // Data is never null after this line, so callers can read Data.Records without a
            // further null check.
            failResponse.Data = failResponse.Data ?? new CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto.FeishuBatchCreateData
            {
                Records = new List<CYVIVO.FeiShu.Trancefer.Dto.BatchInsertResDto.FeishuCreateRecordInfo>()
            };
            return failResponse;
        }

        /// <summary>
        /// 查询飞书多维表格应用元数据
        /// </summary>
        public virtual FeishuAppMetaResponse GetAppMeta(string appToken)
        {
            // 校验：应用ID是否为空（核心配置校验）
            if (string.IsNullOrEmpty(appToken))
                throw new Exception("飞书应用Token(appToken)不能为空");

            // 自动获取飞书访问令牌（和查询逻辑一致）
            string accessToken = GetFeishuTenantToken("<FEISHU_APP_ID>", "<FEISHU_APP_SECRET>");

            // 构建飞书应用元数据查询接口URL
            string url = $"{FeishuOpenApi.BaseUrl}bitable/v1/apps/{appToken}";

            // Same credentials and error handling as QueryFeishuTable, but sent as a GET without a
            // body.
            using var httpClient = new HttpClient();
            try
            {
                // 设置授权头
                httpClient.DefaultRequestHeaders.Add("Authorization", $"Bearer {accessToken}");

                // 发送GET请求（飞书应用元数据仅支持GET方式）
                HttpResponseMessage response = httpClient.GetAsync(url).Result;
                string responseContent = response.Content.ReadAsStringAsync().Result;

                // 校验HTTP请求状态
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception($"获取飞书表格元数据HTTP请求失败！\n请求URL：{url}\nHTTP状态码：{response.StatusCode}\n响应内容：{responseContent}");
                }

                // 反序列化响应结果
                var feishuResponse = JsonConvert.DeserializeObject<FeishuAppMetaResponse>(responseContent);
                // As with the search call, a successful HTTP status is not enough, and the code in
                // the body must also be 0.
                if (feishuResponse == null || feishuResponse.Code != 0)
                {
                    throw new Exception($"获取飞书表格元数据接口返回错误！响应：{responseContent}");
                }

                return feishuResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"获取飞书表格元数据失败：{ex.Message}", ex);
            }
        }
    }
}
