/*
 * Declares the completion material return andon setting attached to the lawn shop production note.
 * Its value class, MtlRtnAndonConfigValue, calls its single link MaterialReturnAndon. That link
 * has nothing to do with the MaterialReturnAndonConfig class above, which is attached to the
 * tufting production note.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary>
    ///	完工退料安灯维护项
    /// </summary>
    [Description("完工退料安灯维护项")]
    [DisplayName("完工退料安灯维护项")]
    [ConfigForEntity(typeof(MES.LawnWorkOrders.LawnShopProdNote))]
    public class MtlRtnAndonConfig : ModuleConfig<MtlRtnAndonConfigValue>
    {
        /// <summary>
        /// Returns the single default instance created for this config object.
        /// </summary>
        public override MtlRtnAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly MtlRtnAndonConfigValue defaultValue = new MtlRtnAndonConfigValue();
    }


    /// <summary>
    /// 完工退料安灯维护项
    /// </summary>
    [Label("完工退料安灯维护项")]
    [RootEntity]
    [Serializable]
    public class MtlRtnAndonConfigValue : ConfigValue
    {
        /// <summary>
        /// 退料安灯维护
        /// </summary>
        [Label("退料安灯维护")]
        public static readonly IRefIdProperty MaterialReturnAndonIdProperty = P<MtlRtnAndonConfigValue>.RegisterRefId<double>(e => e.MaterialReturnAndonId);
        /// <summary>
        /// 退料安灯维护
        /// </summary>
        public double? MaterialReturnAndonId
        {
            // Nullable id, stored through GetRefNullableId and SetRefNullableId.
            get { return GetRefNullableId(MaterialReturnAndonIdProperty); }
            set { SetRefNullableId(MaterialReturnAndonIdProperty, value); }
        }

        /// <summary>
        /// 退料安灯维护
        /// </summary>
        public static readonly RefEntityProperty<Andon> MaterialReturnAndonProperty = P<MtlRtnAndonConfigValue>.RegisterRef(e => e.MaterialReturnAndon, MaterialReturnAndonIdProperty);
        /// <summary>
        /// 退料安灯维护
        /// </summary>
        public Andon MaterialReturnAndon
        {
            // Andon reference registered against MaterialReturnAndonIdProperty, so it follows the
            // id above.
            get { return GetRefEntity(MaterialReturnAndonProperty); }
            set { SetRefEntity(MaterialReturnAndonProperty, value); }
        }
    }
}
