/*
 * Holds one boolean audit switch as a serializable root config entity; the flag is a registered
 * property read and written through GetProperty and SetProperty, and Display shows it as "True" or
 * "False".
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt.Configs
{
    /// <summary>
    /// 退料单是否审核配置值
    /// </summary>
    [Serializable]
    [Label("退料单是否审核")]
    [RootEntity]
    public class RetAsnAuditConfigValue : ConfigValue
    {
        [Label("是否审核")]
        public static readonly Property<bool> IsAuditProperty = P<RetAsnAuditConfigValue>.Register(e => e.IsAudit);
        public bool IsAudit
        {
            get { return GetProperty(IsAuditProperty); }
            set { SetProperty(IsAuditProperty, value); }
        }
        public override string Display()
        {
            return this.IsAudit.ToString();
        }
    }
}
