/*
 * Sender settings that hold Email, Password and Url as managed properties and store them as one
 * JSON string. ToString writes all three values, and Initialize reads them back into this
 * instance.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json;

using CYVIVO.Domain.Validation;
using CYVIVO.Common.Sender;
using CYVIVO.Services;

namespace CYVIVO.Alert.SenderPlugs
{
    /// <summary>
    /// 推送配置测试模块
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("推送配置测试模块")]
    public class TestSenderConfig : SenderConfg
    {

        [Label("邮箱")]
        public static readonly Property<string> EmailProperty = P<TestSenderConfig>.Register<string>(e => e.Email);
        public string Email
        {
            get { return this.GetProperty(EmailProperty); }
            set { this.SetProperty(EmailProperty, value); }
        }


        [Label("密码")]
        public static readonly Property<string> PasswordProperty = P<TestSenderConfig>.Register<string>(e => e.Password);
        public string Password
        {
            get { return this.GetProperty(PasswordProperty); }
            set { this.SetProperty(PasswordProperty, value); }
        }

        [Label("服务器地址")]
        public static readonly Property<string> UrlProperty = P<TestSenderConfig>.Register<string>(e => e.Url);
        public string Url
        {
            get { return this.GetProperty(UrlProperty); }
            set { this.SetProperty(UrlProperty, value); }
        }

        public override void Initialize(string value)
        {
            // Null, empty or whitespace input leaves all three values as they were.
            if (value.IsNullOrWhiteSpace()) return;
            // The JSON is read into a separate instance and each field is copied. A string without
            // a given field therefore sets that field to null here, replacing any earlier value.
            var param = JsonConvert.DeserializeObject<TestSenderConfig>(value);
            this.Email = param.Email;
            this.Password = param.Password;
            this.Url = param.Url;
        }


        public override string ToString()
        {
            // All three values, Password included, are written into the JSON text, for example
            // {"Email":"…","Password":"…","Url":"…"}.
            return JsonConvert.SerializeObject(new
            {
                this.Email,
                this.Password,
                this.Url
            });
        }

    }
}
