/*
 * Serializable alert row with a title, a result string and a unique id; ResultBirtDays fills one
 * per overdue or upcoming silk debug notice.
 */
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;


namespace CYVIVO.QMS.Senders
{
    [Serializable]
    public class OrderListAlertResult : AlertResultListBase
    {
        /// <summary>提醒标题</summary>
        public string Title { get; set; }

        /// <summary>结果（超期/剩余天数）</summary>
        public string Result { get; set; }

        /// <summary>提醒唯一标识</summary>
        public string UniqueAlertId { get; set; }
    }
}
