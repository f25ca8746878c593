/*
 * Declares the andon setting for the glue patrol inspection bill. Its display text is the same as
 * the grass silk bill and outbound bill settings, so the entity type in ConfigForEntity is what
 * tells them apart. The value class keeps one andon link as a nullable id plus an Andon reference
 * registered on that id.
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
    ///	提仓返检消息推送-安灯维护项
    /// </summary>
    [Description("提仓返检消息推送-安灯维护项")]
    [DisplayName("提仓返检消息推送-安灯维护项")]
    [ConfigForEntity(typeof(PQC.PatrolInspBills.Glue.GluePatrolInsp))]
    public class GluePatrolInspWarehouseAndonConfig : ModuleConfig<GluePatrolInspWarehouseAndonConfigValue>
    {
        /// <summary>
        /// The initializer below creates the default once for each config object, and every read
        /// returns it by reference.
        /// </summary>
        public override GluePatrolInspWarehouseAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly GluePatrolInspWarehouseAndonConfigValue defaultValue = new GluePatrolInspWarehouseAndonConfigValue();
    }

    /// <summary>
    /// 安灯维护项
    /// </summary>
    [Label("安灯维护")]
    [RootEntity]
    [Serializable]
    public class GluePatrolInspWarehouseAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 安灯维护
        /// </summary>
        [Label("安灯维护")]
        public static readonly IRefIdProperty AndonSetIdProperty = P<GluePatrolInspWarehouseAndonConfigValue>.RegisterRefId<double>(e => e.AndonSetId);
        /// <summary>
        /// 安灯维护
        /// </summary>
        public double? AndonSetId
        {
            // Stored through the framework's nullable-id accessors, so the id may be null when no
            // andon is chosen.
            get { return GetRefNullableId(AndonSetIdProperty); }
            set { SetRefNullableId(AndonSetIdProperty, value); }
        }

        /// <summary>
        /// 安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> AndonSetProperty = P<GluePatrolInspWarehouseAndonConfigValue>.RegisterRef(e => e.AndonSet, AndonSetIdProperty);
        /// <summary>
        /// 安灯维护
        /// </summary>
        public Andon AndonSet
        {
            // Resolves the Andon through AndonSetProperty, which is registered with
            // AndonSetIdProperty as its key.
            get { return GetRefEntity(AndonSetProperty); }
            set { SetRefEntity(AndonSetProperty, value); }
        }
    }

}
