/*
 * Receives the JSON reply to WeChat Work calls. The push service checks errcode and reads userid
 * when looking up accounts.
 */
namespace CYVIVO.Core.QyWechat
{
    /// <summary>
    /// 推送消息相关响应信息
    /// </summary>
    [System.Serializable]
    public class QyWechatMessageResponse
    {
        /// <summary>
        /// 响应错误码
        /// </summary>
        public int errcode { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string errmsg { get; set; }

        /// <summary>
        /// 无权限用户
        /// </summary>
        public string Invaliduser { get; set; }

        /// <summary>
        /// Newtonsoft matches names case-insensitively when reading, so these properties bind to
        /// JSON keys that differ from them only in case.
        /// </summary>
        public string Invalidparty { get; set; }

        public string Invalidtag { get; set; }
        public string Msgid { get; set; }

        public string response_code { get; set; }

        public string userid { get; set; }
    }
}
