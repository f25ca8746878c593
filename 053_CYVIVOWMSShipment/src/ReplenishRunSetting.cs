/*
 * A persisted entity holding a replenishment rule's run interval in minutes and its daily running
 * window, and linked by id to one ReplenishRule. ReplenishRunSettingConfig maps it to table
 * REPLENISH_RUNSETTING. The rule's submit handler creates, re-dates, validates, saves and deletes
 * these records.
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
using System;


namespace CYVIVO.WMS.Shipment
{
	#region Entity

	/// <summary>
	/// 运行设置实体
	/// </summary>
	[Serializable]
	[RootEntity]
    [Label("运行设置")]
	public class ReplenishRunSetting : CYVIVO.Domain.DataEntity
	{
		#region 属性

		/// <summary>
		/// 运行间隔(min)
		/// </summary>
		[Label("运行间隔(Min)")]
        public static readonly CYVIVO.Domain.Property<int> RunIntervalProperty = P<ReplenishRunSetting>.Register<int>(e => e.RunInterval);
		
	    /// <summary>
		/// 运行间隔(min)
		/// </summary>
		public int RunInterval {
			// Interval in minutes between runs; the rule's submit handler uses 120 when it builds
			// a default.
			get {
				return this.GetProperty(RunIntervalProperty);
			}
			set {
				this.SetProperty(RunIntervalProperty, value);
			}
		}

		/// <summary>
		/// 运行时段1
		/// </summary>
		[Label("运行时段1")]
        public static readonly CYVIVO.Domain.Property<DateTime> RunningTime1Property = P<ReplenishRunSetting>.Register<DateTime>(e => e.RunningTime1);
		
	    /// <summary>
		/// 运行时段1
		/// </summary>
		public DateTime RunningTime1 {
			// Start of the daily window; only its time of day matters, because the submit handler
			// moves it onto the current date on each save.
			get {
				return this.GetProperty(RunningTime1Property);
			}
			set {
				this.SetProperty(RunningTime1Property, value);
			}
		}

		/// <summary>
		/// 运行时段2
		/// </summary>
		[Label("运行时段2")]
        public static readonly CYVIVO.Domain.Property<DateTime> RunningTime2Property = P<ReplenishRunSetting>.Register<DateTime>(e => e.RunningTime2);
		
	    /// <summary>
		/// 运行时段2
		/// </summary>
		public DateTime RunningTime2 {
			// End of the daily window; its time of day must not be earlier than RunningTime1's, or
			// the rule's validation throws.
			get {
				return this.GetProperty(RunningTime2Property);
			}
			set {
				this.SetProperty(RunningTime2Property, value);
			}
		}

		/// <summary>
		/// 补货规则ID
		/// </summary>
        public static readonly CYVIVO.Domain.IRefIdProperty ReplenishRuleIdProperty = P<ReplenishRunSetting>.RegisterRefId<double>(e => e.ReplenishRuleId, ReferenceType.Association);
		/// <summary>
		/// 补货规则ID
		/// </summary>
		public double ReplenishRuleId
		{
			get
			{
				// The id is read as an untyped value and cast to double, so it is a required
				// reference, not a nullable one.
				return (double)this.GetRefId(ReplenishRuleIdProperty);
			}
			set
			{
				
  				this.SetRefId(ReplenishRuleIdProperty, value);
			}
		}
		
		/// <summary>
		/// 补货规则
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<ReplenishRule> ReplenishRuleProperty = P<ReplenishRunSetting>.RegisterRef<ReplenishRule>(e => e.ReplenishRule, ReplenishRuleIdProperty);
		/// <summary>
		/// 补货规则
		/// </summary>
		public ReplenishRule ReplenishRule
		{
			get
			{
				return this.GetRefEntity<ReplenishRule>(ReplenishRuleProperty);
			}
			set
			{
				this.SetRefEntity(ReplenishRuleProperty, value);
			}
		}
        
	    #endregion


	}

	#endregion
	#region Meta
	
	internal class ReplenishRunSettingConfig : CYVIVO.MetaModel.EntityConfig<ReplenishRunSetting>
	{
	   protected override void ConfigMeta()
		{
			// MapAllProperties maps every registered property here, the rule id included, to
			// columns of REPLENISH_RUNSETTING.
			this.Meta.MapTable("REPLENISH_RUNSETTING")
				.MapAllProperties()
				;
			this.Meta.EnablePhantoms();
		}
	}
	
	#endregion
}
