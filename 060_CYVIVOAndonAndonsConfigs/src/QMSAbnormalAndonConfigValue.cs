/*
 * Stores one optional Andon reference as a serializable root config value: a nullable double id,
 * plus an entity property registered with that id property so the entity accessor is tied to the
 * id.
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
    [Label("安灯维护")]
    public partial class QMSAbnormalAndonConfigValue : ConfigValue
    {
        public QMSAbnormalAndonConfigValue()
        {
        }

        [Label("工艺确认安灯维护")]
        public static readonly IRefIdProperty AndonSetIdProperty = P<QMSAbnormalAndonConfigValue>.RegisterRefId<double>(e => e.AndonSetId);

        public Double? AndonSetId
        {
            get { return this.GetRefNullableId(AndonSetIdProperty); }
            set { this.SetRefNullableId(AndonSetIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> AndonSetProperty = P<QMSAbnormalAndonConfigValue>.RegisterRef(e => e.AndonSet, AndonSetIdProperty);

        public Andon AndonSet
        {
            get { return this.GetRefEntity(AndonSetProperty); }
            set { this.SetRefEntity(AndonSetProperty, value); }
        }
    }
}
