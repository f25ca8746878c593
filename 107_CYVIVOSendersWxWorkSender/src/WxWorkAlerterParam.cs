/*
 * Carries the recipient codes and rendered text from CreateSendParam to Send.
 */
using System.Collections.Generic;
using CYVIVO.Common.Sender;

namespace CYVIVO.Senders.WxWorkSender
{
    [System.Serializable]
    public class WxWorkAlerterParam : CYVIVO.Common.Sender.ISendParam
    {
        /// <summary>
        /// The list starts empty, so callers can add codes without a null check.
        /// </summary>
        public WxWorkAlerterParam()
        {
            EmployeeIdList = new List<string>();
        }

        public List<string> EmployeeIdList { get; set; }

        public string Messge { get; set; }

        public string Subject { get; set; }

        public string Remark { get; set; }
    }
}
