/*
 * Keeps the WeChat official-account push settings as a persisted root entity with a JSON string
 * form: an app id, a secret and a template id. ToString writes the three values under their
 * property names. Initialize copies all three back from text of that shape, and blank input
 * changes nothing.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Sender;

namespace CYVIVO.Senders
{
    /// <summary>
    /// 微信公众号推送配置（AppId、密钥与消息模板）。ToString 写成 JSON，Initialize 读回同样的格式。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("微信推送配置")]
    public class WeChatSenderConfig : SenderConfg
    {
        [Label("AppId")]
        public static readonly Property<string> AppidProperty = P<WeChatSenderConfig>.Register(e => e.Appid);
        public string Appid
        {
            get { return GetProperty(AppidProperty); }
            set { SetProperty(AppidProperty, value); }
        }

        [Label("密钥")]
        public static readonly Property<string> SecretProperty = P<WeChatSenderConfig>.Register(e => e.Secret);
        public string Secret
        {
            get { return GetProperty(SecretProperty); }
            set { SetProperty(SecretProperty, value); }
        }

        /// <summary>
        /// TemplateId is a plain string, not a reference, so it has no stored link to any
        /// WeChatMessageTemplate entity.
        /// </summary>
        [Label("模板Id")]
        public static readonly Property<string> TemplateIdProperty = P<WeChatSenderConfig>.Register(e => e.TemplateId);
        public string TemplateId
        {
            get { return GetProperty(TemplateIdProperty); }
            set { SetProperty(TemplateIdProperty, value); }
        }

        /// <summary>
        /// 空串时保留原值；否则各项都从 JSON 取
        /// </summary>
        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }
            // Parsed into a temporary instance whose three values then replace the current ones
            // together, so no field is updated on its own.
            var option = value.FromJson<WeChatSenderConfig>();
            this.Appid = option.Appid;
            this.Secret = option.Secret;
            this.TemplateId = option.TemplateId;
        }

        /// <summary>
        /// 生成 Initialize 所读的 JSON
        /// </summary>
        public override string ToString()
        {
            return new { Appid, Secret, TemplateId }.ToJson();
        }
    }
}
