/*
 * Stores an email template with a subject and converts it to and from JSON; ToString writes
 * Subject and the inherited Message, and Initialize reads those two back, leaving the template
 * unchanged when the string is null or blank.
 */
using CYVIVO;
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Senders;
using CYVIVO.Services;
using Newtonsoft.Json;
using CYVIVO.Common.Sender;

namespace CYVIVO.Senders
{
    [Serializable]
    [RootEntity]
    [Label("邮件模板")]
    [DisplayMember("Subject")]
    public class EmailMessageTemplate : MessageTemplateBase
    {
        [Label("主题")]
        public static readonly Property<string> SubjectProperty = P<EmailMessageTemplate>.Register(e => e.Subject);
        public string Subject
        {
            get { return GetProperty(SubjectProperty); }
            set { SetProperty(SubjectProperty, value); }
        }

        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }
            // Deserializes a separate template and copies only its two values onto this one.
            var messageTemplate = value.FromJson<EmailMessageTemplate>();
            this.Subject = messageTemplate.Subject;
            this.Message = messageTemplate.Message;
        }

        public override string ToString()
        {
            return new { Subject, Message }.ToJson();
        }
    }
}
