/*
 * Settings record for delivery-note messages, shaped like the alert settings: a Pusher recipient
 * reference plus a flag that turns WeChat sending on. Display shows the recipient's name.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Common.Sender;

namespace CYVIVO.WMS.Shipment.Deliverys.Configs
{
    [Serializable]
    [RootEntity]
    [Label("交货单配置")]
    public class DeliveryNoteWeChatConfigValue : ConfigValue
    {
        /// <summary>
        /// Id half of the recipient reference with a double key; PusherProperty is registered
        /// against it, so both describe one reference.
        /// </summary>
        [Label("接收人")]
        public static readonly IRefIdProperty PusherIdProperty = P<DeliveryNoteWeChatConfigValue>.RegisterRefId<double>(e => e.PusherId);
        public double? PusherId
        {
            get { return (double)GetRefId(PusherIdProperty); }
            set { SetRefId(PusherIdProperty, value); }
        }
        public static readonly RefEntityProperty<Pusher> PusherProperty = P<DeliveryNoteWeChatConfigValue>.RegisterRef(e => e.Pusher, PusherIdProperty);
        public Pusher Pusher
        {
            get { return GetRefEntity(PusherProperty); }
            set { SetRefEntity(PusherProperty, value); }
        }

        /// <summary>
        /// 启用发送微信消息
        /// </summary>
        [Label("启用发送微信消息")]
        public static readonly Property<bool> IsSendWxProperty = P<DeliveryNoteWeChatConfigValue>.Register(e => e.IsSendWx);
        public bool IsSendWx
        {
            get { return GetProperty(IsSendWxProperty); }
            set { SetProperty(IsSendWxProperty, value); }
        }

        /// <summary>
        /// With no recipient this yields "NIL"; otherwise it yields the Pusher's Name as stored.
        /// </summary>
        public override string Display()
        {
            if (this.Pusher == null)
                return "NIL";
            return this.Pusher?.Name;
        }
    }
}
