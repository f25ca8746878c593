/*
 * Holds the setting for spare-part life monitoring alerts as a module config whose value refers to
 * one Alerter entity. The config class returns a default value that it builds once. That value
 * object keeps the alerter's id and its entity through a linked pair of registered properties.
 */
using CYVIVO.Alert;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.Equipments.Configs
{
    /// <summary>
    /// [L10n("备件寿命监控通知预警配置")]
    /// </summary>
    [DisplayName("备件寿命监控通知预警配置")]
    [Description("用于设备台账配置项,备件寿命监控通知预警配置")]
    public class SparePartLifeAlerterConfig : ModuleConfig<SparePartLifeAlerterConfigValue>
    {
        /// <summary>
        /// This is built once for each config instance, so every read of DefaultValue returns this
        /// same object and later reads see any change made to it.
        /// </summary>
        private readonly SparePartLifeAlerterConfigValue defaultValue = new SparePartLifeAlerterConfigValue();

        /// <summary>    
        /// 配置默认值    
        /// </summary>    
        public override SparePartLifeAlerterConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
    }

    /// <summary>
    /// [L10n("备件寿命监控通知配置项")]
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("备件寿命监控通知配置项")]
    public class SparePartLifeAlerterConfigValue : ConfigValue
    {
        #region Property

        [Label("预警")]
        public static readonly IRefIdProperty AlerterIdProperty =
            P<SparePartLifeAlerterConfigValue>.RegisterRefId(e => e.AlerterId, ReferenceType.Normal);
        /// <summary>
        /// The id is read through GetRefId and cast to double, and it is written through SetRefId.
        /// The id is what AlerterProperty below is linked to.
        /// </summary>
        public double AlerterId
        {
            get { return (double)GetRefId(AlerterIdProperty); }
            set { SetRefId(AlerterIdProperty, value); }
        }
        /// <summary>
        /// This is registered against AlerterIdProperty, so the Alerter entity is resolved from the
        /// id stored above and stays tied to it.
        /// </summary>
        public static readonly RefEntityProperty<Alerter> AlerterProperty =
            P<SparePartLifeAlerterConfigValue>.RegisterRef(e => e.Alerter, AlerterIdProperty);
        public Alerter Alerter
        {
            get { return GetRefEntity(AlerterProperty); }
            set { SetRefEntity(AlerterProperty, value); }
        }

        #endregion
    }
}
