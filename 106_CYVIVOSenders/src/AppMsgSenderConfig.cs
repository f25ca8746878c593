/*
 * Holds the push service's connection settings as managed entity properties and moves them to and
 * from a JSON string. The constructor fills in defaults, Initialize overwrites all five settings
 * from JSON, and ToString writes the same five, so a value from ToString can be fed back to
 * Initialize.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Senders;
using Newtonsoft.Json;
using CYVIVO.Common.Sender;
using CYVIVO.Common.Alert;
using CYVIVO.Services;

namespace CYVIVO.Senders
{
    [Serializable]
    [RootEntity]
    [Label("APP消息推送配置，是个推发送是需要的参数")]
    public class AppMsgSenderConfig : SenderConfg
    {
        /// <summary>
        /// Appsecret gets no default here and stays unset until assigned or loaded.
        /// </summary>
        public AppMsgSenderConfig()
        {
            this.AppID = "YOUR_APP_ID";
            this.AppKey = "YOUR_APP_KEY";
            this.Mastersecret = "YOUR_MASTER_SECRET";
            this.Host = "http://sdk.open.api.igexin.com/apiex.htm";
        }
        /// <summary>
        /// Each value is read and written through its registered Property, so the getters and
        /// setters go through the entity's property store rather than a backing field.
        /// </summary>
        [Label("应用都对应一个唯一的AppID")]
        public static readonly Property<string> AppIDProperty = P<AppMsgSenderConfig>.Register(e => e.AppID);
        public string AppID
        {
            get { return GetProperty(AppIDProperty); }
            set { SetProperty(AppIDProperty, value); }
        }
        [Label("第三方应用对应的Key，是您的应用与SDK通信的标识之一")]
        public static readonly Property<string> AppKeyProperty = P<AppMsgSenderConfig>.Register(e => e.AppKey);
        public string AppKey
        {
            get { return GetProperty(AppKeyProperty); }
            set { SetProperty(AppKeyProperty, value); }
        }
        [Label("个推服务端API鉴权码")]
        public static readonly Property<string> MastersecretProperty = P<AppMsgSenderConfig>.Register(e => e.Mastersecret);
        public string Mastersecret
        {
            get { return GetProperty(MastersecretProperty); }
            set { SetProperty(MastersecretProperty, value); }
        }
        [Label("第三方客户端个推集成鉴权码")]
        public static readonly Property<string> AppsecretProperty = P<AppMsgSenderConfig>.Register(e => e.Appsecret);
        public string Appsecret
        {
            get { return GetProperty(AppsecretProperty); }
            set { SetProperty(AppsecretProperty, value); }
        }
        [Label("个推服务器地址")]
        public static readonly Property<string> HostProperty = P<AppMsgSenderConfig>.Register(e => e.Host);
        public string Host
        {
            get { return GetProperty(HostProperty); }
            set { SetProperty(HostProperty, value); }
        }
  
        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
            {
                // A null or blank value keeps the constructor defaults or the current values.
                return;
            }
            // Every setting is replaced, so a field absent from the JSON takes whatever the
            // deserialized object holds for it.
            var option = value.FromJson<AppMsgSenderConfig>();
            this.Host = option.Host;
            this.AppID = option.AppID;
            this.AppKey = option.AppKey;
            this.Mastersecret = option.Mastersecret;
            this.Appsecret = option.Appsecret;
        }

        public override string ToString()
        {
            return new { Host, AppID, AppKey, Mastersecret, Appsecret }.ToJson();
        }
    }
}
