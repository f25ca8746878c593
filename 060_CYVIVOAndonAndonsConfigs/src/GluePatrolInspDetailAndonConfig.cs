/*
 * Declares a module setting attached to the glue patrol inspection detail entity, through which
 * one andon record is chosen. GluePatrolInspDetailAndonConfig hands out a default value object.
 * GluePatrolInspDetailAndonConfigValue holds the choice as a nullable double id registered with
 * the framework, plus an Andon reference registered against that same id property, so the id and
 * the entity describe one stored link.
 */
using System;
using CYVIVO.Andon.Andons;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary>
    ///	异常调试通知单安灯维护项
    /// </summary>
    [Description("异常调试通知单安灯")]
    [DisplayName("异常调试通知单安灯")]
    [ConfigForEntity(typeof(PQC.PatrolInspBills.Glue.GluePatrolInspDetail))]
    public class GluePatrolInspDetailAndonConfig : ModuleConfig<GluePatrolInspDetailAndonConfigValue>
    {
        /// <summary>
        /// Each read returns the same instance, which the field initializer below builds once for
        /// each config object, so changes made to it stay visible to later reads.
        /// </summary>
        public override GluePatrolInspDetailAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly GluePatrolInspDetailAndonConfigValue defaultValue = new GluePatrolInspDetailAndonConfigValue();
    }

    /// <summary>
    /// 异常调试通知单安灯维护项
    /// </summary>
    [Label("异常调试通知单安灯")]
    [RootEntity]
    [Serializable]
    public class GluePatrolInspDetailAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 异常调试通知单安灯维护
        /// </summary>
        [Label("异常调试通知单安灯维护")]
        public static readonly IRefIdProperty GluePatrolInspDetailAndonIdProperty = P<GluePatrolInspDetailAndonConfigValue>.RegisterRefId<double>(e => e.GluePatrolInspDetailAndonId);
        /// <summary>
        /// 异常调试通知单安灯维护
        /// </summary>
        public double? GluePatrolInspDetailAndonId
        {
            // The id is nullable, so the setting can stay empty. Reads and writes go through the
            // framework's nullable-id accessors, keyed by the registered property, instead of a
            // backing field.
            get { return GetRefNullableId(GluePatrolInspDetailAndonIdProperty); }
            set { SetRefNullableId(GluePatrolInspDetailAndonIdProperty, value); }
        }

        /// <summary>
        /// 异常调试通知单安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> GluePatrolInspDetailAndonProperty = P<GluePatrolInspDetailAndonConfigValue>.RegisterRef(e => e.GluePatrolInspDetailAndon, GluePatrolInspDetailAndonIdProperty);
        /// <summary>
        /// 异常调试通知单安灯维护
        /// </summary>
        public Andon GluePatrolInspDetailAndon
        {
            // Reads the Andon through the reference property registered against the id above, so
            // this property and the id describe the same link.
            get { return GetRefEntity(GluePatrolInspDetailAndonProperty); }
            set { SetRefEntity(GluePatrolInspDetailAndonProperty, value); }
        }
    }
}
