/*
 * Declares a module setting that decides whether incoming IQC rechecks use the QMS interface. The
 * config class supplies a default value object whose only flag, IqcQmsRule, is false. The value
 * class holds that flag as a registered bool property and shows it as text through Display.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel;


namespace CYVIVO.WMS.INV.Inspection.Configs
{
    /// <summary>
    /// 来料IQC：是否启用QMS接口
    /// </summary>
    [DisplayName("是否启动QMS接口配置")]
    [Description("是否启动QMS接口配置")]
    class IqcRecheckQmsConfig : ModuleConfig<IqcRecheckQmsConfigValue>
    {
        /// <summary>
        /// A single default object is built for each config instance, and DefaultValue returns that
        /// same object on every call, so a change made to it is seen by later readers of that
        /// instance.
        /// </summary>
        private readonly IqcRecheckQmsConfigValue defaultValue =
                new IqcRecheckQmsConfigValue
                {
                    IqcQmsRule = false,
                };

        public override IqcRecheckQmsConfigValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }
    }

    /// <summary>
    /// 来料IQC: 是否启用QMS（配置文件）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("IqcQmsRule")]/*与对象数据搜索结合指定数据展示属性,若没定义则数据搜索值返回是groid值*/
    [Label("启用规则")]
    public class IqcRecheckQmsConfigValue : ConfigValue
    {

        public IqcRecheckQmsConfigValue()
        {
        }

        /// <summary>
        /// 启用QMS接口
        /// </summary>
        [Label("启用QMS接口")]
        public static readonly Property<bool> IqcQmsRuleProperty = P<IqcRecheckQmsConfigValue>.Register(e => e.IqcQmsRule);
        /// <summary>
        /// 启用QMS接口
        /// </summary>
        public bool IqcQmsRule
        {
            get { return this.GetProperty(IqcQmsRuleProperty); }
            set { this.SetProperty(IqcQmsRuleProperty, value); }
        }

        /// <summary>
        /// Shows the flag through bool.ToString, which returns "True" or "False" regardless of
        /// culture; the default object therefore displays as "False".
        /// </summary>
        public override string Display()
        {
            return IqcQmsRule.ToString();
        }
    }

}
