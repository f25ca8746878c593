/*
 * Holds one optional Andon reference as a serializable root config value. The reference is kept as
 * a nullable double id, and StorageInspectionSumbitAndonProperty is registered with that id
 * property, so the entity accessor and the id accessor are tied to the same key.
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
    [Label("装柜异常安灯维护项")]
    public partial class StorageInspectionAndonConfigValue : ConfigValue
    {
        public StorageInspectionAndonConfigValue()
        {
        }

        /// <summary>
        /// Must stay above StorageInspectionSumbitAndonProperty: static initializers run in text
        /// order and that registration takes this field.
        /// </summary>
        [Label("装柜异常配置")]
        public static readonly IRefIdProperty StorageInspectionSumbitAndonIdProperty = P<StorageInspectionAndonConfigValue>.RegisterRefId<double>(e => e.StorageInspectionSumbitAndonId);

        public Double? StorageInspectionSumbitAndonId
        {
            get { return this.GetRefNullableId(StorageInspectionSumbitAndonIdProperty); }
            set { this.SetRefNullableId(StorageInspectionSumbitAndonIdProperty, value); }
        }

        public static readonly RefEntityProperty<Andon> StorageInspectionSumbitAndonProperty = P<StorageInspectionAndonConfigValue>.RegisterRef(e => e.StorageInspectionSumbitAndon, StorageInspectionSumbitAndonIdProperty);

        public Andon StorageInspectionSumbitAndon
        {
            get { return this.GetRefEntity(StorageInspectionSumbitAndonProperty); }
            set { this.SetRefEntity(StorageInspectionSumbitAndonProperty, value); }
        }
    }
}
