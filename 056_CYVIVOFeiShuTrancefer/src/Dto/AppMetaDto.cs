/*
 * Classes that Newtonsoft.Json fills from the app metadata response, nested as response, then
 * data, then app; the outer class only groups them.
 */
using Newtonsoft.Json;

namespace CYVIVO.FeiShu.Trancefer.Dto
{
    public class AppMetaDto
    {
        public AppMetaDto() { }

        #region 1_获取feishu multi-dimensional table app的元数据（下划线模型）
        //feishu响应类
        public class FeishuAppMetaResponse
        {
            /// <summary>
            /// Code and Msg come from the top level of the response; Data stays null if the JSON
            /// has no data key.
            /// </summary>
            [JsonProperty("code")]
            public int Code { get; set; }
            [JsonProperty("msg")]
            public string Msg { get; set; }
            [JsonProperty("data")]
            public FeishuAppMetaData Data { get; set; }
        }
        public class FeishuAppMetaData
        {
            [JsonProperty("app")]
            public FeishuAppInfo App { get; set; }
        }
        public class FeishuAppInfo
        {
            /// <summary>
            /// Each JsonProperty maps a snake_case JSON key to its property, so renaming a property
            /// keeps the binding, but editing the key string breaks it.
            /// </summary>
            [JsonProperty("app_token")]
            public string AppToken { get; set; }
            [JsonProperty("name")]
            public string Name { get; set; }
            [JsonProperty("revision")]
            public int Revision { get; set; }
            [JsonProperty("is_advanced")]
            public bool IsAdvanced { get; set; }
            [JsonProperty("time_zone")]
            public string TimeZone { get; set; }
            [JsonProperty("formula_type")]
            public int FormulaType { get; set; }
            [JsonProperty("advance_version")]
            public string AdvanceVersion { get; set; }
        }
        #endregion
    }
}
