/*
 * Holds the corp id, secret and agent id that the enterprise WeChat sender reads in Send, as
 * managed entity properties registered through P<T>.Register. ToString writes the three values as
 * JSON, and Initialize reads the same shape back, so a config can be stored as one string and
 * rebuilt from it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using Newtonsoft.Json;
using System.Linq.Expressions;
namespace CYVIVO.Senders.WxWorkSender
{
    [CYVIVO.ObjectModel.Label("企业微信推送配置")]
    [RootEntity]
    [CYVIVO.ObjectModel.DisplayMember("CorpId")]
    [Serializable]
    public class WxWorkSenderConfig : CYVIVO.Common.Sender.SenderConfg
    {
        [CYVIVO.ObjectModel.Label("企业微信凭证")]
        [CYVIVO.Domain.Required]
        public static readonly Property<string> CorpIdProperty = P<WxWorkSenderConfig>.Register(e => e.CorpId);
        public string CorpId
        {
            get { return GetProperty(CorpIdProperty); }
            set { SetProperty(CorpIdProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("密码")]
        [CYVIVO.Domain.Required]
        public static readonly Property<string> CorpSecretProperty = P<WxWorkSenderConfig>.Register(e => e.CorpSecret);
        public string CorpSecret
        {
            get { return GetProperty(CorpSecretProperty); }
            set { SetProperty(CorpSecretProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("应用ID")]
        [CYVIVO.Domain.Required]
        public static readonly Property<string> AgentIdProperty = P<WxWorkSenderConfig>.Register(e => e.AgentId);
        public string AgentId
        {
            get { return GetProperty(AgentIdProperty); }
            set { SetProperty(AgentIdProperty, value); }
        }

        /// <summary>
        /// A blank string leaves all three properties as they were; otherwise each is overwritten
        /// with whatever the parsed object holds, even when a key is absent from the JSON.
        /// </summary>
        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
                return;
            var obj = JsonConvert.DeserializeObject<WxWorkSenderConfig>(value);
            CorpId = obj.CorpId;
            CorpSecret = obj.CorpSecret;
            AgentId = obj.AgentId;
        }

        /// <summary>
        /// The anonymous object yields keys named CorpId, CorpSecret and AgentId, the same names
        /// Initialize reads back.
        /// </summary>
        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                CorpId,
                CorpSecret,
                AgentId
            });
        }
    }
}
