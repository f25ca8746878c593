/*
 * Defines a module configuration whose value holds one string of target warehouses for transfers
 * without labels. NoLabelTagetVMConfigValue stores that string through a registered managed
 * property and returns it as its display text. NoLabelTagetVMConfig binds that value type to the
 * module config and supplies the default.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.Warehouses.Configs
{
    /// <summary>
    /// 无标签调拨目标仓库配置
    /// </summary>
    [RootEntity]
    [Label("无标签调拨目标仓库")]
    [Serializable]
    public class NoLabelTagetVMConfigValue : ConfigValue
    {
        /// <summary>
        /// 目标仓库
        /// </summary>
        [Label("目标仓库")]
        public readonly static Property<string> TargetsProperty = P<NoLabelTagetVMConfigValue>.Register(e => e.Targets);
        public string Targets
        {
            get { return GetProperty(TargetsProperty); }
            set { SetProperty(TargetsProperty, value); }
        }


        public override string Display()
        {
            return Targets;
        }

    }

    /// <summary>
    /// 仓库相关参数
    /// </summary>
    [System.ComponentModel.DisplayName("无标签调拨目标仓库")]
    [System.ComponentModel.Description("无标签调拨目标仓库配置")]
    public class NoLabelTagetVMConfig : ModuleConfig<NoLabelTagetVMConfigValue>
    {
        /// <summary>
        /// The expression body builds a new instance on every read, so callers never share or
        /// change one default object.
        /// </summary>
        public override NoLabelTagetVMConfigValue DefaultValue => new NoLabelTagetVMConfigValue();
    }
}
