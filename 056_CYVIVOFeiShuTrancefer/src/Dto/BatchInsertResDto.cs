/*
 * Classes that Newtonsoft.Json fills from a batch record-create response, nested as response,
 * data, a list of created records, and each record's fields; the outer class only groups them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYVIVO.FeiShu.Trancefer.Dto
{
    public class BatchInsertResDto
    {
        public BatchInsertResDto() { }

        #region feishu响应展示
        //feishu响应类
        public class FeishuBatchCreateResponse
        {
            [JsonProperty("code")]
            public int Code { get; set; }
            [JsonProperty("msg")]
            public string Msg { get; set; }
            [JsonProperty("data")]
            public FeishuBatchCreateData Data { get; set; }
        }
        public class FeishuBatchCreateData
        {
            [JsonProperty("records")]
            public List<FeishuCreateRecordInfo> Records { get; set; }
        }
        public class FeishuCreateRecordInfo
        {
            [JsonProperty("fields")]
            public FeishuRecordFields Fields { get; set; }
            [JsonProperty("id")]
            public string Id { get; set; }
            [JsonProperty("record_id")]
            public string RecordId { get; set; }
        }
        public class FeishuRecordFields
        {
            /// <summary>
            /// Only a field named ID is read, as a double; Newtonsoft ignores other keys in fields
            /// by default, so reading another column needs its own property here.
            /// </summary>
            public double ID { get; set; }
        }
        #endregion
    }
}
