/*
 * Defines the stored source row for the first-inspection report. It adds workshop, work group and
 * line references to the inherited report fields and maps the row to the PQC_FIRST_BILL_REPORT
 * table, with an index on the inherited inspection date.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.PQC.Reports
{
	/// <summary>
	/// 首检检验报表数据来源表
	/// </summary>
	[RootEntity]
	[ConditionQueryType(typeof(PrepareDataForFirstBillReportCriteria))]
	[Label("首检检验报表数据来源表")]
	[Serializable]
	public class PrepareDataForFirstBillReport : PrepareDataForReport
	{
		#region WorkShop

		[Label("车间")]
		public static readonly IRefIdProperty WorkShopIdProperty = P<PrepareDataForFirstBillReport>.RegisterRefId<double>(e => e.WorkShopId);
		public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<PrepareDataForFirstBillReport>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
		public double WorkShopId { get { return (double)GetRefId(WorkShopIdProperty); } set { SetRefId(WorkShopIdProperty, value); } }
		public Enterprise WorkShop { get { return GetRefEntity(WorkShopProperty); } set { SetRefEntity(WorkShopProperty, value); } }
		#endregion

		#region WorkGroup

		[Label("班组")]
		public static readonly IRefIdProperty WorkGroupIdProperty = P<PrepareDataForFirstBillReport>.RegisterRefId<double>(e => e.WorkGroupId);
		public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<PrepareDataForFirstBillReport>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
		/// <summary>
		/// The work group is optional, so its id is nullable and read through GetRefNullableId.
		/// </summary>
		public double? WorkGroupId { get { return (double?)GetRefNullableId(WorkGroupIdProperty); } set { SetRefNullableId(WorkGroupIdProperty, value); } }
		public WorkGroup WorkGroup { get { return GetRefEntity(WorkGroupProperty); } set { SetRefEntity(WorkGroupProperty, value); } }
		#endregion

		#region Line

		[Label("产线")]
		public static readonly IRefIdProperty LineIdProperty = P<PrepareDataForFirstBillReport>.RegisterRefId<double>(e => e.LineId);
		public static readonly RefEntityProperty<WipResource> LineProperty = P<PrepareDataForFirstBillReport>.RegisterRef(e => e.Line, LineIdProperty);
		public double LineId { get { return (double)GetRefId(LineIdProperty); } set { SetRefId(LineIdProperty, value); } }
		public WipResource Line { get { return GetRefEntity(LineProperty); } set { SetRefEntity(LineProperty, value); } }
		#endregion
	}
	
	/// <summary>
	/// Database mapping for the report row; every registered property is mapped to a column of the
	/// table.
	/// </summary>
	class PrepareDataForPqcReportConfig : EntityConfig<PrepareDataForFirstBillReport>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("PQC_FIRST_BILL_REPORT")
				.MapAllProperties();
			Meta.EnablePhantoms();
			// InspectionDate is indexed because both the single-row lookups and the report lists
			// filter on it.
			Meta.Property(PrepareDataForFirstBillReport.InspectionDateProperty).ColumnMeta.HasIndex();
		}
	}
}
