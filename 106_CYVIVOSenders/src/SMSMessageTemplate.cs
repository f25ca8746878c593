/*
 * Defines the SMS message template, whose only content is Message, and stores it as a one-key JSON
 * object: ToString writes {Message}, and Initialize reads Message back but leaves the instance
 * unchanged for blank input.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Sender;

namespace CYVIVO.Senders
{
    /// <summary>
    /// 短信消息模板：只有信息。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("短信消息模板")]
    [DisplayMember("Message")]
    public class SMSMessageTemplate : MessageTemplateBase
    {
        /// <summary>
        /// 空串时保留原值；否则从 JSON 取信息
        /// </summary>
        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }
            this.Message = value.FromJson<SMSMessageTemplate>().Message;
        }

        /// <summary>
        /// 生成 Initialize 所读的 JSON
        /// </summary>
        public override string ToString()
        {
            return new { Message }.ToJson();
        }
    }
}
