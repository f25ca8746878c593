/*
 * Declares the incoming-material inspection andon setting attached to the IQC bill. Its value
 * class holds one andon link, labelled as the one-click reject warning. The link is a nullable
 * double id plus an Andon reference registered against it.
 */
using System;
using System.ComponentModel;
using CYVIVO.Andon.Andons;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary>
    ///	来料检验安灯维护项
    /// </summary>
    [Description("来料检验安灯维护项")]
    [DisplayName("来料检验安灯维护项")]
    [ConfigForEntity(typeof(IQC.IqcBills.IqcBill))]
    public class IqcBillAndonConfig : ModuleConfig<IqcBillAndonConfigValue>
    {
        /// <summary>
        /// Each config object keeps one default value, created by the initializer and returned by
        /// reference on every read.
        /// </summary>
        public override IqcBillAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly IqcBillAndonConfigValue defaultValue = new IqcBillAndonConfigValue();
    }


    /// <summary>
    /// 来料检验安灯维护项
    /// </summary>
    [Label("来料检验安灯维护项")]
    [RootEntity]
    [Serializable]
    public class IqcBillAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 一键判退预警配置
        /// </summary>
        [Label("一键判退预警配置")]
        public static readonly IRefIdProperty IqcBillRejectedAndonIdProperty = P<IqcBillAndonConfigValue>.RegisterRefId<double>(e => e.IqcBillRejectedAndonId);
        /// <summary>
        /// 一键判退预警配置
        /// </summary>
        public double? IqcBillRejectedAndonId
        {
            // Nullable id, read and written through the registered property. It stays empty when
            // no reject warning andon is set.
            get { return GetRefNullableId(IqcBillRejectedAndonIdProperty); }
            set { SetRefNullableId(IqcBillRejectedAndonIdProperty, value); }
        }

        /// <summary>
        /// 一键判退预警配置
        /// </summary>
        public static readonly RefEntityProperty<Andon> IqcBillRejectedAndonProperty = P<IqcBillAndonConfigValue>.RegisterRef(e => e.IqcBillRejectedAndon, IqcBillRejectedAndonIdProperty);
        /// <summary>
        /// 一键判退预警配置
        /// </summary>
        public Andon IqcBillRejectedAndon
        {
            // Returns the Andon that the reject warning points to, using the reference property
            // keyed by the id above.
            get { return GetRefEntity(IqcBillRejectedAndonProperty); }
            set { SetRefEntity(IqcBillRejectedAndonProperty, value); }
        }
    }
}
