/*
 * Holds a nullable YesNo switch and one optional Andon reference as a serializable root config
 * value; the reference is a nullable double id with an entity property registered on that id
 * property.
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
    [Label("订单能耗超标预警")]
    public partial class WorkOrderOverAndonConfigValue : ConfigValue
    {
        public WorkOrderOverAndonConfigValue()
        {
        }

        /// <summary>
        /// Nullable, so a new instance leaves it null, which is distinct from every YesNo member.
        /// </summary>
        [Label("是否开启")]
        public static readonly Property<YesNo?> IsOpenProperty = P<WorkOrderOverAndonConfigValue>.Register(e => e.IsOpen);

        public YesNo? IsOpen
        {
            get { return GetProperty(IsOpenProperty); }
            set { SetProperty(IsOpenProperty, value); }
        }

        /// <summary>
        /// Must stay above AndonProperty, whose registration reads this static field during
        /// in-order static initialization.
        /// </summary>
        [Label("设备部确认安灯维护:")]
        public static readonly IRefIdProperty AndonIdProperty = P<WorkOrderOverAndonConfigValue>.RegisterRefId<double>(e => e.AndonId);

        public Double? AndonId
        {
            get { return this.GetRefNullableId(AndonIdProperty); }
            set { this.SetRefNullableId(AndonIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> AndonProperty = P<WorkOrderOverAndonConfigValue>.RegisterRef(e => e.Andon, AndonIdProperty);

        public Andon Andon
        {
            get { return this.GetRefEntity(AndonProperty); }
            set { this.SetRefEntity(AndonProperty, value); }
        }
    }
}
