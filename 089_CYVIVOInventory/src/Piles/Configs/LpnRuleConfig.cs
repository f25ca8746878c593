/*
 * Defines the module setting that checks a new pile's LPN. LpnRuleConfig supplies the default
 * value, and LpnRuleConfigValue holds an optional prefix, length and regular expression that
 * lpnCheck applies. Any rule left empty is skipped, so a value with no rule set rejects only a
 * blank LPN.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Piles.Configs
{
    /// <summary>
    /// LPN（垛号）规则配置；默认不限制
    /// </summary>
    [DisplayName("LPN规则配置")]
    [Description("新建垛时校验LPN号的前缀、长度与格式")]
    public class LpnRuleConfig : ModuleConfig<LpnRuleConfigValue>
    {
        /// <summary>
        /// Nothing is assigned to Prefix, Length or Pattern here, so the default value leaves every
        /// rule unset.
        /// </summary>
        public override LpnRuleConfigValue DefaultValue { get; } = new LpnRuleConfigValue();
    }

    /// <summary>
    /// LPN规则配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("LPN规则配置")]
    public class LpnRuleConfigValue : ConfigValue
    {
        [Label("LPN前缀")]
        public static readonly Property<string> PrefixProperty = P<LpnRuleConfigValue>.Register(e => e.Prefix);
        /// <summary>
        /// LPN必须以此开头，为空时不校验
        /// </summary>
        public string Prefix
        {
            get { return GetProperty(PrefixProperty); }
            set { SetProperty(PrefixProperty, value); }
        }

        [Label("LPN长度")]
        public static readonly Property<int?> LengthProperty = P<LpnRuleConfigValue>.Register(e => e.Length);
        /// <summary>
        /// LPN的长度，为空或不大于0时不校验
        /// </summary>
        public int? Length
        {
            get { return GetProperty(LengthProperty); }
            set { SetProperty(LengthProperty, value); }
        }

        /// <summary>
        /// lpnCheck wraps the pattern in ^(?:...)$, so it must match the whole LPN. A pattern that
        /// is not a valid regular expression makes Regex.IsMatch throw instead of returning false.
        /// </summary>
        [Label("LPN格式(正则)")]
        public static readonly Property<string> PatternProperty = P<LpnRuleConfigValue>.Register(e => e.Pattern);
        /// <summary>
        /// LPN须整体匹配的正则表达式，为空时不校验
        /// </summary>
        public string Pattern
        {
            get { return GetProperty(PatternProperty); }
            set { SetProperty(PatternProperty, value); }
        }

        /// <summary>
        /// 按规则校验LPN号；不符合时返回false并给出原因
        /// </summary>
        public bool lpnCheck(string lpn, out string message)
        {
            // Rules run in the order blank, prefix, length, pattern, and the first failure sets
            // message and returns false. With Prefix "P" and Length 6, "X12345" fails on the
            // prefix, "P123" fails on the length, and "P12345" passes both.
            message = string.Empty;
            if (string.IsNullOrWhiteSpace(lpn))
            {
                message = "LPN不能为空".L10N();
                return false;
            }
            // The comparison is ordinal and so case-sensitive: prefix "P" rejects "p12345".
            if (!string.IsNullOrEmpty(this.Prefix) && !lpn.StartsWith(this.Prefix, StringComparison.Ordinal))
            {
                message = "LPN[{0}]必须以[{1}]开头".L10nFormat(lpn, this.Prefix);
                return false;
            }
            // GetValueOrDefault turns null into 0, so a null, zero or negative Length skips this
            // check.
            if (this.Length.GetValueOrDefault() > 0 && lpn.Length != this.Length.Value)
            {
                message = "LPN[{0}]的长度必须为{1}".L10nFormat(lpn, this.Length.Value);
                return false;
            }
            if (!string.IsNullOrEmpty(this.Pattern) && !Regex.IsMatch(lpn, "^(?:" + this.Pattern + ")$"))
            {
                message = "LPN[{0}]不符合规则[{1}]".L10nFormat(lpn, this.Pattern);
                return false;
            }
            return true;
        }

        public override string Display()
        {
            // Each null part prints as NIL. For example, Prefix "P" with no Length or Pattern
            // displays "P/NIL/NIL".
            return "{0}/{1}/{2}".FormatArgs(this.Prefix ?? "NIL", this.Length?.ToString() ?? "NIL", this.Pattern ?? "NIL");
        }
    }
}
