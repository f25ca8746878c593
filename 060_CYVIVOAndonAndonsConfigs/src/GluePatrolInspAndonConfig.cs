/*
 * Stores a per-module setting tied to GluePatrolInsp, labelled as adhesive-back patrol-inspection
 * confirmation Andon items, that names one Andon record. GluePatrolInspAndonConfig returns a
 * default GluePatrolInspAndonConfigValue. The value keeps the key in
 * GluePatrolInspAndonIdProperty, registered with ReferenceType.Strong, and the entity in
 * GluePatrolInspAndonProperty, which is registered against that key property. Typed wrappers read
 * either form through the base class helpers.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.PatrolInspBills.Glue;

namespace CYVIVO.Andon.Andons.Configs
{
    [ConfigForEntity(typeof(GluePatrolInsp))]
    [DisplayName("背胶巡检确认安灯维护项")]
    [Description("背胶巡检确认安灯维护项")]
    public class GluePatrolInspAndonConfig : ModuleConfig<GluePatrolInspAndonConfigValue>
    {
        /// <summary>
        /// The same instance is handed back on every read of DefaultValue, so modifying it changes
        /// the default for later callers.
        /// </summary>
        private readonly GluePatrolInspAndonConfigValue defaultValue = new GluePatrolInspAndonConfigValue();

        public override GluePatrolInspAndonConfigValue DefaultValue => defaultValue;
    }

    /// <summary>
    /// This class has one Andon reference, split into a key property and an entity property that
    /// must stay registered as a pair.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("背胶巡检确认安灯维护项")]
    public class GluePatrolInspAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 背胶巡检确认安灯维护项
        /// </summary>
        [Label("背胶巡检确认安灯维护")] public static readonly IRefIdProperty GluePatrolInspAndonIdProperty = P<GluePatrolInspAndonConfigValue>.RegisterRefId(e => e.GluePatrolInspAndonId, ReferenceType.Strong);

        /// <summary>
        /// 背胶巡检确认安灯维护项
        /// </summary>
        public static readonly RefEntityProperty<Andon> GluePatrolInspAndonProperty =
            P<GluePatrolInspAndonConfigValue>.RegisterRef(e => e.GluePatrolInspAndon, GluePatrolInspAndonIdProperty);

        /// <summary>
        /// 背胶巡检确认安灯维护项
        /// </summary>
        public double? GluePatrolInspAndonId
        {
            // The stored key is cast to double? on read and written through SetRefNullableId.
            get => (double?) GetRefNullableId(GluePatrolInspAndonIdProperty);
            set => SetRefNullableId(GluePatrolInspAndonIdProperty, value);
        }

        /// <summary>
        /// 背胶巡检确认安灯维护项
        /// </summary>
        public Andon GluePatrolInspAndon
        {
            // Reads through GluePatrolInspAndonProperty, so it describes the same reference as
            // GluePatrolInspAndonId.
            get => GetRefEntity(GluePatrolInspAndonProperty);
            set => SetRefEntity(GluePatrolInspAndonProperty, value);
        }
    }
}
