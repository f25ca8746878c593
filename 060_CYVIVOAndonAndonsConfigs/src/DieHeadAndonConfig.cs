/*
 * Stores a per-module setting tied to SilkWOProdNote, labelled as a specified-die-head warning,
 * that names a single Andon record. DieHeadAndonConfig returns a default DieHeadAndonConfigValue.
 * The value class keeps the Andon key under AndonIdProperty, registered with ReferenceType.Strong,
 * and the Andon entity under AndonProperty, which is registered against that id property.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    [ConfigForEntity(typeof(SilkWOProdNote))]
    [DisplayName("指定模头预警")]
    [Description("指定模头预警")]
    public class DieHeadAndonConfig : ModuleConfig<DieHeadAndonConfigValue>
    {
        /// <summary>
        /// DefaultValue returns this same instance on every read, so changes to it carry over.
        /// </summary>
        private readonly DieHeadAndonConfigValue defaultValue = new DieHeadAndonConfigValue();

        public override DieHeadAndonConfigValue DefaultValue => defaultValue;
    }

    [Serializable]
    [RootEntity]
    [Label("指定模头预警")]
    public class DieHeadAndonConfigValue : ConfigValue
    {
        [Label("安灯维护")] public static readonly IRefIdProperty AndonIdProperty = P<DieHeadAndonConfigValue>.RegisterRefId(e => e.AndonId, ReferenceType.Strong);
        public static readonly RefEntityProperty<Andon> AndonProperty = P<DieHeadAndonConfigValue>.RegisterRef(e => e.Andon, AndonIdProperty);

        public double? AndonId
        {
            get { return (double?) GetRefNullableId(AndonIdProperty); }
            set { SetRefNullableId(AndonIdProperty, value); }
        }

        public Andon Andon
        {
            get => GetRefEntity(AndonProperty);
            set => SetRefEntity(AndonProperty, value);
        }
    }
}
