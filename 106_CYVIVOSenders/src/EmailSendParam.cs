using System.Collections.Generic;
using MimeKit;
using CYVIVO.Common.Sender;

namespace CYVIVO.Senders
{
    /// <summary>
    /// 邮件发送参数：收件人、抄送、密送、主题、正文（HTML）与附件
    /// </summary>
    public class EmailSendParam : ISendParam
    {
        /// <summary>
        /// 收件人
        /// </summary>
        public List<MailboxAddress> SendTos { get; } = new List<MailboxAddress>();

        /// <summary>
        /// 抄送
        /// </summary>
        public List<MailboxAddress> CCTos { get; } = new List<MailboxAddress>();

        /// <summary>
        /// 密送
        /// </summary>
        public List<MailboxAddress> BCCTos { get; } = new List<MailboxAddress>();

        /// <summary>
        /// 主题
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// 正文
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 附件
        /// </summary>
        public AttachmentCollection Attachments { get; set; }
    }
}
