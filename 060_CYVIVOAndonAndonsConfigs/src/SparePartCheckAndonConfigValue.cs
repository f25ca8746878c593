/*
 * Holds one optional Andon reference as a serializable root config value, kept as a nullable
 * double id with an entity property registered on that id property.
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
    public partial class SparePartCheckAndonConfigValue : ConfigValue
    {
        public SparePartCheckAndonConfigValue()
        {
        }

        /// <summary>
        /// Declared ahead of AndonSetProperty because static initializers run top to bottom and
        /// that registration needs this field already set.
        /// </summary>
        [Label("安灯维护")]
        public static readonly IRefIdProperty AndonSetIdProperty = P<SparePartCheckAndonConfigValue>.RegisterRefId<double>(e => e.AndonSetId);

        public Double? AndonSetId
        {
            get { return this.GetRefNullableId(AndonSetIdProperty); }
            set { this.SetRefNullableId(AndonSetIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> AndonSetProperty = P<SparePartCheckAndonConfigValue>.RegisterRef(e => e.AndonSet, AndonSetIdProperty);

        public Andon AndonSet
        {
            get { return this.GetRefEntity(AndonSetProperty); }
            set { this.SetRefEntity(AndonSetProperty, value); }
        }
    }
}
