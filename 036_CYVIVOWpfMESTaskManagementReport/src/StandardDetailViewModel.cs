/*
 * Holds one inspection item row: its category, name, required flag, measured value, lower and
 * upper limits with their compare codes and display strings, unit reference, precision, equipment
 * names and codes, and inspection basis, all as registered managed properties. Setting Value
 * drives the row's pass/fail result: OnPropertyChanged compares it against the limits whose
 * compare codes are set and writes InspectionResult. Changing a limit or a code does not recompute
 * the stored result on its own.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	/// <summary>
	/// 生产检验单-明细
	/// </summary>
	[Serializable, RootEntity]
	[Label("生产检验项目明细")]
	public class StandardDetailViewModel : ViewModel
	{
		/// <summary>
		/// Nullable, and written by OnPropertyChanged each time Value changes.
		/// </summary>
		[Label("检验结果")]
		public static readonly Property<InspectionResult?> InspectionResultProperty = P<StandardDetailViewModel>.Register(e => e.InspectionResult);
		public InspectionResult? InspectionResult
		{
			get { return GetProperty(InspectionResultProperty); }
			set { SetProperty(InspectionResultProperty, value); }
		}

		[Label("是否必检")]
		public static readonly Property<bool> IsSuitableProperty = P<StandardDetailViewModel>.Register(e => e.IsSuitable);
		public bool IsSuitable
		{
			get { return GetProperty(IsSuitableProperty); }
			set { SetProperty(IsSuitableProperty, value); }
		}

		[Label("检验类别")]
		public static readonly Property<string> CategoryProperty = P<StandardDetailViewModel>.Register(e => e.Category);
		public string Category
		{
			get { return GetProperty(CategoryProperty); }
			set { SetProperty(CategoryProperty, value); }
		}

		[Label("检验项目")]
		public static readonly Property<string> NameProperty = P<StandardDetailViewModel>.Register(e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}

		[Label("检测值")]
		public static readonly Property<decimal> ValueProperty = P<StandardDetailViewModel>.Register(e => e.Value);
		public decimal Value
		{
			get { return GetProperty(ValueProperty); }
			set { SetProperty(ValueProperty, value); }
		}

		/// <summary>
		/// Only codes 3 and 4 are tested against LimitLow. Any other code, or null, never fails the
		/// lower bound.
		/// </summary>
		[Label("下限符号")]
		public static readonly Property<int?> LimitLowCompareProperty = P<StandardDetailViewModel>.Register(e => e.LimitLowCompare);
		public int? LimitLowCompare
		{
			get { return GetProperty(LimitLowCompareProperty); }
			set { SetProperty(LimitLowCompareProperty, value); }
		}

		[Label("下限")]
		public static readonly Property<decimal?> LimitLowProperty = P<StandardDetailViewModel>.Register(e => e.LimitLow);
		public decimal? LimitLow
		{
			get { return GetProperty(LimitLowProperty); }
			set { SetProperty(LimitLowProperty, value); }
		}

		/// <summary>
		/// The display strings for the limits play no part in the pass/fail computation, which
		/// reads only the numeric limits and codes.
		/// </summary>
		[Label("规格下限")]
		public static readonly Property<string> LimitLowDisplayProperty = P<StandardDetailViewModel>.Register(e => e.LimitLowDisplay);
		public string LimitLowDisplay
		{
			get { return GetProperty(LimitLowDisplayProperty); }
			set { SetProperty(LimitLowDisplayProperty, value); }
		}


		/// <summary>
		/// Only codes 1 and 2 are tested against LimitMax. Any other code, or null, never fails the
		/// upper bound.
		/// </summary>
		[Label("上限符号")]
		public static readonly Property<int?> LimitMaxCompareProperty = P<StandardDetailViewModel>.Register(e => e.LimitMaxCompare);
		public int? LimitMaxCompare
		{
			get { return GetProperty(LimitMaxCompareProperty); }
			set { SetProperty(LimitMaxCompareProperty, value); }
		}

		[Label("上限值")]
		public static readonly Property<decimal?> LimitMaxProperty = P<StandardDetailViewModel>.Register(e => e.LimitMax);
		public decimal? LimitMax
		{
			get { return GetProperty(LimitMaxProperty); }
			set { SetProperty(LimitMaxProperty, value); }
		}

		[Label("规格上限")]
		public static readonly Property<string> LimitMaxDisplayProperty = P<StandardDetailViewModel>.Register(e => e.LimitMaxDisplay);
		public string LimitMaxDisplay
		{
			get { return GetProperty(LimitMaxDisplayProperty); }
			set { SetProperty(LimitMaxDisplayProperty, value); }
		}

		/// <summary>
		/// 单位Id
		/// </summary>
		[Label("单位")]
		public static readonly IRefIdProperty UnitIdProperty = P<StandardDetailViewModel>.RegisterRefId(e => e.UnitId, ReferenceType.Weak);

		/// <summary>
		/// 单位
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Unit> UnitProperty = P<StandardDetailViewModel>.RegisterRef(e => e.Unit, UnitIdProperty);
		public double UnitId { get { return (double)GetRefId(UnitIdProperty); } set { SetRefId(UnitIdProperty, value); } }
		public CYVIVO.Items.Unit Unit { get { return GetRefEntity(UnitProperty); } set { SetRefEntity(UnitProperty, value); } }


		[Label("数字精度")]
		public static readonly Property<int> AccuracyProperty = P<StandardDetailViewModel>.Register(e => e.Accuracy);
		public int Accuracy
		{
			get { return GetProperty(AccuracyProperty); }
			set { SetProperty(AccuracyProperty, value); }
		}

		[Label("检测设备名称")]
		public static readonly Property<string> CheckEquipNamesProperty = P<StandardDetailViewModel>.Register(e => e.CheckEquipNames);
		public string CheckEquipNames
		{
			get { return GetProperty(CheckEquipNamesProperty); }
			set { SetProperty(CheckEquipNamesProperty, value); }
		}

		[Label("检测设备编码")]
		public static readonly Property<string> CheckEquipCodesProperty = P<StandardDetailViewModel>.Register(e => e.CheckEquipCodes);
		public string CheckEquipCodes
		{
			get { return GetProperty(CheckEquipCodesProperty); }
			set { SetProperty(CheckEquipCodesProperty, value); }
		}

		[Label("检测依据")]
		public static readonly Property<string> InspectionBasisProperty = P<StandardDetailViewModel>.Register(e => e.InspectionBasis);
		public string InspectionBasis
		{
			get { return GetProperty(InspectionBasisProperty); }
			set { SetProperty(InspectionBasisProperty, value); }
		}


		/// <summary>
		/// The base handler runs first. After that, only a change to ValueProperty leads to
		/// recomputing InspectionResult, so edits to limits or codes leave the old result in place
		/// until Value changes again.
		/// </summary>
		protected override void OnPropertyChanged(CYVIVO.ManagedProperty.ManagedPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == ValueProperty)
			{
				if (e.NewValue != e.OldValue)
				{
					// The checks run in order (upper code 1, upper code 2, lower code 3, lower
					// code 4), and the first match sets Fail. Otherwise the result is Pass, which
					// includes the case where no code is set. For example, with LimitMax 10 and
					// Value 10, code 1 fails, but code 2 falls through; then with LimitLowCompare
					// 4 and LimitLow 5, 10 < 5 is false, so the result is Pass. A null limit makes
					// its lifted comparison false, so that check cannot fail.
					if (LimitMaxCompare == 1 && Value >= LimitMax)
						this.InspectionResult = CYVIVO.Common.InspectionResult.Fail;
					else if (LimitMaxCompare == 2 && Value > LimitMax)
						this.InspectionResult = CYVIVO.Common.InspectionResult.Fail;
					else if (LimitLowCompare == 3 && Value <= LimitLow)
						this.InspectionResult = CYVIVO.Common.InspectionResult.Fail;
					else if (LimitLowCompare == 4 && Value < LimitLow)
						this.InspectionResult = CYVIVO.Common.InspectionResult.Fail;
					else
						this.InspectionResult = CYVIVO.Common.InspectionResult.Pass;

				}


			}



		}

	}
}
