/*
 * Declares the module setting that controls whether generated stock orders need approval. It
 * supplies a default value in which approval is off. The value type holds one bool, which is also
 * its display member.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.StockOrders.Configs
{
    /// <summary>
    /// 备料单配置：生成的备料单是否需要审核
    /// </summary>
    [DisplayName("备料单配置")]
    [Description("用于配置生成的备料单是否需要审核")]
    public class StockOrderAuditConfig : ModuleConfig<StockOrderAuditConfigValue>
    {
        /// <summary>
        /// A single instance per config object, returned unchanged by DefaultValue.
        /// </summary>
        private readonly StockOrderAuditConfigValue defaultValue = new StockOrderAuditConfigValue
        {
            IsAudit = false,
        };

        /// <summary>
        /// When nothing is stored, approval is not required.
        /// </summary>
        public override StockOrderAuditConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }

    /// <summary>
    /// 备料单配置值
    /// </summary>
    [RootEntity]
    [Label("备料单配置")]
    [DisplayMember(nameof(IsAudit))]
    [Serializable]
    public class StockOrderAuditConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否需要审核
        /// </summary>
        [Label("是否需要审核")]
        public static readonly Property<bool> IsAuditProperty = P<StockOrderAuditConfigValue>.Register(e => e.IsAudit);
        public bool IsAudit
        {
            get { return this.GetProperty(IsAuditProperty); }
            set { this.SetProperty(IsAuditProperty, value); }
        }
    }
}
