/*
 * Holds the SMTP settings for sending mail as a persisted root entity and converts them to and
 * from one JSON string. ToString writes the seven settings as a JSON object keyed by property
 * name. Initialize parses that same shape and copies every value onto the current instance, so
 * config.Initialize(other.ToString()) gives config the settings of other. A blank string leaves
 * the instance as it was.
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
    /// 邮件服务器配置。ToString 写成 JSON，Initialize 读回同样的格式。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("邮件推送配置")]
    public class EmailSenderConfig : SenderConfg
    {
        /// <summary>
        /// Each setting follows one pattern: a static Property field registered from a lambda that
        /// names the CLR property, and an instance property whose get and set go through that
        /// field.
        /// </summary>
        [Label("SMTP服务器")]
        public static readonly Property<string> HostProperty = P<EmailSenderConfig>.Register(e => e.Host);
        public string Host
        {
            get { return GetProperty(HostProperty); }
            set { SetProperty(HostProperty, value); }
        }

        [Label("端口")]
        public static readonly Property<int> PortProperty = P<EmailSenderConfig>.Register(e => e.Port);
        public int Port
        {
            get { return GetProperty(PortProperty); }
            set { SetProperty(PortProperty, value); }
        }

        [Label("用户名")]
        public static readonly Property<string> UserNameProperty = P<EmailSenderConfig>.Register(e => e.UserName);
        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
            set { SetProperty(UserNameProperty, value); }
        }

        [Label("密码")]
        public static readonly Property<string> PasswordProperty = P<EmailSenderConfig>.Register(e => e.Password);
        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            set { SetProperty(PasswordProperty, value); }
        }

        [Label("发件人显示名称")]
        public static readonly Property<string> SendFromDisplayNameProperty = P<EmailSenderConfig>.Register(e => e.SendFromDisplayName);
        public string SendFromDisplayName
        {
            get { return GetProperty(SendFromDisplayNameProperty); }
            set { SetProperty(SendFromDisplayNameProperty, value); }
        }

        [Label("发件人邮箱")]
        public static readonly Property<string> SendFromProperty = P<EmailSenderConfig>.Register(e => e.SendFrom);
        public string SendFrom
        {
            get { return GetProperty(SendFromProperty); }
            set { SetProperty(SendFromProperty, value); }
        }

        [Label("启用SSL")]
        public static readonly Property<bool> EnableSSLProperty = P<EmailSenderConfig>.Register(e => e.EnableSSL);
        public bool EnableSSL
        {
            get { return GetProperty(EnableSSLProperty); }
            set { SetProperty(EnableSSLProperty, value); }
        }

        /// <summary>
        /// 空串时保留原值；否则各项都从 JSON 取
        /// </summary>
        public override void Initialize(string value)
        {
            // Blank input returns early, so the existing settings survive. Otherwise all seven
            // fields are assigned; there is no partial update.
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }
            // The JSON is parsed into a temporary EmailSenderConfig rather than into this
            // instance, and its values are then copied across one by one.
            var option = value.FromJson<EmailSenderConfig>();
            this.Host = option.Host;
            this.Port = option.Port;
            this.UserName = option.UserName;
            this.Password = option.Password;
            this.SendFromDisplayName = option.SendFromDisplayName;
            this.SendFrom = option.SendFrom;
            this.EnableSSL = option.EnableSSL;
        }

        /// <summary>
        /// 生成 Initialize 所读的 JSON
        /// </summary>
        public override string ToString()
        {
            // The anonymous object's member names become the JSON keys that Initialize reads back.
            // A new setting must be added both here and in Initialize, or it will not survive the
            // round trip. Password is written along with the rest.
            return new { Host, Port, UserName, Password, SendFromDisplayName, SendFrom, EnableSSL }.ToJson();
        }
    }
}
