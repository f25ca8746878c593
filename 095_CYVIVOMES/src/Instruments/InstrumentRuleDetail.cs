/*
 * Defines a detail row of an instrument rule. Each row holds an instrument code and name, a
 * monitoring circuit number and a rule type, and is tied to an InstrumentRule through a
 * non-nullable, strong reference id. It is the element type of
 * InstrumentRule.InstrumentRuleDetailList. Values go through the base entity's registered property
 * accessors, and InstrumentRuleDetailConfig maps all of them to the EQU_Instrument_Rule_dtl table.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.MES.Instruments
{
	[Serializable]
	[RootEntity]
	[LabelAttribute("仪表规则明细"), DisplayMemberAttribute("Name")]
	public class InstrumentRuleDetail : DataEntity
	{
		/// <summary>
		/// The optional links on InstrumentRule are nullable; this id is a plain double registered
		/// as a Strong reference, so it cannot be null.
		/// </summary>
		[LabelAttribute("仪表规则Id")]
		public static readonly IRefIdProperty InstrumentRuleIdProperty = P<InstrumentRuleDetail>.RegisterRefId(e => e.InstrumentRuleId, ReferenceType.Strong);
		public double InstrumentRuleId
		{
			get { return GetRefId(InstrumentRuleIdProperty); }
			set { SetRefId(InstrumentRuleIdProperty, value); }
		}
		public static readonly RefEntityProperty<InstrumentRule> InstrumentRuleProperty = P<InstrumentRuleDetail>.RegisterRef(e => e.InstrumentRule, InstrumentRuleIdProperty);
		public InstrumentRule InstrumentRule
		{
			get { return GetRefEntity(InstrumentRuleProperty); }
			set { SetRefEntity(InstrumentRuleProperty, value); }
		}

		/// <summary>
		/// Code and CircuitNo are Required. Name is not required, even though Name is the detail's
		/// display member.
		/// </summary>
		[LabelAttribute("仪表编码"), Required]
		public static readonly Property<string> CodeProperty = P<InstrumentRuleDetail>.Register(e => e.Code);
		public string Code
		{
			get { return GetProperty(CodeProperty); }
			set { SetProperty(CodeProperty, value); }
		}

		[LabelAttribute("仪表名称")]
		public static readonly Property<string> NameProperty = P<InstrumentRuleDetail>.Register(e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}


		[LabelAttribute("监测回路编号"), Required]
		public static readonly Property<string> CircuitNoProperty = P<InstrumentRuleDetail>.Register(e => e.CircuitNo);
		public string CircuitNo
		{
			get { return GetProperty(CircuitNoProperty); }
			set { SetProperty(CircuitNoProperty, value); }
		}


		/// <summary>
		/// RuleType is a non-nullable enum, so a detail cannot hold a missing rule type.
		/// </summary>
		[LabelAttribute("规则类型")]
		public static readonly Property<RuleType> RuleTypeProperty = P<InstrumentRuleDetail>.Register(e => e.RuleType);
		public RuleType RuleType
		{
			get { return GetProperty(RuleTypeProperty); }
			set { SetProperty(RuleTypeProperty, value); }
		}
	}
}

namespace CYVIVO.MES.Instruments
{
	internal class InstrumentRuleDetailConfig : EntityConfig<InstrumentRuleDetail>
	{
		protected override void ConfigMeta()
		{
			// The mapping follows InstrumentRuleConfig, using the detail table name.
			Meta.MapTable("EQU_Instrument_Rule_dtl").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
