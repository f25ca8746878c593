/*
 * Stores the Feishu message recipients for four businesses as one global config. Each business has
 * one string of staff numbers separated by commas. OrganizationConfig supplies a default in which
 * all four strings are empty. OrganizationConfigValue keeps the four strings and joins them into
 * one summary line through Display.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.FeiShu
{
    /// <summary>
    /// 飞书消息接收人配置（按业务，工号以逗号分隔）
    /// </summary>
    [DisplayName("飞书消息接收人")]
    [Description("各业务飞书提醒的接收人工号，多个以逗号分隔")]
    public class OrganizationConfig : GlobalConfig<OrganizationConfigValue>
    {
        /// <summary>
        /// 默认无接收人
        /// </summary>
        public override OrganizationConfigValue DefaultValue => new OrganizationConfigValue
        {
            Ageing = string.Empty,
            FailProcess = string.Empty,
            FinInsp = string.Empty,
            Sampling = string.Empty
        };
    }

    /// <summary>
    /// The four strings are stored as entered; nothing here splits them on commas or checks the
    /// staff numbers.
    /// </summary>
    [Serializable]
    [Label("飞书消息接收人")]
    [RootEntity]
    public class OrganizationConfigValue : ConfigValue
    {
        /// <summary>
        /// Recipients for ageing sign-off.
        /// </summary>
        [Label("老化签核")]
        public static readonly Property<string> AgeingProperty = P<OrganizationConfigValue>.Register(e => e.Ageing);

        /// <summary>
        /// 老化签核接收人
        /// </summary>
        public string Ageing
        {
            get { return GetProperty(AgeingProperty); }
            set { SetProperty(AgeingProperty, value); }
        }

        /// <summary>
        /// Recipients for nonconforming handling.
        /// </summary>
        [Label("不合格处置")]
        public static readonly Property<string> FailProcessProperty = P<OrganizationConfigValue>.Register(e => e.FailProcess);

        /// <summary>
        /// 不合格处置接收人
        /// </summary>
        public string FailProcess
        {
            get { return GetProperty(FailProcessProperty); }
            set { SetProperty(FailProcessProperty, value); }
        }

        /// <summary>
        /// Recipients for finished product inspection.
        /// </summary>
        [Label("成品检验")]
        public static readonly Property<string> FinInspProperty = P<OrganizationConfigValue>.Register(e => e.FinInsp);

        /// <summary>
        /// 成品检验接收人
        /// </summary>
        public string FinInsp
        {
            get { return GetProperty(FinInspProperty); }
            set { SetProperty(FinInspProperty, value); }
        }

        /// <summary>
        /// Recipients for in-process inspection.
        /// </summary>
        [Label("过程检验")]
        public static readonly Property<string> SamplingProperty = P<OrganizationConfigValue>.Register(e => e.Sampling);

        /// <summary>
        /// 过程检验接收人
        /// </summary>
        public string Sampling
        {
            get { return GetProperty(SamplingProperty); }
            set { SetProperty(SamplingProperty, value); }
        }

        /// <summary>
        /// Builds one summary line in a fixed order: ageing, nonconforming handling, finished
        /// inspection, then in-process inspection. For example, with only Ageing set to 1001,1002,
        /// the other three labels each show an empty value after their colon.
        /// </summary>
        public override string Display()
        {
            return $"老化:{Ageing};不合格处置:{FailProcess};成品检验:{FinInsp};过程检验:{Sampling}";
        }
    }
}
