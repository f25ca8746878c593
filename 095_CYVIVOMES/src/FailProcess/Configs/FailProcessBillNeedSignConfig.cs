/*
 * Holds a module setting for failure-process bills made of two boolean flags, one for the operator
 * and one for quality control, both true by default. The config class hands out a single default
 * value object. The value class stores each flag as a registered managed property and turns both
 * into a localized summary line.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.FailProcess.Configs
{
    /// <summary>
    /// 失效工序单据是否需要签名配置
    /// </summary>
    [DisplayName("配置签名是否校验密码")]
    [Description("启用时校验签名密码")]
    public class FailProcessBillNeedSignConfig:ModuleConfig<FailProcessBillNeedSignConfigValue>
    {
        /// <summary>
        /// Both flags are set to true here as well as in the value constructor, so the default
        /// reads true for each even if the constructor changes.
        /// </summary>
        private readonly FailProcessBillNeedSignConfigValue defaultValue = new FailProcessBillNeedSignConfigValue() { OperatorNeedSign = true, AuditerNeedSign = true };

        public override FailProcessBillNeedSignConfigValue DefaultValue => defaultValue;
    }

    /// <summary>
    /// 是否需要签名配置
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("签名是否校验密码")]
    public class FailProcessBillNeedSignConfigValue : ConfigValue {
        /// <summary>
        /// 操作员是否校验密码
        /// </summary>
        [Label("操作员是否校验密码")]
        public static readonly Property<bool> OperatorNeedSignProperty = P<FailProcessBillNeedSignConfigValue>.Register(e => e.OperatorNeedSign);
        public bool OperatorNeedSign
        {
            get { return this.GetProperty(OperatorNeedSignProperty); }
            set { this.SetProperty(OperatorNeedSignProperty, value); }
        }

        /// <summary>
        /// 品管是否校验密码
        /// </summary>
        [Label("品管是否校验密码")]
        public static readonly Property<bool> AuditerNeedSignProperty = P<FailProcessBillNeedSignConfigValue>.Register(e => e.AuditerNeedSign);
        public bool AuditerNeedSign
        {
            get { return this.GetProperty(AuditerNeedSignProperty); }
            set { this.SetProperty(AuditerNeedSignProperty, value); }
        }

        /// <summary>
        /// A newly built value starts with both flags true, the same as the config default.
        /// </summary>
        public FailProcessBillNeedSignConfigValue()
        {
            this.OperatorNeedSign = true;
            this.AuditerNeedSign = true;
        }

        public override string Display() {
            // The operator flag fills {0} and the quality-control flag fills {1}, in that order,
            // after the template is passed through L10nFormat.
            return "操作员是否校验密码:{0};品管是否校验密码:{1}".L10nFormat(this.OperatorNeedSign,this.AuditerNeedSign);
        }
    }
}
