/*
 * Send parameters for the WeChat alert, which add recipient names and codes to WxWorkAlerterParam;
 * CreateSendParam fills them and Send joins them.
 */
using CYVIVO.Senders.WxWorkSender;
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.AlertPlugs
{
    [Serializable]
    public class AlertComWechatParam : WxWorkAlerterParam
    {
        /// <summary>
        /// 接受的用户名
        /// </summary>
        public List<string> userNames { get; set; } = new List<string>();

        /// <summary>
        /// 接受的用户编码
        /// </summary>
        public List<string> userCodes { get; set; } = new List<string>();
    }
}
