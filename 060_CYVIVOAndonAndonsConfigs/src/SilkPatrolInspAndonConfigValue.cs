/*
 * Holds one optional Andon reference as a serializable root config value. The reference is kept as
 * a nullable double id, and SilkPatrolInspAndonProperty is registered with that id property, which
 * ties the entity accessor to the id accessor.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    [Serializable]
    [RootEntity]
    [Label("草丝巡检确认安灯维护项")]
    public partial class SilkPatrolInspAndonConfigValue : ConfigValue
    {
        public SilkPatrolInspAndonConfigValue()
        {
        }

        /// <summary>
        /// Must be declared before SilkPatrolInspAndonProperty because static fields initialize in
        /// text order and that registration passes this field.
        /// </summary>
        [Label("草丝巡检确认安灯维护项")]
        public static readonly IRefIdProperty SilkPatrolInspAndonIdProperty = P<SilkPatrolInspAndonConfigValue>.RegisterRefId<double>(e => e.SilkPatrolInspAndonId);

        public Double? SilkPatrolInspAndonId
        {
            get { return this.GetRefNullableId(SilkPatrolInspAndonIdProperty); }
            set { this.SetRefNullableId(SilkPatrolInspAndonIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> SilkPatrolInspAndonProperty = P<SilkPatrolInspAndonConfigValue>.RegisterRef(e => e.SilkPatrolInspAndon, SilkPatrolInspAndonIdProperty);

        public Andon SilkPatrolInspAndon
        {
            get { return this.GetRefEntity(SilkPatrolInspAndonProperty); }
            set { this.SetRefEntity(SilkPatrolInspAndonProperty, value); }
        }
    }
}
