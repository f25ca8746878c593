/*
 * Defines a module configuration item that holds one boolean: whether the OA interface is enabled.
 * IsEnableOaInterfaceConfig supplies the default, which is false. IsEnableOaInterfaceConfigValue
 * stores the flag as a registered managed property and renders it for display.
 */
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.EMS.Repairs.Configs
{
    /// <summary>
    /// 配置项“是否启用OA接口”的定义。
    /// </summary>
    [DisplayName("是否启用OA接口")]
    [Description("启用接口后，单据提交后将触发OA审批流程，将无法在界面上直接完成单据审核")]
    public class IsEnableOaInterfaceConfig : CYVIVO.Common.Configs.ModuleConfig<IsEnableOaInterfaceConfigValue>
    {
        public override IsEnableOaInterfaceConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }

        /// <summary>
        /// Built once per config object, and DefaultValue returns this same instance on every call,
        /// so every caller sees one shared default with the flag off.
        /// </summary>
        private readonly IsEnableOaInterfaceConfigValue defaultValue = new IsEnableOaInterfaceConfigValue { IsEnableOaInterface = false };
    }

    /// <summary>
    /// 配置项“是否启用OA接口”的值类型。
    /// </summary>
    [Serializable]
    [CYVIVO.Domain.RootEntity]
    [Label("是否启用OA接口")]
    public class IsEnableOaInterfaceConfigValue : CYVIVO.Common.Configs.ConfigValue
    {
        #region Property IsEnableOaInterface

        /// <summary>
        /// 是否启用OA接口。
        /// </summary>
        [Label("是否启用OA接口")]
        public static readonly CYVIVO.Domain.Property<bool> IsEnableOaInterfaceProperty
            = P<IsEnableOaInterfaceConfigValue>.Register<bool>(e => e.IsEnableOaInterface);
        /// <summary>
        /// 是否启用OA接口。
        /// </summary>
        public bool IsEnableOaInterface
        {
            // Reads and writes go through the registered IsEnableOaInterfaceProperty rather than a
            // backing field.
            get { return this.GetProperty(IsEnableOaInterfaceProperty); }
            set { base.SetProperty(IsEnableOaInterfaceProperty, value); }
        }
        #endregion

        /// <summary>
        /// Uses bool.ToString, so the display text is True or False.
        /// </summary>
        public override string Display() => IsEnableOaInterface.ToString();
    }
}
