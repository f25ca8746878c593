/*
 * Registers the delivery-note alert settings as a module config and supplies its fallback value:
 * no recipient and WeChat sending switched off.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.Deliverys.Configs
{
    [DisplayName("交货单预警配置")]
    [Description("用于选择交货单预警配置，启用发送企业微信消息")]
    public class DeliveryNoteAlertWeChatConfig : ModuleConfig<DeliveryNoteAlertWeChatConfigValue>
    {
        /// <summary>
        /// One default instance per config object, returned on every read.
        /// </summary>
        private readonly DeliveryNoteAlertWeChatConfigValue defaultValue = new DeliveryNoteAlertWeChatConfigValue() { Pusher = null, IsSendWx = false };
        public override DeliveryNoteAlertWeChatConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
}
