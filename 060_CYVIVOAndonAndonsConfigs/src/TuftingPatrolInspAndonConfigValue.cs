/*
 * Holds one optional Andon reference as a serializable root config value. It is kept as a nullable
 * double id, and TuftingPatrolInspAndonProperty is registered with that id property, tying the
 * entity accessor to the id accessor.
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
    [Label("簇绒巡检确认安灯维护项")]
    public partial class TuftingPatrolInspAndonConfigValue : ConfigValue
    {
        public TuftingPatrolInspAndonConfigValue()
        {
        }

        /// <summary>
        /// Stays above TuftingPatrolInspAndonProperty because static initializers run in text order
        /// and that registration passes this field.
        /// </summary>
        [Label("簇绒巡检确认安灯维护项")]    
        public static readonly IRefIdProperty TuftingPatrolInspAndonIdProperty = P<TuftingPatrolInspAndonConfigValue>.RegisterRefId<double>(e => e.TuftingPatrolInspAndonId);

        public Double? TuftingPatrolInspAndonId
        {
            get { return this.GetRefNullableId(TuftingPatrolInspAndonIdProperty); }
            set { this.SetRefNullableId(TuftingPatrolInspAndonIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> TuftingPatrolInspAndonProperty = P<TuftingPatrolInspAndonConfigValue>.RegisterRef(e => e.TuftingPatrolInspAndon, TuftingPatrolInspAndonIdProperty);

        public Andon TuftingPatrolInspAndon
        {
            get { return this.GetRefEntity(TuftingPatrolInspAndonProperty); }
            set { this.SetRefEntity(TuftingPatrolInspAndonProperty, value); }
        }
    }
}
