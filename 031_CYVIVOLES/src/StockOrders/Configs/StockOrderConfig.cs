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
    public class StockOrderConfig : ModuleConfig<StockOrderConfigValue>
    {
        private readonly StockOrderConfigValue defaultValue = new StockOrderConfigValue
        {
            IsAudit = false,
        };

        public override StockOrderConfigValue DefaultValue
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
    public class StockOrderConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否需要审核
        /// </summary>
        [Label("是否需要审核")]
        public static readonly Property<bool> IsAuditProperty = P<StockOrderConfigValue>.Register(e => e.IsAudit);
        public bool IsAudit
        {
            get { return this.GetProperty(IsAuditProperty); }
            set { this.SetProperty(IsAuditProperty, value); }
        }
    }
}
