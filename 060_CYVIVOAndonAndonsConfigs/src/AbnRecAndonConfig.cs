/*
 * Stores a per-module setting tied to ProdNoteAbnormalRecord that names three AndonType records:
 * one for tufting abnormalities, one for adhesive-back abnormalities and one for all other
 * abnormalities. AbnRecAndonConfig is the config holder and hands out a default
 * AbnRecAndonConfigValue. The value class keeps each setting as a pair of managed properties: an
 * id property that holds the key, and a reference property that is registered against that id
 * property. The CLR wrappers have no backing fields. They read and write only through the base
 * class's GetRef/SetRef helpers.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.AbnormalRecords;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    [ConfigForEntity(typeof(ProdNoteAbnormalRecord))]
    [DisplayName("异常记录表安灯维护项")]
    [Description("异常记录表安灯维护项")]
    public class AbnRecAndonConfig : ModuleConfig<AbnRecAndonConfigValue>
    {
        /// <summary>
        /// One instance is created per config object, and DefaultValue returns that same instance
        /// on every read. Changing its properties therefore changes the default that later reads
        /// see.
        /// </summary>
        private readonly AbnRecAndonConfigValue defaultValue = new AbnRecAndonConfigValue();

        public override AbnRecAndonConfigValue DefaultValue => defaultValue;
    }

    [Serializable]
    [RootEntity]
    [Label("异常记录表安灯维护项")]
    public class AbnRecAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// The key type is passed explicitly as double, matching the double? wrappers below. The
        /// other config values in these files call RegisterRefId without a type argument.
        /// </summary>
        [Label("簇绒异常安灯类型")] public static readonly IRefIdProperty TuftingAndonTypeIdProperty = P<AbnRecAndonConfigValue>.RegisterRefId<double>(e => e.TuftingAndonTypeId, ReferenceType.Strong);
        public static readonly RefEntityProperty<AndonType> TuftingAndonTypeProperty = P<AbnRecAndonConfigValue>.RegisterRef(e => e.TuftingAndonType, TuftingAndonTypeIdProperty);
        [Label("背胶异常安灯类型")] public static readonly IRefIdProperty AdhesiveBackAndonTypeIdProperty = P<AbnRecAndonConfigValue>.RegisterRefId<double>(e => e.AdhesiveBackAndonTypeId, ReferenceType.Strong);
        public static readonly RefEntityProperty<AndonType> AdhesiveBackAndonTypeProperty = P<AbnRecAndonConfigValue>.RegisterRef(e => e.AdhesiveBackAndonType, AdhesiveBackAndonTypeIdProperty);
        [Label("其他异常安灯类型")] public static readonly IRefIdProperty OtherAndonTypeIdProperty = P<AbnRecAndonConfigValue>.RegisterRefId<double>(e => e.OtherAndonTypeId, ReferenceType.Strong);
        public static readonly RefEntityProperty<AndonType> OtherAndonTypeProperty = P<AbnRecAndonConfigValue>.RegisterRef(e => e.OtherAndonType, OtherAndonTypeIdProperty);

        /// <summary>
        /// 簇绒异常安灯类型
        /// </summary>
        public double? TuftingAndonTypeId
        {
            // The stored id is cast to double? before it is returned. TuftingAndonType below reads
            // the same reference as an AndonType entity instead of a key.
            get { return (double?) GetRefNullableId(TuftingAndonTypeIdProperty); }
            set { SetRefNullableId(TuftingAndonTypeIdProperty, value); }
        }

        /// <summary>
        /// 簇绒异常安灯类型
        /// </summary>
        public AndonType TuftingAndonType
        {
            // Goes through TuftingAndonTypeProperty, which was registered with
            // TuftingAndonTypeIdProperty, so this entity and TuftingAndonTypeId describe one
            // stored reference.
            get => GetRefEntity(TuftingAndonTypeProperty);
            set => SetRefEntity(TuftingAndonTypeProperty, value);
        }

        /// <summary>
        /// 背胶异常安灯类型
        /// </summary>
        public double? AdhesiveBackAndonTypeId
        {
            // Key of the adhesive-back AndonType. It follows the same cast-to-double? pattern as
            // TuftingAndonTypeId.
            get { return (double?) GetRefNullableId(AdhesiveBackAndonTypeIdProperty); }
            set { SetRefNullableId(AdhesiveBackAndonTypeIdProperty, value); }
        }

        /// <summary>
        /// 背胶异常安灯类型
        /// </summary>
        public AndonType AdhesiveBackAndonType
        {
            get => GetRefEntity(AdhesiveBackAndonTypeProperty);
            set => SetRefEntity(AdhesiveBackAndonTypeProperty, value);
        }

        /// <summary>
        /// 其他异常安灯类型
        /// </summary>
        public double? OtherAndonTypeId
        {
            // Key of the AndonType used for abnormalities that are neither tufting nor
            // adhesive-back.
            get { return (double?) GetRefNullableId(OtherAndonTypeIdProperty); }
            set { SetRefNullableId(OtherAndonTypeIdProperty, value); }
        }

        /// <summary>
        /// 其他异常安灯类型
        /// </summary>
        public AndonType OtherAndonType
        {
            get => GetRefEntity(OtherAndonTypeProperty);
            set => SetRefEntity(OtherAndonTypeProperty, value);
        }
    }
}
