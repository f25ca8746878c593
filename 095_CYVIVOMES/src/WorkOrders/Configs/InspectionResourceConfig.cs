/*
 * Defines a module config holding the names of the lines used for production inspection, all kept
 * in one string. The default value is an instance with nothing assigned. Display turns a missing
 * value into an empty string, so callers of Display get text rather than null.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.WorkOrders.Configs
{
    /// <summary>
    /// 生产检验资源配置
    /// </summary>
    [DisplayName("生产检验资源配置")]
    [Description("生产检验资源配置")]
    public class InspectionResourceConfig : ModuleConfig<InspectionResourceConfigValue>
    {
        /// <summary>
        /// Empty initializer: ResourceNames stays unassigned in the default instance.
        /// </summary>
        private readonly InspectionResourceConfigValue defaultValue = new InspectionResourceConfigValue
        {
        };

        public override InspectionResourceConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [Label("生产检验资源配置")]
    [RootEntity]
    public class InspectionResourceConfigValue : ConfigValue
    {
        #region 属性
        /// <summary>
        /// 资源名称
        /// </summary>
        [Label("校验产线")]
        public static readonly Property<string> ResourceNamesProperty = P<InspectionResourceConfigValue>.Register(e => e.ResourceNames);
        public string ResourceNames
        {
            get { return GetProperty(ResourceNamesProperty); }
            set { SetProperty(ResourceNamesProperty, value); }
        }
        #endregion

        public override string Display()
        {
            // For example, the default instance, whose ResourceNames is null, displays as an empty
            // string.
            return ResourceNames ?? string.Empty;
        }
    }
}
