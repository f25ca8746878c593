/*
 * Binds a module configuration to a value type that holds one free-text rule string. The
 * configuration has no default value and a description that is passed through localization.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using System;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.PDCA.Configs
{
    /// <summary>
    /// 问题类型权限 配置
    /// </summary>
    [DisplayName("问题类型规则")]
    [Description("用于配置可取消改善的问题类型")]
    public class ProblemTypeRightConfig : ModuleConfig<ProblemTypeRightConfigValue>
    {
        public override ProblemTypeRightConfigValue DefaultValue
        {
            get { return null; }
        }

        /// <summary>
        /// Overrides Description with a string passed through L10N, so the returned text follows
        /// the current language.
        /// </summary>
        public override string Description
        {
            get { return "用于配置改善清单问题类型".L10N(); }
        }
    }


    /// <summary>
    /// 问题类型权限 配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ProblemTypeRightConfigValue : ConfigValue
    {
        public static readonly Property<string> ConfigRuleProperty = P<ProblemTypeRightConfigValue>.Register(e => e.ConfigRule);
        public string ConfigRule
        {
            get { return GetProperty(ConfigRuleProperty); }
            set { SetProperty(ConfigRuleProperty, value); }
        }

        /// <summary>
        /// Joining a one-element array returns ConfigRule itself, so Display shows the rule
        /// unchanged; a null rule shows as an empty string.
        /// </summary>
        public override string Display()
        {
            if (ConfigRule != null)
            {
                return string.Join(",", new string[] { ConfigRule });
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
