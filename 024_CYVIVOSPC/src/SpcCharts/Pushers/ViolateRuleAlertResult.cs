/*
 * Alert result carrying the name/value pairs that the SPC email and WeChat Work senders turn into
 * message text.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Common.Alert;
namespace CYVIVO.SPC.SpcCharts.Pushers
{
    [Serializable]
    public class ViolateRuleAlertResult: AlertResultBase
    {
        /// <summary>
        /// 报警自定义数据
        /// </summary>
        public List<ViolateRulePusher> AlertInfoList { get; set; }
    }
}
