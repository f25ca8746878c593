/*
 * Classes that Newtonsoft.Json fills from a batch_get record query; the property names are the
 * JSON keys themselves, so no JsonProperty mapping is needed.
 */
using System.Collections.Generic;

namespace CYVIVO.FeiShu.Trancefer.Dto
{
    public class BatchQueryDto
    {
        public BatchQueryDto() {}

        #region batch_get方式，返回结果类
        public class BatchQueryGetResponse
        {
            public int code { get; set; }
            public string msg { get; set; }
            public BatchQueryGetData data { get; set; }
        }
        public class BatchQueryGetData
        {
            public List<string> absentRecordIds { get; set; }   //查询不到的部分响应
            public List<BatchQueryRecordWithId> records { get; set; }
        }
        public class BatchQueryRecordWithId
        {
            /// <summary>
            /// record_id pairs each returned record with the ID read from its fields, as the create
            /// response does.
            /// </summary>
            public string record_id { get; set; }
            public BatchQueryRecordFields fields { get; set; }
        }
        public class BatchQueryRecordFields   //这里只返回ID字段
        {
            public double ID { get; set; }
        }
        #endregion
    }
}
