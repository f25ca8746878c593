/*
 * Stores which Pusher should deliver notices once an FMEA is started, as a module config whose
 * value holds a nullable reference to that record. The config's default is an empty value object
 * with no pusher chosen. PusherId and Pusher are registered framework properties, so both go
 * through the base entity's ref accessors instead of fields. Display shows the pusher's name, or
 * an empty string when none is set.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Sender;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.FmeaRangePlans.Configs
{
    /// <summary>
    /// FMEA启动后通知推送方式
    /// </summary>
    [DisplayName("FMEA启动后通知推送方式")]
    [Description("FMEA启动后通知推送方式")]
    public class FmeaRangePlanSenderConfig : ModuleConfig<FmeaRangePlanSenderConfigValue>
    {
        /// <summary>
        /// The initializer runs once per config object, so every read of DefaultValue on it returns
        /// the same value instance.
        /// </summary>
        public override FmeaRangePlanSenderConfigValue DefaultValue
        {
            get;
        } = new FmeaRangePlanSenderConfigValue();
    }

    /// <summary>
    /// FMEA启动后通知推送方式值
    /// </summary>
    [RootEntity]
    [Label("FMEA启动后通知推送方式值")]
    [Serializable]
    public class FmeaRangePlanSenderConfigValue : ConfigValue
    {

        /// <summary>
        /// 推送方式
        /// </summary>
        [Label("推送方式")]
        public static readonly IRefIdProperty PusherIdProperty = P<FmeaRangePlanSenderConfigValue>.RegisterRefId(e => e.PusherId, ReferenceType.Normal);
        /// <summary>
        /// Pusher is registered against PusherIdProperty, so the id and the loaded entity are two
        /// views of one reference.
        /// </summary>
        public static readonly RefEntityProperty<Pusher> PusherProperty = P<FmeaRangePlanSenderConfigValue>.RegisterRef(e => e.Pusher, PusherIdProperty);
        public double? PusherId
        {
            get { return GetRefNullableId(PusherIdProperty); }
            set { SetRefNullableId(PusherIdProperty, value); }
        }
        public Pusher Pusher
        {
            get { return GetRefEntity(PusherProperty); }
            set { SetRefEntity(PusherProperty, value); }
        }

        /// <summary>
        /// An unset reference yields an empty string here rather than null.
        /// </summary>
        public override string Display()
        {
            return this.Pusher == null ? "" : this.Pusher.Name;
        }
    }
}
