/*
 * Defines a WeChat message template with a subject, a remark and the inherited Message, shown in
 * lists by Subject. Only Subject and Message travel through the JSON form: ToString writes those
 * two, and Initialize reads the same two back. Remark is neither saved into nor restored from that
 * string.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Sender;

namespace CYVIVO.Senders
{
    /// <summary>
    /// 微信消息模板。列出模板时显示主题。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("微信消息模板")]
    [DisplayMember("Subject")]
    public class WeChatMessageTemplate : MessageTemplateBase
    {
        [Label("主题")]
        public static readonly Property<string> SubjectProperty = P<WeChatMessageTemplate>.Register(e => e.Subject);
        public string Subject
        {
            get { return GetProperty(SubjectProperty); }
            set { SetProperty(SubjectProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<WeChatMessageTemplate>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 空串时保留原值；否则从 JSON 取主题与信息
        /// </summary>
        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }
            // Blank input has already returned. Here the parsed copy supplies Subject and Message,
            // while Remark on this instance is left as it was.
            var messageTemplate = value.FromJson<WeChatMessageTemplate>();
            this.Subject = messageTemplate.Subject;
            this.Message = messageTemplate.Message;
        }

        /// <summary>
        /// 生成 Initialize 所读的 JSON
        /// </summary>
        public override string ToString()
        {
            return new { Subject, Message }.ToJson();
        }
    }
}
