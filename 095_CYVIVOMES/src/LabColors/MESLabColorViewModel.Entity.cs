/*
 * Carries one set of Lab colour-check values for a production notice, as a view model rather than
 * a stored entity. For each of the L, A and B channels it holds a standard value, a measured
 * value, a difference, a tolerance lower and upper limit, an alert text and a result text. It also
 * holds an E difference and an E result. Every value is a registered managed property reached
 * through GetProperty and SetProperty. The class computes nothing itself: differences, alerts and
 * results hold whatever a caller assigns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LabColors
{	
	[Serializable]
	[RootEntityAttribute]
	[Label("获取测色Lab视图")]
	public class LabColorViewModel: CYVIVO.Domain.ViewModel
	{
		#region 属性
		/// <summary>
		/// The field is named ProductionNoteIdProperty, but the lambda registers it against
		/// ProductNoteId, so code must use each name exactly as written. The id is a double, not an
		/// integer type.
		/// </summary>
		[Label("生产通知单Id")]
		public static readonly CYVIVO.Domain.Property<double> ProductionNoteIdProperty = P<LabColorViewModel>.Register<double>(e => e.ProductNoteId);

		/// <summary>
		///	生产通知单Id
		/// </summary>
		public double ProductNoteId
		{
			get
			{
				return GetProperty<double>(ProductionNoteIdProperty);
			}
			set
			{
				SetProperty(ProductionNoteIdProperty, value);
			}
		}

		/// <summary>
		/// Nullable, so an unset standard stays null and is distinct from a real 0.
		/// </summary>
		[Label("L标准值")]
		public static readonly CYVIVO.Domain.Property<decimal?> LStandValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.LStandValue);

		/// <summary>
		///	L标准值
		/// </summary>
		public decimal? LStandValue
		{
			get
			{
				return GetProperty<decimal?>(LStandValueProperty);
			}
			set
			{
				SetProperty(LStandValueProperty, value);
			}
		}

		/// <summary>
		/// Nullable measured value. Null means no measurement was assigned.
		/// </summary>
		[Label("L测色值")]
		public static readonly CYVIVO.Domain.Property<decimal?> LGetValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.LGetValue);

		/// <summary>
		///	L测色值
		/// </summary>
		public decimal? LGetValue
		{
			get
			{
				return GetProperty<decimal?>(LGetValueProperty);
			}
			set
			{
				SetProperty(LGetValueProperty, value);
			}
		}

		/// <summary>
		/// Free text. No format or fixed set of values is enforced here.
		/// </summary>
		[Label("L色差提示")]
		public static readonly CYVIVO.Domain.Property<string> LAlertProperty = P<LabColorViewModel>.Register<string>(e => e.LAlert);

		/// <summary>
		///	L色差提示
		/// </summary>
		public string LAlert
		{
			get
			{
				return GetProperty<string>(LAlertProperty);
			}
			set
			{
				SetProperty(LAlertProperty, value);
			}
		}

		/// <summary>
		/// Not derived from LStandValue and LGetValue in this class. It stays null until assigned,
		/// even when both inputs are set.
		/// </summary>
		[Label("L差值")]
		public static readonly CYVIVO.Domain.Property<decimal?> LDiffValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.LDiffValue);

		/// <summary>
		///	L差值
		/// </summary>
		public decimal? LDiffValue
		{
			get
			{
				return GetProperty<decimal?>(LDiffValueProperty);
			}
			set
			{
				SetProperty(LDiffValueProperty, value);
			}
		}

		/// <summary>
		/// Non-nullable, so an unset lower limit reads as 0. A real range starting at 0 cannot be
		/// told apart from an unset one.
		/// </summary>
		[Label("L容差下限")]
		public static readonly CYVIVO.Domain.Property<decimal> LMinProperty = P<LabColorViewModel>.Register<decimal>(e => e.LMin);

		/// <summary>
		///	L容差下限
		/// </summary>
		public decimal LMin
		{
			get
			{
				return GetProperty<decimal>(LMinProperty);
			}
			set
			{
				SetProperty(LMinProperty, value);
			}
		}

		/// <summary>
		/// Also defaults to 0. Nothing here checks that LMax is at least LMin.
		/// </summary>
		[Label("L容差上限")]
		public static readonly CYVIVO.Domain.Property<decimal> LMaxProperty = P<LabColorViewModel>.Register<decimal>(e => e.LMax);

		/// <summary>
		///	L容差上限
		/// </summary>
		public decimal LMax
		{
			get
			{
				return GetProperty<decimal>(LMaxProperty);
			}
			set
			{
				SetProperty(LMaxProperty, value);
			}
		}

		/// <summary>
		/// Plain text. This class sets no result from the tolerance range.
		/// </summary>
		[Label("L结果")]
		public static readonly CYVIVO.Domain.Property<string> LResultValueProperty = P<LabColorViewModel>.Register<string>(e => e.LResultValue);

		/// <summary>
		///	L结果
		/// </summary>
		public string LResultValue
		{
			get
			{
				return GetProperty<string>(LResultValueProperty);
			}
			set
			{
				SetProperty(LResultValueProperty, value);
			}
		}

		/// <summary>
		/// The A channel repeats the L layout: nullable standard, measured and difference values,
		/// and non-nullable limits.
		/// </summary>
		[Label("A标准值")]
		public static readonly CYVIVO.Domain.Property<decimal?> AStandValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.AStandValue);

		/// <summary>
		///	A标准值
		/// </summary>
		public decimal? AStandValue
		{
			get
			{
				return GetProperty<decimal?>(AStandValueProperty);
			}
			set
			{
				SetProperty(AStandValueProperty, value);
			}
		}

		/// <summary>
		/// Null when no A measurement was assigned.
		/// </summary>
		[Label("A测色值")]
		public static readonly CYVIVO.Domain.Property<decimal?> AGetValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.AGetValue);

		/// <summary>
		///	A测色值
		/// </summary>
		public decimal? AGetValue
		{
			get
			{
				return GetProperty<decimal?>(AGetValueProperty);
			}
			set
			{
				SetProperty(AGetValueProperty, value);
			}
		}

		/// <summary>
		/// Free text, independent of AResultValue.
		/// </summary>
		[Label("A色差提示")]
		public static readonly CYVIVO.Domain.Property<string> AAlertProperty = P<LabColorViewModel>.Register<string>(e => e.AAlert);

		/// <summary>
		///	A色差提示
		/// </summary>
		public string AAlert
		{
			get
			{
				return GetProperty<string>(AAlertProperty);
			}
			set
			{
				SetProperty(AAlertProperty, value);
			}
		}

		/// <summary>
		/// Holds only what is assigned. Nothing recomputes it when AStandValue or AGetValue change.
		/// </summary>
		[Label("A差值")]
		public static readonly CYVIVO.Domain.Property<decimal?> ADiffValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.ADiffValue);

		/// <summary>
		///	A差值
		/// </summary>
		public decimal? ADiffValue
		{
			get
			{
				return GetProperty<decimal?>(ADiffValueProperty);
			}
			set
			{
				SetProperty(ADiffValueProperty, value);
			}
		}

		/// <summary>
		/// Reads 0 when unset, like the L limits.
		/// </summary>
		[Label("A容差下限")]
		public static readonly CYVIVO.Domain.Property<decimal> AMinProperty = P<LabColorViewModel>.Register<decimal>(e => e.AMin);

		/// <summary>
		///	A容差下限
		/// </summary>
		public decimal AMin
		{
			get
			{
				return GetProperty<decimal>(AMinProperty);
			}
			set
			{
				SetProperty(AMinProperty, value);
			}
		}

		/// <summary>
		/// No ordering against AMin is enforced.
		/// </summary>
		[Label("A容差上限")]
		public static readonly CYVIVO.Domain.Property<decimal> AMaxProperty = P<LabColorViewModel>.Register<decimal>(e => e.AMax);

		/// <summary>
		///	A容差上限
		/// </summary>
		public decimal AMax
		{
			get
			{
				return GetProperty<decimal>(AMaxProperty);
			}
			set
			{
				SetProperty(AMaxProperty, value);
			}
		}

		/// <summary>
		/// Text result for the A channel, assigned by the caller.
		/// </summary>
		[Label("A结果")]
		public static readonly CYVIVO.Domain.Property<string> AResultValueProperty = P<LabColorViewModel>.Register<string>(e => e.AResultValue);

		/// <summary>
		///	A结果
		/// </summary>
		public string AResultValue
		{
			get
			{
				return GetProperty<string>(AResultValueProperty);
			}
			set
			{
				SetProperty(AResultValueProperty, value);
			}
		}

		/// <summary>
		/// The B channel follows the same layout as L and A.
		/// </summary>
		[Label("B标准值")]
		public static readonly CYVIVO.Domain.Property<decimal?> BStandValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.BStandValue);

		/// <summary>
		///	B标准值
		/// </summary>
		public decimal? BStandValue
		{
			get
			{
				return GetProperty<decimal?>(BStandValueProperty);
			}
			set
			{
				SetProperty(BStandValueProperty, value);
			}
		}

		/// <summary>
		/// Null means no B measurement was assigned.
		/// </summary>
		[Label("B测色值")]
		public static readonly CYVIVO.Domain.Property<decimal?> BGetValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.BGetValue);

		/// <summary>
		///	B测色值
		/// </summary>
		public decimal? BGetValue
		{
			get
			{
				return GetProperty<decimal?>(BGetValueProperty);
			}
			set
			{
				SetProperty(BGetValueProperty, value);
			}
		}

		/// <summary>
		/// Free text, not tied to BResultValue.
		/// </summary>
		[Label("B色差提示")]
		public static readonly CYVIVO.Domain.Property<string> BAlertProperty = P<LabColorViewModel>.Register<string>(e => e.BAlert);

		/// <summary>
		///	B色差提示
		/// </summary>
		public string BAlert
		{
			get
			{
				return GetProperty<string>(BAlertProperty);
			}
			set
			{
				SetProperty(BAlertProperty, value);
			}
		}

		/// <summary>
		/// Stored as assigned. It stays null unless set, even when both inputs are present.
		/// </summary>
		[Label("B差值")]
		public static readonly CYVIVO.Domain.Property<decimal?> BDiffValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.BDiffValue);

		/// <summary>
		///	B差值
		/// </summary>
		public decimal? BDiffValue
		{
			get
			{
				return GetProperty<decimal?>(BDiffValueProperty);
			}
			set
			{
				SetProperty(BDiffValueProperty, value);
			}
		}

		/// <summary>
		/// Non-nullable lower limit, so it reads 0 when unset.
		/// </summary>
		[Label("B容差下限")]
		public static readonly CYVIVO.Domain.Property<decimal> BMinProperty = P<LabColorViewModel>.Register<decimal>(e => e.BMin);

		/// <summary>
		///	B容差下限
		/// </summary>
		public decimal BMin
		{
			get
			{
				return GetProperty<decimal>(BMinProperty);
			}
			set
			{
				SetProperty(BMinProperty, value);
			}
		}

		/// <summary>
		/// Non-nullable upper limit. Nothing checks it against BMin.
		/// </summary>
		[Label("B容差上限")]
		public static readonly CYVIVO.Domain.Property<decimal> BMaxProperty = P<LabColorViewModel>.Register<decimal>(e => e.BMax);

		/// <summary>
		///	B容差上限
		/// </summary>
		public decimal BMax
		{
			get
			{
				return GetProperty<decimal>(BMaxProperty);
			}
			set
			{
				SetProperty(BMaxProperty, value);
			}
		}

		/// <summary>
		/// Text result for the B channel.
		/// </summary>
		[Label("B结果")]
		public static readonly CYVIVO.Domain.Property<string> BResultValueProperty = P<LabColorViewModel>.Register<string>(e => e.BResultValue);

		/// <summary>
		///	B结果
		/// </summary>
		public string BResultValue
		{
			get
			{
				return GetProperty<string>(BResultValueProperty);
			}
			set
			{
				SetProperty(BResultValueProperty, value);
			}
		}

		/// <summary>
		/// Unlike the channels, E has only a difference and a result, with no standard, measured or
		/// limit fields. It is nullable and not computed here.
		/// </summary>
		[Label("E差值")]
		public static readonly CYVIVO.Domain.Property<decimal?> EDiffValueProperty = P<LabColorViewModel>.Register<decimal?>(e => e.EDiffValue);

		/// <summary>
		///	E差值
		/// </summary>
		public decimal? EDiffValue
		{
			get
			{
				return GetProperty<decimal?>(EDiffValueProperty);
			}
			set
			{
				SetProperty(EDiffValueProperty, value);
			}
		}

		/// <summary>
		/// Text result for E, holding whatever the caller sets.
		/// </summary>
		[Label("E结果")]
		public static readonly CYVIVO.Domain.Property<string> EResultValueProperty = P<LabColorViewModel>.Register<string>(e => e.EResultValue);

		/// <summary>
		///	E结果
		/// </summary>
		public string EResultValue
		{
			get
			{
				return GetProperty<string>(EResultValueProperty);
			}
			set
			{
				SetProperty(EResultValueProperty, value);
			}
		}
		#endregion
	}
}
