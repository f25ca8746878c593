/*
 * Declares the andon setting attached to the grass silk bill. Unlike most settings here, its value
 * class holds two independent andon links, AndonSet and AndonResultSet. Each is stored as a
 * nullable double id, with an Andon reference registered against that id. The second link is
 * labelled as the notice for a production weighing material label that has no inspection result.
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
    [ConfigForEntity(typeof(PQC.GrassSilkBills.GrassSilkBill))]
    public class GrassSilkBillAndonConfig : ModuleConfig<GrassSilkBillAndonConfigValue>
    {
        /// <summary>
        /// There is one default value object for each config instance, created by the field
        /// initializer and shared by every read.
        /// </summary>
        public override GrassSilkBillAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly GrassSilkBillAndonConfigValue defaultValue = new GrassSilkBillAndonConfigValue();
    }

    /// <summary>
    /// 安灯维护项
    /// </summary>
    [Label("安灯维护")]
    [RootEntity]
    [Serializable]
    public class GrassSilkBillAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 安灯维护
        /// </summary>
        [Label("安灯维护")]
        public static readonly IRefIdProperty AndonSetIdProperty = P<GrassSilkBillAndonConfigValue>.RegisterRefId<double>(e => e.AndonSetId);
        /// <summary>
        /// 安灯维护
        /// </summary>
        public double? AndonSetId
        {
            // Id of the first link, read and written with the framework's nullable-id accessors.
            get { return GetRefNullableId(AndonSetIdProperty); }
            set { SetRefNullableId(AndonSetIdProperty, value); }
        }

        /// <summary>
        /// 安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> AndonSetProperty = P<GrassSilkBillAndonConfigValue>.RegisterRef(e => e.AndonSet, AndonSetIdProperty);
        /// <summary>
        /// 安灯维护
        /// </summary>
        public Andon AndonSet
        {
            // Returns the Andon for the first link, which shares its key with AndonSetId.
            get { return GetRefEntity(AndonSetProperty); }
            set { SetRefEntity(AndonSetProperty, value); }
        }


        /// <summary>
        /// 生产称重物料标签无检验结果通知
        /// </summary>
        [Label("生产称重物料标签无检验结果通知")]
        public static readonly IRefIdProperty AndonResultSetIdProperty = P<GrassSilkBillAndonConfigValue>.RegisterRefId<double>(e => e.AndonResultSetId);
        /// <summary>
        /// 生产称重物料标签无检验结果通知
        /// </summary>
        public double? AndonResultSetId
        {
            // Id of the second link. It is stored apart from AndonSetId, so each of the two andons
            // can be set or left empty on its own.
            get { return GetRefNullableId(AndonResultSetIdProperty); }
            set { SetRefNullableId(AndonResultSetIdProperty, value); }
        }

        /// <summary>
        /// 生产称重物料标签无检验结果通知
        /// </summary>
        public static readonly RefEntityProperty<Andon> AndonResultSetProperty = P<GrassSilkBillAndonConfigValue>.RegisterRef(e => e.AndonResultSet, AndonResultSetIdProperty);
        /// <summary>
        /// 生产称重物料标签无检验结果通知
        /// </summary>
        public Andon AndonResultSet
        {
            // Returns the Andon tied to AndonResultSetId through AndonResultSetProperty.
            get { return GetRefEntity(AndonResultSetProperty); }
            set { SetRefEntity(AndonResultSetProperty, value); }
        }
    }
}
