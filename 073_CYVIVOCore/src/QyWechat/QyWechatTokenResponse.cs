/*
 * Holds the parsed gettoken reply plus a local creation time. QyWechatManage adds expires_in to
 * that time to decide when to refresh.
 */
using Newtonsoft.Json;
using System;


namespace CYVIVO.Core.QyWechat
{
    public class QyWechatTokenResponse
    {
        public int errcode { get; set; }

        public string errmsg { get; set; }

        public string access_token { get; set; }
        /// <summary>
        /// 凭证有效时间单位：秒
        /// </summary>
        public int expires_in { get; set; }
        [JsonIgnore]
        /// <summary>
        /// 创建该实例的日期时间
        /// </summary>
        public DateTime CreateDate { get; set; } = DateTime.Now;


    }
}
