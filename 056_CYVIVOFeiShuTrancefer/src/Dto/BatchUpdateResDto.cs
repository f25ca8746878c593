/*
 * Classes that Newtonsoft.Json fills from a batch_update response; fields is a dictionary, so any
 * set of returned column names binds without a property for each.
 */
using System.Collections.Generic;

namespace CYVIVO.FeiShu.Trancefer.Dto
{
    public class BatchUpdateResDto
    {
        public BatchUpdateResDto() {}

        #region 展现batch_update结果的dto类
        public class BatchUpdateResponse
        {
            public int code { get; set; }
            public string msg { get; set; }
            public BatchUpdateData data { get; set; }
        }

        public class BatchUpdateData
        {
            public Dictionary<string, object> fields { get; set; }
        }
        #endregion
    }
}
