/*
 * Defines a global configuration whose value holds one optional ERP account-closing date, and how
 * that value is displayed. The config class supplies a default value created once per config
 * object, and that default starts with no closing date.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Erp
{
    /// <summary>
    /// ERP 关账配置：关账日之后上传的单据日期记到下月
    /// </summary>
    [DisplayName("ERP关账配置")]
    [Description("ERP关账日期")]
    public class AccountCloseConfig : GlobalConfig<AccountCloseConfigValue>
    {
        public override AccountCloseConfigValue DefaultValue => defaultValue;

        /// <summary>
        /// Created once per config instance. DefaultValue returns this same object on every call.
        /// </summary>
        private readonly AccountCloseConfigValue defaultValue = new AccountCloseConfigValue();
    }

    [Serializable]
    [RootEntity]
    [Label("ERP关账配置")]
    public class AccountCloseConfigValue : ConfigValue
    {
        /// <summary>
        /// 关账日期；为空时不跨月
        /// </summary>
        [Label("关账日期")]
        public static readonly Property<DateTime?> CloseDateProperty = P<AccountCloseConfigValue>.Register(e => e.CloseDate);
        /// <summary>
        /// Nullable, so an unset closing date is null rather than a minimum date.
        /// </summary>
        public DateTime? CloseDate
        {
            get { return GetProperty(CloseDateProperty); }
            set { SetProperty(CloseDateProperty, value); }
        }

        public override string Display()
        {
            // When CloseDate is null, the format yields an empty string, so the display ends right
            // after the colon.
            return $"关账日期:{CloseDate:yyyy-MM-dd}";
        }
    }
}
