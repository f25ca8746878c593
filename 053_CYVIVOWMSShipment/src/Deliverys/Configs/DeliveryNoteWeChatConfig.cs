/*
 * Registers the general delivery-note settings as a module config, defaulting to no recipient with
 * WeChat sending disabled.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.Deliverys.Configs
{
    [DisplayName("交货单配置")]
    [Description("用于选择交货单配置，启用发送企业微信消息")]
    public class DeliveryNoteWeChatConfig : ModuleConfig<DeliveryNoteWeChatConfigValue>
    {
        /// <summary>
        /// Built once per config object and handed back on each read.
        /// </summary>
        private readonly DeliveryNoteWeChatConfigValue defaultValue = new DeliveryNoteWeChatConfigValue() { Pusher = null, IsSendWx = false };
        public override DeliveryNoteWeChatConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
}
