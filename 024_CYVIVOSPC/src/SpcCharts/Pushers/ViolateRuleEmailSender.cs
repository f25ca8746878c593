/*
 * Turns an SPC rule-violation alert into email send parameters and MimeKit messages.
 * CreateSendParam collects recipients and attachments and renders subject and body from a JSON
 * Razor template when one is given. It then passes the parameter to ProcessEmailSendParam, which
 * writes a name/value body from the alert's AlertInfoList only if the body is still blank. Send
 * wraps the base sender so a failure is logged and surfaces as a ValidationException.
 * GenerateMimeMessage copies a send parameter and the sender config into a MimeMessage, and
 * ClearMimeMessage empties recipients, subject and body so the same message object can be filled
 * again.
 */
using System;
using System.Linq;
using System.Text;
using CYVIVO.Common.Alert;
using CYVIVO.Common.Sender;
using CYVIVO.Core;
using CYVIVO.Logging;
using CYVIVO.Senders;
using Newtonsoft.Json;
using CYVIVO.ISript;
using CYVIVO.Domain.Validation;
using MimeKit;
namespace CYVIVO.SPC.SpcCharts.Pushers
{
    /// <summary>
    /// The attribute registers this sender under its display name and binds it to
    /// ViolateRuleEmailSenderConfig as its configuration type.
    /// </summary>
    [Serializable]
    [Sender("SPC异常邮件推送插件", typeof(ViolateRuleEmailSenderConfig))]
    public class ViolateRuleEmailSender : EmailSender
    {
        /// <summary>
        /// Builds recipients, attachments and template text, then hands off to
        /// ProcessEmailSendParam, which builds the body only when the template left it empty.
        /// </summary>
        public override ISendParam CreateSendParam(AlertResultBase result, ReceiveParam param)
        {
          
            var emailSendParam = new EmailSendParam();
            // Employees whose Email is null, empty or whitespace are skipped; each address is
            // added with an empty display name, and duplicates are not filtered here.
            for (int i = 0; i < param.Employees.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(param.Employees[i].Email))
                    emailSendParam.SendTos.Add(new MailboxAddress("", param.Employees[i].Email));
            }

            emailSendParam.Attachments = param.EmailAttachmentCollection;

            if (!param.MessageTemplateJson.IsNullOrWhiteSpace())
            {
                // If the JSON deserializes to null, Subject and Body stay unset and only the
                // fallback body is built; malformed JSON makes JsonConvert throw.
                var template = JsonConvert.DeserializeObject<EmailMessageTemplate>(param.MessageTemplateJson);
                if (template != null)
                {
                    var service = AppRuntime.Service.Resolve<IRazorScript>();
                    emailSendParam.Subject = service.Parse(template.Subject, result);
                    // Subject is rendered whenever a template exists, but a null, empty or
                    // whitespace Message leaves Body unset so the fallback body applies.
                    if (!template.Message.IsNullOrEmpty() && !template.Message.IsNullOrWhiteSpace())
                        emailSendParam.Body = service.Parse(template.Message, result);
                }
            }

            // Runs last and builds the body only when the template left it empty.
            ProcessEmailSendParam(emailSendParam,result, param);

            return emailSendParam;
        }

        public ISendParam ProcessEmailSendParam(EmailSendParam emailSendParam,AlertResultBase result, ReceiveParam param)
        {
            // When the result is not a ViolateRuleAlertResult the cast gives null and the body is
            // only the greeting line.
            var result2 = result as ViolateRuleAlertResult;
            //发送消息的内容处理
            var stringBuilder = new StringBuilder();
            // i tracks entries named 预警时间: the first raises it to 1 with no break; each later one
            // raises it to 2, adds a blank line and drops it back to 1, so every further 预警时间
            // starts a separated block. Example: names [预警时间, A, 预警时间, B] give the greeting, two
            // lines, a blank line, then two lines.
            var i = 0;
            stringBuilder.Append("您好! ".L10N() + "<br/>");
            stringBuilder.Append(Environment.NewLine);
            if (result2 != null)
                foreach (var AlertInfo in result2.AlertInfoList)
                {
                    if (AlertInfo.Name == "预警时间")
                        i++;
                    if (i > 1)
                    {
                        stringBuilder.Append("<br/>");
                        stringBuilder.Append(Environment.NewLine);
                        i--;
                    }
                    stringBuilder.Append($"{AlertInfo.Name}: {AlertInfo.Value}<br/>");
                    stringBuilder.Append(Environment.NewLine);
                }

            // Only a blank Body is replaced, so a rendered template message wins and the built
            // text is discarded.
            if (emailSendParam.Body.IsNullOrWhiteSpace())
                emailSendParam.Body = stringBuilder.ToString();
            return emailSendParam;
        }

        public override void Send(ISendParam param)
        {
            try
            {
                // Any exception from the base send is logged with its detail and replaced by a
                // ValidationException whose localized text points to the push configuration; only
                // that message is passed on, not the original exception.
                base.Send(param);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("发送邮件失败。" + ex.GetExceptionDetail());
                throw new ValidationException("邮件推送配置错误，请检查。".L10N());
            }

        }

        public void GenerateMimeMessage(MimeMessage mimeMessage, EmailSendParam emailSendParam, EmailSenderConfig config)
        {
            // The sender address comes from config.SendFrom, with config.UserName as its display
            // name.
            mimeMessage.From.Add(new MailboxAddress(config.UserName, config.SendFrom));
            var encoding = Encoding.UTF8;
            // Recipients already in To are skipped, and added ones get UTF-8 encoding for their
            // names; the CC and BCC loops below also skip entries already present in To.
            foreach (var to in emailSendParam.SendTos)
                if (!mimeMessage.To.Contains(to))
                {
                    to.Encoding = encoding;
                    mimeMessage.To.Add(to);
                }

            foreach (var cc in emailSendParam.CCTos)
                if (!mimeMessage.To.Contains(cc))
                {
                    cc.Encoding = encoding;
                    mimeMessage.Cc.Add(cc);
                }

            foreach (var bcc in emailSendParam.BCCTos)
                if (!mimeMessage.To.Contains(bcc))
                {
                    bcc.Encoding = encoding;
                    mimeMessage.Bcc.Add(bcc);
                }

            mimeMessage.Subject = emailSendParam.Subject;
            var body = new BodyBuilder();

      

            // The same Body string is used for both the HTML part and the plain-text part.
            body.HtmlBody = emailSendParam.Body;
            body.TextBody = emailSendParam.Body;
            // Attachments may be null, in which case the message gets no attachments.
            if (emailSendParam.Attachments != null)
                foreach (var attachment in emailSendParam.Attachments)
                {
                    body.Attachments.Add(attachment);
                }

            mimeMessage.Body = body.ToMessageBody();
        }

        /// <summary>
        /// Resets the recipients, subject and body that GenerateMimeMessage fills, so the message
        /// can be reused for the next send.
        /// </summary>
        public void ClearMimeMessage(MimeMessage mimeMessage)
        {
            if (mimeMessage.To != null)
                mimeMessage.To.Clear();
            if (mimeMessage.Cc != null)
                mimeMessage.Cc.Clear();
            if (mimeMessage.Bcc != null)
                mimeMessage.Bcc.Clear();
            mimeMessage.Subject = string.Empty;
            //Body的MimeEntiy是MimeMessage.Body的母本，清除MimeMessage.Body类型都改变了，必然也得Body赋值
            //否则会出错
            mimeMessage.Body = null;
        }
    }
}
