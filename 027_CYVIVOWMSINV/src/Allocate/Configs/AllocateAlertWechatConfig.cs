/*
 * Declares three module settings for overdue transfer order alerts. All three share one value type
 * and start with sending off and a 2-hour limit. The value entity stores a link to a Pusher
 * holding the receivers, the send switch, the hour limit and a text list of warehouse codes.
 * AllocateAlertPusher reads these values to select overdue orders and send the messages.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Sender;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate.Configs
{
    [DisplayName("草坪合格入库未及时上架预警")]
    [Description("成品入库/上架调拨单超过时限未完成时，发送企业微信消息；仓库为空时不限仓库")]
    public class FinInAllocateAlertWechatConfig : ModuleConfig<AllocateAlertWechatConfigValue>
    {
        public override AllocateAlertWechatConfigValue DefaultValue => defaultValue;
        /// <summary>
        /// Each setting keeps its own default instance. WarehouseCodes is left unset, which the
        /// pusher treats as no warehouse filter.
        /// </summary>
        private readonly AllocateAlertWechatConfigValue defaultValue = new AllocateAlertWechatConfigValue { IsSendWx = false, TimeOutHours = 2 };
    }

    [DisplayName("草坪备料库存转移单未及时执行预警")]
    [Description("草坪备料仓库的库存转移单超过时限未完成时，发送企业微信消息；须配置仓库")]
    public class OnhandMoveLawnAlertWechatConfig : ModuleConfig<AllocateAlertWechatConfigValue>
    {
        public override AllocateAlertWechatConfigValue DefaultValue => defaultValue;
        /// <summary>
        /// These defaults are the same as the other two alert settings.
        /// </summary>
        private readonly AllocateAlertWechatConfigValue defaultValue = new AllocateAlertWechatConfigValue { IsSendWx = false, TimeOutHours = 2 };
    }

    [DisplayName("草丝备料库存转移单未及时执行预警")]
    [Description("草丝备料仓库的库存转移单超过时限未完成时，发送企业微信消息；须配置仓库")]
    public class OnhandMoveSilkAlertWechatConfig : ModuleConfig<AllocateAlertWechatConfigValue>
    {
        public override AllocateAlertWechatConfigValue DefaultValue => defaultValue;
        private readonly AllocateAlertWechatConfigValue defaultValue = new AllocateAlertWechatConfigValue { IsSendWx = false, TimeOutHours = 2 };
    }

    /// <summary>
    /// 调拨单超时预警通知配置：接收人、是否发送、时限（小时）、仓库编码（逗号分隔）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("调拨单超时预警通知配置")]
    public class AllocateAlertWechatConfigValue : ConfigValue
    {
        [Label("接收人")]
        public static readonly IRefIdProperty PusherIdProperty = P<AllocateAlertWechatConfigValue>.RegisterRefId<double>(e => e.PusherId);
        /// <summary>
        /// Pusher is registered as the reference entity behind PusherIdProperty, so the id and the
        /// entity describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<Pusher> PusherProperty = P<AllocateAlertWechatConfigValue>.RegisterRef(e => e.Pusher, PusherIdProperty);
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
        public static readonly Property<bool> IsSendWxProperty = P<AllocateAlertWechatConfigValue>.Register(e => e.IsSendWx);
        public bool IsSendWx
        {
            get { return GetProperty(IsSendWxProperty); }
            set { SetProperty(IsSendWxProperty, value); }
        }

        [Label("时限(小时)")]
        public static readonly Property<int> TimeOutHoursProperty = P<AllocateAlertWechatConfigValue>.Register(e => e.TimeOutHours);
        /// <summary>
        /// The hour limit is an int. The pusher treats a negative value as 0, which makes every
        /// open order older than now overdue.
        /// </summary>
        public int TimeOutHours
        {
            get { return GetProperty(TimeOutHoursProperty); }
            set { SetProperty(TimeOutHoursProperty, value); }
        }

        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodesProperty = P<AllocateAlertWechatConfigValue>.Register(e => e.WarehouseCodes);
        /// <summary>
        /// The codes are free text. The pusher splits them on ASCII or full-width commas and
        /// semicolons.
        /// </summary>
        public string WarehouseCodes
        {
            get { return GetProperty(WarehouseCodesProperty); }
            set { SetProperty(WarehouseCodesProperty, value); }
        }

        public override string Display()
        {
            // Without a receiver the display shows NIL. Otherwise it fills the localized template
            // with the receiver's name, the hours and the raw code text.
            if (Pusher == null) return "NIL";
            return "{0}，{1}小时，仓库：{2}".L10nFormat(Pusher.Name, TimeOutHours, WarehouseCodes);
        }
    }
}
