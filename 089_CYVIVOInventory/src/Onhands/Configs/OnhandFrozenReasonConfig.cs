/*
 * Holds the module setting that names the default reasons for freezing and unfreezing on-hand
 * stock. OnhandFrozenReasonConfig returns a new OnhandFrozenReasonConfigValue as its default. That
 * value keeps two independent Reason references, each stored as a double id property with an
 * entity property registered on top of it.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;
using System.ComponentModel;

namespace CYVIVO.Inventory.Onhands.Configs
{

    /// <summary>
    /// 库存冻结/解冻原因配置
    /// </summary>
    [DisplayName("库存冻结/解冻原因配置")]
    [Description("配置冻结，解冻的原因")]
    public class OnhandFrozenReasonConfig : ModuleConfig<OnhandFrozenReasonConfigValue>
    {
        /// <summary>
        /// 配置默认值
        /// </summary>
        public override OnhandFrozenReasonConfigValue DefaultValue => new OnhandFrozenReasonConfigValue();
    }

    /// <summary>
    /// 库存冻结/解冻原因配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库存冻结/解冻原因")]
    public class OnhandFrozenReasonConfigValue : ConfigValue
    {
        /// <summary>
        /// 冻结原因
        /// </summary>
        [Label("冻结原因")]
        public static readonly IRefIdProperty FrozenReasonIdProperty = P<OnhandFrozenReasonConfigValue>.RegisterRefId<double>(e => e.FrozenReasonId, ReferenceType.Index);
        /// <summary>
        /// 冻结原因Id
        /// </summary>
        public double FrozenReasonId
        {
            // Casts the stored id straight to double, so the id must be present as a boxed double
            // whenever this getter runs.
            get { return (double)GetRefId(FrozenReasonIdProperty); }
            set { SetRefId(FrozenReasonIdProperty, value); }
        }
        /// <summary>
        /// 冻结原因
        /// </summary>
        public static readonly RefEntityProperty<Reason> FrozenReasonProperty = P<OnhandFrozenReasonConfigValue>.RegisterRef(e => e.FrozenReason, FrozenReasonIdProperty);
        /// <summary>
        /// 冻结原因
        /// </summary>
        public Reason FrozenReason
        {
            // Reads through FrozenReasonProperty, which is bound to FrozenReasonIdProperty, so
            // assigning a Reason here and assigning FrozenReasonId address the same stored
            // reference.
            get { return GetRefEntity(FrozenReasonProperty); }
            set { SetRefEntity(FrozenReasonProperty, value); }
        }
        /// <summary>
        /// 解冻原因
        /// </summary>
        [Label("解冻原因")]
        public static readonly IRefIdProperty UnFrozenReasonIdProperty = P<OnhandFrozenReasonConfigValue>.RegisterRefId<double>(e => e.UnFrozenReasonId, ReferenceType.Index);
        /// <summary>
        /// 解冻原因Id
        /// </summary>
        public double UnFrozenReasonId
        {
            // Follows the same pattern as FrozenReasonId but uses its own id property, so the
            // freeze and unfreeze reasons can point to the same Reason or to different ones.
            get { return (double)GetRefId(UnFrozenReasonIdProperty); }
            set { SetRefId(UnFrozenReasonIdProperty, value); }
        }
        /// <summary>
        /// 解冻原因
        /// </summary>
        public static readonly RefEntityProperty<Reason> UnFrozenReasonProperty = P<OnhandFrozenReasonConfigValue>.RegisterRef(e => e.UnFrozenReason, UnFrozenReasonIdProperty);
        /// <summary>
        /// 解冻原因
        /// </summary>
        public Reason UnFrozenReason
        {
            // Bound to UnFrozenReasonIdProperty, not to the freeze id, so changing one reason
            // never moves the other.
            get { return GetRefEntity(UnFrozenReasonProperty); }
            set { SetRefEntity(UnFrozenReasonProperty, value); }
        }
    }
}
