/*
 * Declares the warning setting for a change in hole count when the spinneret plate is replaced,
 * attached to the silk work order production note. The value class keeps one andon link as a
 * nullable id and an Andon reference registered against it.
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
    ///	喷丝板更换孔数变更预警
    /// </summary>
    [Description("喷丝板更换孔数变更预警")]
    [DisplayName("喷丝板更换孔数变更预警")]
    [ConfigForEntity(typeof(MES.SilkWorkOrders.SilkWOProdNote))]
    public class ProductSpinPlateAndonConfig : ModuleConfig<ProductSpinPlateAndonConfigValue>
    {
        /// <summary>
        /// The initializer makes the default value once, and every read returns it.
        /// </summary>
        public override ProductSpinPlateAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly ProductSpinPlateAndonConfigValue defaultValue = new ProductSpinPlateAndonConfigValue();
    }
    /// <summary>
    /// 喷丝板更换孔数变更预警
    /// </summary>
    [Label("喷丝板更换孔数变更预警")]
    [RootEntity]
    [Serializable]
    public class ProductSpinPlateAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 安灯维护
        /// </summary>
        [Label("安灯维护")]
        public static readonly IRefIdProperty AndonIdProperty = P<ProductSpinPlateAndonConfigValue>.RegisterRefId<double>(e => e.AndonId);
        /// <summary>
        /// 安灯维护
        /// </summary>
        public double? AndonId
        {
            // Nullable id, stored through the nullable-id accessors on AndonIdProperty.
            get { return GetRefNullableId(AndonIdProperty); }
            set { SetRefNullableId(AndonIdProperty, value); }
        }

        /// <summary>
        /// 安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> AndonProperty = P<ProductSpinPlateAndonConfigValue>.RegisterRef(e => e.Andon, AndonIdProperty);
        /// <summary>
        /// 安灯维护
        /// </summary>
        public Andon Andon
        {
            // The property has the same name as its type, Andon. It resolves the entity through
            // AndonProperty, which is keyed by AndonIdProperty.
            get { return GetRefEntity(AndonProperty); }
            set { SetRefEntity(AndonProperty, value); }
        }
    }
}
