/*
 * Declares the scheduling log child entity, which records changes against one Scheduling, and the
 * config that maps it to a table. SchedulingLog inherits ChangeType and Content from
 * SchedulingLogBase and adds only the reference back to its parent scheduling.
 */
namespace CYVIVO.MES.ProductionSchedulings
{
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;
	using System;
	using System.Linq.Expressions;

	/// <summary>
	/// 簇绒排产日志实体
	/// </summary>
	[Serializable]
	[ChildEntity]
	[CYVIVO.ObjectModel.LabelAttribute("簇绒排产操作日志")]
	public class SchedulingLog : SchedulingLogBase
	{

		/// <summary>
		/// 值为 SchedulingId 的实体属性。
		/// </summary>
		[CYVIVO.ObjectModel.LabelAttribute("排产Id")]
		public static readonly IRefIdProperty SchedulingIdProperty = P<SchedulingLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Aggregation);

		/// <summary>
		/// 值为 Scheduling 的实体属性。
		/// </summary>
		public static readonly RefEntityProperty<MES.ProductionSchedulings.Scheduling> SchedulingProperty = P<SchedulingLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);

		/// <summary>
		/// 目标实体编号。
		/// </summary>
		public double SchedulingId
		{
			// Casts the stored reference id to a non-nullable double, so this getter expects a
			// parent id to be present.
			get { return (double)GetRefId(SchedulingIdProperty); }
			set { SetRefId(SchedulingIdProperty, value); }
		}

		/// <summary>
		/// 目标实体。
		/// </summary>
		public MES.ProductionSchedulings.Scheduling Scheduling
		{
			// Resolves the parent Scheduling through SchedulingProperty, which was registered on
			// SchedulingIdProperty as an aggregation reference.
			get { return GetRefEntity(SchedulingProperty); }
			set { SetRefEntity(SchedulingProperty, value); }
		}
	}

	/// <summary>
	/// 簇绒排产日志实体配置
	/// </summary>
	internal class SchedulingLogConfig : EntityConfig<SchedulingLog>
	{
		protected override void ConfigMeta()
		{
			// Maps the registered properties onto the named log table. The calls that follow apply
			// the framework's data-sync, inventory-organisation and phantom switches to this
			// entity.
			Meta.MapAllProperties(Meta.MapTable("ZENNOTIA_SCHEDULING_LOG"));
			Meta.DisableDataSync();
			Meta.DisableInvOrg();
			Meta.EnablePhantoms();
		}
	}
}
