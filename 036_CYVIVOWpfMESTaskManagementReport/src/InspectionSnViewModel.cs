/*
 * Holds one inspected serial number for a production inspection: the scanned serial, its linked
 * serial, an optional overall result and a composition list of inspection-item detail rows. Each
 * value is a registered managed property, so reads and writes go through GetProperty and
 * SetProperty rather than backing fields.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	/// <summary>
	/// 生产检验的序列号：扫描的序列号（或关联序列号）、它的检验项目明细与汇总的检验结果
	/// </summary>
	[Serializable, RootEntity]
	[Label("检验序列号")]
	public class InspectionSnViewModel : ViewModel
	{
		/// <summary>
		/// Row number of this serial in its list, shown under the sequence-number label.
		/// </summary>
		[Label("序号")]
		public static readonly Property<int> IndexProperty = P<InspectionSnViewModel>.Register(e => e.Index);
		public int Index
		{
			get { return GetProperty(IndexProperty); }
			set { SetProperty(IndexProperty, value); }
		}

		[Label("序列号")]
		public static readonly Property<string> SnProperty = P<InspectionSnViewModel>.Register(e => e.Sn);
		public string Sn
		{
			get { return GetProperty(SnProperty); }
			set { SetProperty(SnProperty, value); }
		}

		[Label("关联序列号")]
		public static readonly Property<string> LinkSnProperty = P<InspectionSnViewModel>.Register(e => e.LinkSn);
		public string LinkSn
		{
			get { return GetProperty(LinkSnProperty); }
			set { SetProperty(LinkSnProperty, value); }
		}

		/// <summary>
		/// Nullable, so a serial can exist with no result set yet; null here means no summary
		/// result has been assigned.
		/// </summary>
		[Label("检验结果")]
		public static readonly Property<InspectionResult?> InspectionResultProperty = P<InspectionSnViewModel>.Register(e => e.InspectionResult);
		public InspectionResult? InspectionResult
		{
			get { return GetProperty(InspectionResultProperty); }
			set { SetProperty(InspectionResultProperty, value); }
		}

		/// <summary>
		/// A composition list, so the detail rows are part of this serial's aggregate rather than
		/// independent entities.
		/// </summary>
		[Label("检验项目")]
		public static readonly ListProperty<EntityList<StandardDetailViewModel>> StandardDetailViewModelListProperty = P<InspectionSnViewModel>.RegisterList<EntityList<StandardDetailViewModel>>(e => e.StandardDetailViewModelList, new ListPropertyMeta { HasManyType = HasManyType.Composition });
		public EntityList<StandardDetailViewModel> StandardDetailViewModelList
		{
			// GetLazyList creates or loads the list on first access.
			get { return this.GetLazyList(StandardDetailViewModelListProperty); }
		}
	}
}
