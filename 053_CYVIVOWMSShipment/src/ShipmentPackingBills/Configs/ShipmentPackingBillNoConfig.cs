using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills.Configs
{
	/// <summary>
	/// 国际发货装箱单号
	/// </summary>
	[DisplayName("国际发货装箱单号生成规则配置")]
	[Description("用于选择国际发货装箱单号生成的具体规则,具体规则详细请在编码规则进行配置")]
	public class ShipmentPackingBillNoConfig : ModuleConfig<ShipmentPackingBillNoConfigValue>
	{
		/// <summary>
		/// 默认值
		/// </summary>
		private readonly ShipmentPackingBillNoConfigValue defaultValue = new ShipmentPackingBillNoConfigValue()
		{
			PackingNoRule=null
		};

		/// <summary>
		/// 默认值
		/// </summary>
		public override ShipmentPackingBillNoConfigValue DefaultValue => defaultValue;
	}

	/// <summary>
	/// 国际发货装箱单号配置
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("国际发货装箱单号生成规则配置")]
	[DisplayMember(nameof(PackingNoRule))]
	public class ShipmentPackingBillNoConfigValue : ConfigValue
	{
		/// <summary>返回 装箱单号规则Id。</summary>
		[Label("发货装箱单号规则")]
		public static readonly IRefIdProperty PackingNoRuleIdProperty = P<ShipmentPackingBillNoConfigValue>.RegisterRefId(e => e.PackingNoRuleId, ReferenceType.Default);
		/// <summary>
		/// Only the rule id is stored. PackingNoRule is resolved from it, and the rule's details
		/// are set up in the number rule settings.
		/// </summary>
		public double? PackingNoRuleId
		{
			get { return (double?)GetRefNullableId(PackingNoRuleIdProperty); }
			set { SetRefNullableId(PackingNoRuleIdProperty, value); }
		}
		/// <summary>返回 <see cref="NumberRule"/> 实体。</summary>
		public static readonly RefEntityProperty<NumberRule> PackingNoRuleProperty = P<ShipmentPackingBillNoConfigValue>.RegisterRef(e => e.PackingNoRule, PackingNoRuleIdProperty);
		public NumberRule PackingNoRule
		{
			get { return GetRefEntity(PackingNoRuleProperty); }
			set { SetRefEntity(PackingNoRuleProperty, value); }
		}

		/// <summary>
		/// 显示
		/// </summary>
		/// <returns></returns>
		public override string Display()
		{
			// The default has no rule, so "NIL" is shown until a number rule is chosen.
			if(PackingNoRule == null)
            { 
				return "NIL";
			}
			var msg = PackingNoRule?.Name;
			return msg;
		}
	}
}
