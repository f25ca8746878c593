using Newtonsoft.Json;

namespace CYVIVO.Wpf.MES.BurnRecords
{
    /// <summary>
    /// 发送给烧录机的请求 DTO
    /// </summary>
    internal class BurnMachineRequest
    {
        /// <summary>
        /// 业务指令字符串，格式为 "类型|动作"，例如 "REQUEST|BURN"、"RESPONSE|SETTINGS"
        /// </summary>
        public string CMD { get; set; }

        /// <summary>
        /// 请求唯一ID，用于匹配请求与响应
        /// </summary>
        public string REQ_CODE { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public string TIME { get; set; }

        /// <summary>
        /// 数据载荷，根据 CMD 类型不同而不同，可为对象或列表等结构化数据
        /// </summary>
        public object DATA { get; set; }
    }

    /// <summary>
    /// 烧录机返回的响应 DTO
    /// </summary>
    internal class BurnMachineResponse
    {
        /// <summary>
        /// 请求结果代码
        /// </summary>
        [JsonProperty("CODE")]
        public string Code { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        [JsonProperty("MESSAGE")]
        public string Message { get; set; }

        /// <summary>
        /// 请求唯一ID，用于与上位机发送的请求报文中的 REQ_CODE 对应
        /// </summary>
        [JsonProperty("REQ_CODE")]
        public string ReqCode { get; set; }

        /// <summary>
        /// 业务指令字符串，格式为 "类型|动作"，如 "RESPONSE|SETTINGS"
        /// </summary>
        [JsonProperty("CMD")]
        public string Cmd { get; set; }

        /// <summary>
        /// 数据载荷
        /// </summary>
        [JsonProperty("DATA")]
        public BurnCompleteData Data { get; set; }
    }

    /// <summary>
    /// 烧录完成响应数据
    /// </summary>
    internal class BurnCompleteData
    {
        /// <summary>
        /// 烧录完成的SN号
        /// </summary>
        [JsonProperty("SN")]
        public string Sn { get; set; }
    }
}
