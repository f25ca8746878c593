/*
 * Holds one optional Andon reference as a serializable root config value, kept as a nullable
 * double id with AndonSetProperty registered on that id property.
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
    public partial class UploadTranAndonConfigValue : ConfigValue
    {
        public UploadTranAndonConfigValue()
        {
        }

        /// <summary>
        /// Declared before AndonSetProperty since static fields initialize in text order and that
        /// registration reads this one.
        /// </summary>
        [Label("SAP接口上传预警安灯维护")]
        public static readonly IRefIdProperty AndonSetIdProperty = P<UploadTranAndonConfigValue>.RegisterRefId<double>(e => e.AndonSetId);

        public Double? AndonSetId
        {
            get { return this.GetRefNullableId(AndonSetIdProperty); }
            set { this.SetRefNullableId(AndonSetIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> AndonSetProperty = P<UploadTranAndonConfigValue>.RegisterRef(e => e.AndonSet, AndonSetIdProperty);

        public Andon AndonSet
        {
            get { return this.GetRefEntity(AndonSetProperty); }
            set { this.SetRefEntity(AndonSetProperty, value); }
        }
    }
}
