/*
 * Stores the account for an SMS gateway (user name, password and service URL) as a persisted root
 * entity that round-trips through JSON. ToString emits the three values under their property
 * names. Initialize parses text of that shape and overwrites all three fields, while blank input
 * leaves them untouched.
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
    /// 短信网关账号配置。ToString 写成 JSON，Initialize 读回同样的格式。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("短信推送配置")]
    public class SMSSenderConfig : SenderConfg
    {
        [Label("用户名")]
        public static readonly Property<string> UserNameProperty = P<SMSSenderConfig>.Register(e => e.UserName);
        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
            set { SetProperty(UserNameProperty, value); }
        }

        [Label("密码")]
        public static readonly Property<string> PasswordProperty = P<SMSSenderConfig>.Register(e => e.Password);
        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            set { SetProperty(PasswordProperty, value); }
        }

        [Label("服务地址")]
        public static readonly Property<string> UrlProperty = P<SMSSenderConfig>.Register(e => e.Url);
        public string Url
        {
            get { return GetProperty(UrlProperty); }
            set { SetProperty(UrlProperty, value); }
        }

        /// <summary>
        /// 空串时保留原值；否则各项都从 JSON 取
        /// </summary>
        public override void Initialize(string value)
        {
            // Blank input returns before parsing, so an empty stored value keeps whatever this
            // instance already holds.
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }
            // All three fields are assigned from the parsed copy. A key missing from the JSON
            // therefore does not keep the current value; the field takes whatever the parsed copy
            // holds.
            var option = value.FromJson<SMSSenderConfig>();
            this.UserName = option.UserName;
            this.Password = option.Password;
            this.Url = option.Url;
        }

        /// <summary>
        /// 生成 Initialize 所读的 JSON
        /// </summary>
        public override string ToString()
        {
            return new { UserName, Password, Url }.ToJson();
        }
    }
}
