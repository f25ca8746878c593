/*
 * Sends alert notifications as e-mail. CreateSendParam turns an alert result and the receiver
 * settings into an EmailSendParam, rendering the subject and body from a JSON message template
 * through the Razor service. Send then copies that parameter into a System.Net.Mail message and
 * delivers it over SMTP using the configured host, port, SSL flag and credentials.
 */
using System;
using System.IO;
using System.Text;
using MimeKit;
using Newtonsoft.Json;
using CYVIVO.Common.Alert;
using CYVIVO.Common.Sender;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Senders
{
    /// <summary>
    /// 邮件发送插件：按 EmailSenderConfig 的 SMTP 服务器发送 EmailSendParam
    /// </summary>
    [Serializable]
    [Sender("邮件", typeof(EmailSenderConfig), SenderType.MailPlug)]
    public class EmailSender : SenderBase
    {
        public override MessageTemplateBase CreateMessageTemplate()
        {
            return new EmailMessageTemplate();
        }

        /// <summary>
        /// 收件人为有邮箱的员工；主题与正文取消息模板（Razor 模板按预警结果解析）
        /// </summary>
        public override ISendParam CreateSendParam(AlertResultBase result, ReceiveParam param)
        {
            var emailSendParam = new EmailSendParam();
            // Employees without an e-mail address are skipped, and each recipient gets an empty
            // display name.
            for (int i = 0; i < param.Employees.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(param.Employees[i].Email))
                    emailSendParam.SendTos.Add(new MailboxAddress("", param.Employees[i].Email));
            }
            emailSendParam.Attachments = param.EmailAttachmentCollection;
            // When the template is blank or deserializes to null, the subject and body stay null.
            // The body is rendered only when the template message is not blank.
            if (!param.MessageTemplateJson.IsNullOrWhiteSpace())
            {
                var template = JsonConvert.DeserializeObject<EmailMessageTemplate>(param.MessageTemplateJson);
                if (template != null)
                {
                    var scripter = AppRuntime.Service.Resolve<CYVIVO.ISript.IRazorScript>();
                    emailSendParam.Subject = scripter.Parse(template.Subject, result);
                    if (!template.Message.IsNullOrWhiteSpace())
                        emailSendParam.Body = scripter.Parse(template.Message, result);
                }
            }
            return emailSendParam;
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        public override void Send(ISendParam param)
        {
            // A config of another type fails validation. A parameter that is not an EmailSendParam
            // raises ArgumentNullException.
            var config = this.Config as EmailSenderConfig;
            if (config == null)
                throw new ValidationException("配置类为 Null".L10N());
            var emailParam = param as EmailSendParam;
            if (emailParam == null)
                throw new ArgumentNullException("param");
            // A message with no To, CC or BCC recipients is dropped silently rather than raising
            // an error.
            if (emailParam.SendTos.Count == 0 && emailParam.CCTos.Count == 0 && emailParam.BCCTos.Count == 0)
                return;

            using (var message = new System.Net.Mail.MailMessage())
            {
                // The display name falls back to the configured user name. The address itself is
                // always SendFrom, which is also the SMTP login below.
                var displayName = config.SendFromDisplayName.IsNullOrWhiteSpace() ? config.UserName : config.SendFromDisplayName;
                message.From = new System.Net.Mail.MailAddress(config.SendFrom, displayName, Encoding.UTF8);
                foreach (var to in emailParam.SendTos) message.To.Add(new System.Net.Mail.MailAddress(to.Address, to.Name, Encoding.UTF8));
                foreach (var cc in emailParam.CCTos) message.CC.Add(new System.Net.Mail.MailAddress(cc.Address, cc.Name, Encoding.UTF8));
                foreach (var bcc in emailParam.BCCTos) message.Bcc.Add(new System.Net.Mail.MailAddress(bcc.Address, bcc.Name, Encoding.UTF8));
                message.Subject = emailParam.Subject;
                message.SubjectEncoding = Encoding.UTF8;
                message.Body = emailParam.Body;
                message.BodyEncoding = Encoding.UTF8;
                message.IsBodyHtml = true;
                if (emailParam.Attachments != null)
                {
                    foreach (var entity in emailParam.Attachments)
                    {
                        // Only MIME parts with content become attachments. DecodeTo removes the
                        // transfer encoding, and the stream is rewound so the attachment is read
                        // from the start. When the part has no file name, "attachment" is used.
                        var part = entity as MimePart;
                        if (part?.Content == null) continue;
                        var stream = new MemoryStream();
                        part.Content.DecodeTo(stream);
                        stream.Position = 0;
                        message.Attachments.Add(new System.Net.Mail.Attachment(stream, part.FileName ?? "attachment", part.ContentType.MimeType));
                    }
                }

                // A new client is created for each send and disposed afterwards. Send blocks until
                // the SMTP exchange finishes and throws if it fails.
                using (var client = new System.Net.Mail.SmtpClient(config.Host, config.Port))
                {
                    client.EnableSsl = config.EnableSSL;
                    client.Credentials = new System.Net.NetworkCredential(config.SendFrom, config.Password);
                    client.Send(message);
                }
            }
        }
    }
}
