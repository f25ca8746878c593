/*
 * Declares the supermarket-grass scheduling root entity, a SchedulingBase subtype with its own
 * operation-log list, and its table configuration. The class attributes bind the criteria type
 * used for condition queries and the numbering config.
 */
namespace CYVIVO.MES.ProductionSchedulings
{
	using CYVIVO.Domain;
	using CYVIVO.Data;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;
	using System;
	using System.Linq.Expressions;

	/// <summary>
	/// 超市草排产实体
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(CYVIVO.MES.ProductionSchedulings.SupermarketGrasss.SupermarketGrasssCriteria))]
	[CYVIVO.Common.Configs.EntityWithConfig(typeof(Configs.SchedulingNoConfig))]
	[CYVIVO.ObjectModel.LabelAttribute("超市草排产")]
	public class SupermarketGrassScheduling : SchedulingBase
	{
		/// <summary>
		/// 值为 SchedulingLogList 的实体属性。
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("操作日志")]
		public static readonly ListProperty<EntityList<SupermarketGrassSchedulingLog>> SchedulingLogListProperty = P<SupermarketGrassScheduling>.RegisterList(e => e.SchedulingLogList);

		/// <summary>
		/// 排产的操作日志
		/// </summary>
		public EntityList<SupermarketGrassSchedulingLog> SchedulingLogList
		{
			// Loaded lazily and exposed without a setter, so callers work on the returned list
			// instead of replacing it.
			get { return GetLazyList(SchedulingLogListProperty); }
		}

	}

	/// <summary>
	/// 超市草排产实体配置
	/// </summary>
	internal class SupermarketGrassConfig : EntityConfig<SupermarketGrassScheduling>
	{
		protected override void ConfigMeta()
		{
			// Maps the registered properties onto the scheduling table before the per-column
			// adjustments below.
			Meta.MapAllProperties(Meta.MapTable("ZENNOTIA_SCHEDULING"));
			// New rows get false as the column default for the order-locked flag.
			Meta.Property(SchedulingBase.OrderLockedProperty).ColumnMeta.DefaultValue = false;
			// Adds an index on the work-order id column; the next line does the same for the item
			// id.
			Meta.Property(SchedulingBase.WorkOrderIdProperty).ColumnMeta.HasIndex();
			Meta.Property(SchedulingBase.ItemIdProperty).ColumnMeta.HasIndex();
			// Sets the remarks column length to 2000; the two lines after do the same for the
			// Nanjing and factory remark columns.
			Meta.Property(SchedulingBase.RemarksProperty).ColumnMeta.HasLength(2000);
			Meta.Property(SchedulingBase.NanjingRemarkProperty).ColumnMeta.HasLength(2000);
			Meta.Property(SchedulingBase.FactoryRemarkProperty).ColumnMeta.HasLength(2000);
			// UnproducedQty is left out of the table, so its value is neither read from nor
			// written to a column.
			Meta.Property(SchedulingBase.UnproducedQtyProperty).DontMapColumn();
			Meta.EnablePhantoms();
		}
	}

}
