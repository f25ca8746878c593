/*
 * Module config for the curved wire overdue warning notice. Its value holds a recipient, a Pusher
 * reference, and a flag that switches sending of WeChat Work messages. The default has no
 * recipient and sending turned off. Display shows the recipient's name, or "NIL" when there is
 * none.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Core;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Sender;
using CYVIVO.Common.Configs;
using CYVIVO.Services;

namespace CYVIVO.WMS.Configs
{
    [DisplayName("曲丝超期预警通知")]
    [Description("用于曲丝超期预警通知配置，启用发送企业微信消息")]
    public class CurvedSluggishOnhandWechatConfig : ModuleConfig<CurvedSluggishOnhandWechatConfigValue>
    {
        /// <summary>
        /// The default instance is created once per config object and returned on each read.
        /// </summary>
        public override CurvedSluggishOnhandWechatConfigValue DefaultValue => defaultValue;
        private readonly CurvedSluggishOnhandWechatConfigValue defaultValue = new CurvedSluggishOnhandWechatConfigValue
        {
            Pusher = default,
            IsSendWx = false
        };
    }

    [Serializable]
    [RootEntity]
    [Label("曲丝超期预警通知配置")]
    [DisplayName("曲丝超期预警通知")]
    [Description("用于曲丝超期预警通知配置，启用发送企业微信消息")]
    public class CurvedSluggishOnhandWechatConfigValue : ConfigValue
    {
        [Label("接收人")]
        public static readonly IRefIdProperty PusherIdProperty = P<CurvedSluggishOnhandWechatConfigValue>.RegisterRefId<double>(e => e.PusherId);
        public static readonly RefEntityProperty<Pusher> PusherProperty = P<CurvedSluggishOnhandWechatConfigValue>.RegisterRef(e => e.Pusher, PusherIdProperty);
        public double? PusherId
        {
            get { return (double?)GetRefId(PusherIdProperty); }
            set { SetRefId(PusherIdProperty, value); }
        }

        public Pusher Pusher
        {
            get { return GetRefEntity(PusherProperty); }
            set { SetRefEntity(PusherProperty, value); }
        }

        [Label("启用发送微信消息")]
        public static readonly Property<bool> IsSendWxProperty = P<CurvedSluggishOnhandWechatConfigValue>.Register(e => e.IsSendWx);
        public bool IsSendWx
        {
            get { return GetProperty(IsSendWxProperty); }
            set { SetProperty(IsSendWxProperty, value); }
        }

        public override string Display()
        {
            // Display returns "NIL" when no recipient is set, and the recipient's name otherwise.
            if (Pusher == null) return "NIL";
            return Pusher?.Name;
        }
    }
}
