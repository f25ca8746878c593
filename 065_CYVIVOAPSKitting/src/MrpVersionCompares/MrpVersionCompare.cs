/*
 * Holds one comparison between two analysis reports, the earlier one as PreReport and the later
 * one as NextReport, and owns three lists of comparison results: purchase advice rows, detail rows
 * and product advice rows. Each report link is registered as a pair, a double-typed id property
 * plus a reference property bound to that id, so the id and the entity are two views of one stored
 * key. The child lists have no setters and are read through GetLazyList. MrpVersionCompareDao
 * filters these child rows by their MrpVersionCompareId and deletes them together with the root.
 */
namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
	using System;
	using CYVIVO.Domain;
	using CYVIVO.Services;
	using CYVIVO.ObjectModel;
	using CYVIVO.ManagedProperty;
	using CYVIVO.APS.Kitting.MrpAssignHistoryReports;
	
	/// <summary>
	/// 版本对比
	/// </summary>	
	[Serializable]
	[RootEntity]	
	[Label("版本对比")]
	public class MrpVersionCompare : DataEntity
	{
		public static readonly ListProperty<EntityList<PurchaseAdviceCompare>> PurchaseAdviceCompareListProperty = P<MrpVersionCompare>.RegisterList<EntityList<PurchaseAdviceCompare>>(e => e.PurchaseAdviceCompareList);
		public EntityList<PurchaseAdviceCompare> PurchaseAdviceCompareList
		{
			get { return GetLazyList(PurchaseAdviceCompareListProperty); }
		}

		[Label("前分析报告")]
		public static readonly IRefIdProperty PreReportIdProperty = P<MrpVersionCompare>.RegisterRefId<double>(e => e.PreReportId);

		/// <summary>
		/// Binding PreReportProperty to PreReportIdProperty is what keeps PreReport and PreReportId
		/// in step, so assigning either one changes the same stored key.
		/// </summary>
		public static readonly RefEntityProperty<MrpAssignHistoryReport> PreReportProperty = P<MrpVersionCompare>.RegisterRef<MrpAssignHistoryReport>(e => e.PreReport, PreReportIdProperty);

		public double PreReportId
		{
			// GetRefId returns an untyped value, and the cast assumes the double type given to
			// RegisterRefId<double> above.
			get { return((double)(GetRefId(PreReportIdProperty))); }
			set {  SetRefId(PreReportIdProperty, value); }
		}

		public MrpAssignHistoryReport PreReport
		{
			get { return(GetRefEntity(PreReportProperty)); }
			set { SetRefEntity(PreReportProperty, value); }
		}
		
		public static readonly ListProperty<EntityList<MrpVersionCompareDetail>> MrpVersionCompareDetailListProperty = P<MrpVersionCompare>.RegisterList<EntityList<MrpVersionCompareDetail>>(e => e.MrpVersionCompareDetailList);
		public EntityList<MrpVersionCompareDetail> MrpVersionCompareDetailList
		{
			get { return GetLazyList(MrpVersionCompareDetailListProperty); }
		}
		
		public static readonly ListProperty<EntityList<ProductAdviceCompare>> ProductAdviceCompareListProperty = P<MrpVersionCompare>.RegisterList<EntityList<ProductAdviceCompare>>(e => e.ProductAdviceCompareList);
		public EntityList<ProductAdviceCompare> ProductAdviceCompareList
		{
			get { return GetLazyList(ProductAdviceCompareListProperty); }
		}

		[Label("后分析报告")]
		public static readonly IRefIdProperty NextReportIdProperty = P<MrpVersionCompare>.RegisterRefId<double>(e => e.NextReportId);

		/// <summary>
		/// This pair works the same way as the PreReport pair: it is bound to NextReportIdProperty
		/// and keyed by a double.
		/// </summary>
		public static readonly RefEntityProperty<MrpAssignHistoryReport> NextReportProperty = P<MrpVersionCompare>.RegisterRef<MrpAssignHistoryReport>(e => e.NextReport, NextReportIdProperty);

		public double NextReportId
		{
			get { return((double)(GetRefId(NextReportIdProperty))); }
			set {  SetRefId(NextReportIdProperty, value); }
		}

		public MrpAssignHistoryReport NextReport
		{
			get { return(GetRefEntity(NextReportProperty)); }
			set { SetRefEntity(NextReportProperty, value); }
		}
	}
}
