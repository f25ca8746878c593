using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.ECEMS.Datas
{
    /// <summary>
    /// The field names are lower-case, unlike the rest of these contracts, and they must match the
    /// JSON that the ECEMS service sends.
    /// </summary>
    [Serializable]
    public class EcemsBaseReturn
    {
        public String message { get; set; }

        /// <summary>
        /// The default is false, so a response without this field reads as a failure.
        /// </summary>
        public bool success { get; set; } = false;

        /// <summary>
        /// 返回码，0 为成功
        /// </summary>
        public int returncode { get; set; }

        /// <summary>
        /// This starts as an empty list, but JSON that sends null can still replace it with null.
        /// </summary>
        public List<EcemsData> data { get; set; } = new List<EcemsData>();
    }

    [Serializable]
    public class EcemsData
    {
        /// <summary>
        /// hash
        /// </summary>
        public string fCircuitid { get; set; }

        /// <summary>
        /// 开始值
        /// </summary>
        public decimal fOrigValueStart { get; set; }

        /// <summary>
        /// 结束值
        /// </summary>
        public decimal fOrigValueEnd { get; set; }

        /// <summary>
        /// 采集时间
        /// </summary>
        public DateTime fCollecttime { get; set; }

        /// <summary>
        /// 用量
        /// </summary>
        public decimal fConsumeValue { get; set; }

        /// <summary>
        /// 服务端取数时间
        /// </summary>
        public DateTime servicetime { get; set; }
    }
}
