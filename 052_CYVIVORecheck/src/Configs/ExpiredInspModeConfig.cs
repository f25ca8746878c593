/*
 * Defines a configurable value holding the inspection mode name used to recognise overdue
 * rechecks, and the module config that supplies it with a built-in default name.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.Recheck.Configs
{
    [Label("超期复检对应检验方式名称配置"), RootEntity, Serializable]
    public class ExpiredInspModeConfigValue : ConfigValue
    {
        #region Property

        [Label("检验方式名称")]
        public static readonly Property<string> ExpiredInspModeProperty = P<ExpiredInspModeConfigValue>.Register(e => e.ExpiredInspMode);
        public string ExpiredInspMode
        {
            get { return GetProperty(ExpiredInspModeProperty); }
            set { this.SetProperty(ExpiredInspModeProperty, value); }
        }

        /// <summary>
        /// Display text is the bare mode name, with no label or formatting added.
        /// </summary>
        public override string Display()
        {
            return ExpiredInspMode;
        }

        #endregion
    }


    [Description("超期复检对应检验方式名称。用于根据检验方式判断是否超期复检。"), DisplayName("超期复检对应检验方式名称")]
    public class ExpiredInspModeConfig : ModuleConfig<ExpiredInspModeConfigValue>
    {
        /// <summary>
        /// Returns the same instance on every call, so changes made through DefaultValue persist
        /// for later callers.
        /// </summary>
        public override ExpiredInspModeConfigValue DefaultValue => defaultValue;

        readonly ExpiredInspModeConfigValue defaultValue = new ExpiredInspModeConfigValue()
        {
            ExpiredInspMode = "正常"
        };
    }

}
