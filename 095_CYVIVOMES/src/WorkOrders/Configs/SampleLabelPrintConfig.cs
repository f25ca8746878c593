using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Configs
{
	/// <summary>
	/// 样品工单标签规则
	/// </summary>
	[DisplayName("样品工单标签规则")]
	[Description("用于生成样品工单物料标签,具体规则详细请在条码规则进行配置")]
	public class SampleLabelPrintConfig : ModuleConfig<SampleLabelPrintConfigValue>
	{
		/// <summary>
		/// The default sets neither a number rule nor a print template, so both ids stay null until
		/// someone configures them.
		/// </summary>
		private readonly SampleLabelPrintConfigValue defaultValue = new SampleLabelPrintConfigValue();
		public override SampleLabelPrintConfigValue DefaultValue
		{
			get
			{
				return defaultValue;
			}
		}

	}

	/// <summary>
	/// 标签生成配置值
	/// </summary>
	[Serializable, RootEntity]
	[Label("标签生成配置值")]
	public class SampleLabelPrintConfigValue : ConfigValue
	{
		/// <summary>
		/// 样品标签编码规则
		/// </summary>
		[Label("样品标签编码规则")]
		public static readonly Domain.IRefIdProperty SampleLabelRuleIdProperty =
			P<SampleLabelPrintConfigValue>.RegisterRefId(e => e.SampleLabelRuleId);
		/// <summary>
		/// Gets or sets the Sample Label Rule id.
		/// </summary>
		public double? SampleLabelRuleId
		{
			// A null id means no sample label number rule has been chosen.
			get { return GetRefNullableId(SampleLabelRuleIdProperty); }
			set { SetRefNullableId(SampleLabelRuleIdProperty, value); }
		}
	    /// <summary>
	    /// The NumberRule entity is looked up through SampleLabelRuleIdProperty, so this and
	    /// SampleLabelRuleId refer to the same rule.
	    /// </summary>
	    public static readonly Domain.RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> SampleLabelRuleProperty =
			P<SampleLabelPrintConfigValue>.RegisterRef(e => e.SampleLabelRule, SampleLabelRuleIdProperty);
		/// <summary>
		/// Gets or sets the Sample Label Rule.
		/// </summary>
		public CYVIVO.Common.NumberRules.NumberRule SampleLabelRule
		{
			get { return GetRefEntity(SampleLabelRuleProperty); }
			set { SetRefEntity(SampleLabelRuleProperty, value); }
		}
		

		/// <summary>
		/// 样品标签打印模板
		/// </summary>
		[Label("样品标签打印模板")]  public static readonly Domain.IRefIdProperty
		SampleLabelTemplateIdProperty = P<SampleLabelPrintConfigValue>.RegisterRefId(e => e.SampleLabelTemplateId);
		/// <summary>
		/// Gets or sets the Sample Label Template id.
		/// </summary>
		public double? SampleLabelTemplateId
		{
			get { return GetRefId(SampleLabelTemplateIdProperty); }
			set { SetRefId(SampleLabelTemplateIdProperty, value); }
		}

	    /// <summary>
	    /// The PrintTemplate entity is looked up through SampleLabelTemplateIdProperty, which ties
	    /// it to SampleLabelTemplateId.
	    /// </summary>
	    public static readonly Domain.RefEntityProperty<CYVIVO.Common.Prints.PrintTemplate> SampleLabelTemplateProperty =
			P<SampleLabelPrintConfigValue>.RegisterRef(e => e.SampleLabelTemplate, SampleLabelTemplateIdProperty);
        /// <summary>
        /// Gets or sets the Sample Label Template.
        /// </summary>
        public CYVIVO.Common.Prints.PrintTemplate SampleLabelTemplate
		{
			get { return GetRefEntity(SampleLabelTemplateProperty); }
			set { SetRefEntity(SampleLabelTemplateProperty, value); }
		}
		
	}
}
