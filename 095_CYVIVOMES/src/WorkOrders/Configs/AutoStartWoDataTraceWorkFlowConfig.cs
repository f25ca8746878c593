/*
 * Defines a module config whose value holds one boolean flag: whether creating a work order
 * automatically starts a trace workflow. The config class gives out a single default value object,
 * built with no property assigned. The value class stores the flag through its registered managed
 * property.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Configs
{

    [DisplayName("工单创建是否自动发起追溯流程 配置")]
    [Description("工单创建是否自动发起追溯流程 配置")]
    public class AutoStartWoDataTraceWorkFlowConfig : ModuleConfig<AutoStartWoDataTraceWorkFlowConfigValue>
    {
        /// <summary>
        /// Built once per config instance and returned directly by every DefaultValue read, so a
        /// caller that changes this object changes the default seen by later reads on the same
        /// config.
        /// </summary>
        private readonly AutoStartWoDataTraceWorkFlowConfigValue defaultValue = new AutoStartWoDataTraceWorkFlowConfigValue();

        public override AutoStartWoDataTraceWorkFlowConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("工单创建是否自动发起追溯流程 配置值")]
    public class AutoStartWoDataTraceWorkFlowConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否自动发起
        /// </summary>
        [Label("是否自动发起")]
        public static readonly Property<bool> IsAutoStartProperty =
            P<AutoStartWoDataTraceWorkFlowConfigValue>.Register(e => e.IsAutoStart);
        /// <summary>
        /// Read and written through IsAutoStartProperty, so the stored flag sits in
        /// managed-property storage like every other ConfigValue field.
        /// </summary>
        public bool IsAutoStart
        {
            get { return GetProperty(IsAutoStartProperty); }
            set { SetProperty(IsAutoStartProperty, value); }
        }
    }

}
