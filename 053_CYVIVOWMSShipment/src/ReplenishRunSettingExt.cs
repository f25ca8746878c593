/*
 * Attaches a ReplenishRunSetting to ReplenishRule as an extension property, so a caller can submit
 * a rule together with its run setting. The nested config marks the property as not mapped to a
 * column, so it lives only in memory on the rule object.
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Commom;


namespace CYVIVO.WMS.Shipment
{
	#region Entity

	/// <summary>
	/// 补货规则运行设置扩展
	/// </summary>
	[CompiledPropertyDeclarer]
	public class ReplenishRunSettingExt
	{
		/// <summary>
		/// 补货规则运行设置扩展属性
		/// </summary>
		public static readonly CYVIVO.Domain.Property<ReplenishRunSetting> AttacReplenishRunSettingProperty = P<ReplenishRule>.RegisterExtension<ReplenishRunSetting>("ReplenishRunSettingExt", typeof(ReplenishRunSettingExt));

		/// <summary>
		/// The rule's submit handler reads this and builds a default run setting when the result is
		/// null.
		/// </summary>
		public static ReplenishRunSetting GetAttacReplenishRunSetting(ReplenishRule me) {
			return me.GetProperty(AttacReplenishRunSettingProperty);
		}

		public static void SetAttacReplenishRunSetting(ReplenishRule me, ReplenishRunSetting value) {
			me.SetProperty(AttacReplenishRunSettingProperty, value);
		}

		#region Meta
	
		internal class ReplenishRunSettingExtConfig : CYVIVO.MetaModel.EntityConfig<ReplenishRule>
		{
			protected override void ConfigMeta()
			{
				// DontMapColumn keeps the attached run setting out of the rule's own table; it is
				// stored through its own entity instead.
				this.Meta.Property(ReplenishRunSettingExt.AttacReplenishRunSettingProperty).DontMapColumn();
			}
		}
	
		#endregion
			
	}

	#endregion
}
