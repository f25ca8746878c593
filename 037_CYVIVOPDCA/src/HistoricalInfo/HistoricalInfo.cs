/*
 * Defines an abstract-by-constructor base entity for historical inspection records, along with a
 * controller that reads its subclasses. Each record keeps its date twice: as separate Year, Month,
 * Day and Week integers and as a full InspectionDate. It also stores an improvement number, a
 * free-text defect, a remark, a rectify state, and a numeric Item reference paired with the Item
 * entity. Both controller methods filter on Year and Month for a six-month window, match the item
 * and supplier ids, and sort by InspectionDate with the newest first.
 */
namespace CYVIVO.PDCA.HistoricalInfo
{
	using System;
	using System.Linq;
	using System.Xml.Serialization;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.ObjectModel;
	using CYVIVO.MetaModel;
	using System.Linq.Expressions;
	using mdh = CYVIVO.MetaModel.MetaExtension;
	using CYVIVO.CSM.Suppliers;
	using CYVIVO.Domain.Serialization;
	using CYVIVO.Items;
	using CYVIVO.WorkFlow;
	using CYVIVO.Defects;

	[Serializable]
	[CYVIVO.Domain.RootEntity]
	[CYVIVO.ObjectModel.DisplayMember("PdcaNo")]
    [CYVIVO.ObjectModel.Label("历史信息基类")]
    public class HistoricalInfo : DataEntity
    {
		/// <summary>
		/// Because the constructor is protected, only subclasses such as IncomingHistoricalInfo
		/// create instances, and the controller always queries concrete subclasses.
		/// </summary>
		protected HistoricalInfo()
		{
		}
		/// <summary>
		/// The controller's time window compares Year and Month, not InspectionDate. Both integers
		/// must be filled for a row to fall inside the window.
		/// </summary>
		[CYVIVO.ObjectModel.Label("年")]
		public static readonly CYVIVO.Domain.Property<System.Int32> YearProperty = CYVIVO.Domain.P<HistoricalInfo>.Register<System.Int32>(e=>e.Year);
		public System.Int32 Year
		{
			get
			{
				return GetProperty<System.Int32>(YearProperty);
			}
			set
			{
				SetProperty(YearProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("月")]
		public static readonly CYVIVO.Domain.Property<System.Int32> MonthProperty = CYVIVO.Domain.P<HistoricalInfo>.Register<System.Int32>(e=>e.Month);
		public System.Int32 Month
		{
			get
			{
				return GetProperty<System.Int32>(MonthProperty);
			}
			set
			{
				SetProperty(MonthProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("日")]
		public static readonly CYVIVO.Domain.Property<System.Int32> DayProperty = CYVIVO.Domain.P<HistoricalInfo>.Register<System.Int32>(e=>e.Day);
		public System.Int32 Day
		{
			get
			{
				return GetProperty<System.Int32>(DayProperty);
			}
			set
			{
				SetProperty(DayProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("周")]
		public static readonly CYVIVO.Domain.Property<System.Int32> WeekProperty = CYVIVO.Domain.P<HistoricalInfo>.Register<System.Int32>(e=>e.Week);
		public System.Int32 Week
		{
			get
			{
				return GetProperty<System.Int32>(WeekProperty);
			}
			set
			{
				SetProperty(WeekProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("检验完成时间")]
		public static readonly CYVIVO.Domain.Property<System.DateTime> InspectionDateProperty = CYVIVO.Domain.P<HistoricalInfo>.Register<System.DateTime>(e=>e.InspectionDate);
		public System.DateTime InspectionDate
		{
			get
			{
				return GetProperty<System.DateTime>(InspectionDateProperty);
			}
			set
			{
				SetProperty(InspectionDateProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("改善单号")]
		public static readonly CYVIVO.Domain.Property<System.String> PdcaNoProperty = CYVIVO.Domain.P<HistoricalInfo>.Register<System.String>(e=>e.PdcaNo);
		public System.String PdcaNo
		{
			get
			{
				return GetProperty<System.String>(PdcaNoProperty);
			}
			set
			{
				SetProperty(PdcaNoProperty, value);
			}
		}
		/// <summary>
		/// Unlike Experience, Defect here is plain text, not a reference to a Defect entity.
		/// IncomingHistoricalInfoConfig sets its column length separately.
		/// </summary>
		[CYVIVO.ObjectModel.Label("缺陷代码")]
		[CYVIVO.Domain.MaxLength(2000)]
		public static readonly CYVIVO.Domain.Property<System.String> DefectProperty = CYVIVO.Domain.P<HistoricalInfo>.Register<System.String>(e=>e.Defect);
		public System.String Defect
		{
			get
			{
				return GetProperty<System.String>(DefectProperty);
			}
			set
			{
				SetProperty(DefectProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("备注信息")]
		[CYVIVO.Domain.MaxLength(2000)]
		public static readonly CYVIVO.Domain.Property<System.String> RemarkProperty = CYVIVO.Domain.P<HistoricalInfo>.Register<System.String>(e=>e.Remark);
		public System.String Remark
		{
			get
			{
				return GetProperty<System.String>(RemarkProperty);
			}
			set
			{
				SetProperty(RemarkProperty, value);
			}
		}
		[CYVIVO.ObjectModel.Label("PDCA整改状态")]
		public static readonly CYVIVO.Domain.Property<CYVIVO.PDCA.HistoricalInfo.PdcaRectifyState> StateProperty = CYVIVO.Domain.P<HistoricalInfo>.Register<CYVIVO.PDCA.HistoricalInfo.PdcaRectifyState>(e=>e.State);
		public CYVIVO.PDCA.HistoricalInfo.PdcaRectifyState State
		{
			get
			{
				return GetProperty<CYVIVO.PDCA.HistoricalInfo.PdcaRectifyState>(StateProperty);
			}
			set
			{
				SetProperty(StateProperty, value);
			}
		}
		
		
		[CYVIVO.ObjectModel.Label("物料")]
		public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = CYVIVO.Domain.P<HistoricalInfo>.RegisterRefId<System.Double>(e=>e.ItemId, ReferenceType.Normal);
		public System.Double ItemId
		{
			get
			{
				return (System.Double)GetRefId(ItemIdProperty);
			}
			set
			{
				SetRefId(ItemIdProperty, value);
			}
		}
		/// <summary>
		/// The Item entity is resolved from ItemIdProperty, so it and ItemId describe the same
		/// reference.
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = CYVIVO.Domain.P<HistoricalInfo>.RegisterRef<CYVIVO.Items.Item>(e=>e.Item, ItemIdProperty);
		public CYVIVO.Items.Item Item
		{
			get
			{
				return GetRefEntity<CYVIVO.Items.Item>(ItemProperty);
			}
			set
			{
				SetRefEntity(ItemProperty, value);
			}
		}
	}
	public class HistoricalInfoController:DomainController
	{
		/// <summary>
		/// The cutoff is six months before the current local time, and only its year and month are
		/// used. For example, if the cutoff lands in month 2 of year Y, rows from month 2 of Y
		/// onward pass, and rows from month 1 of Y are dropped. The cutoff's day is ignored, so the
		/// whole cutoff month counts. A row must also match ItemId and SupplierId, so a row whose
		/// nullable SupplierId is empty never matches. Results are ordered by InspectionDate,
		/// newest first, and materialized with ToList.
		/// </summary>
		public virtual EntityList<IncomingHistoricalInfo> GetIncomingHistoricalInfo(double ItemId, double SupplierId)
		{
			DateTime date = System.DateTime.Now.AddMonths(-6);
			return Query<IncomingHistoricalInfo>().Where(p=>p.ItemId==ItemId && p.SupplierId==SupplierId && (p.Year>date.Year || (p.Year==date.Year && p.Month>=date.Month))).OrderByDescending(p=>p.InspectionDate).ToList();
		}
		/// <summary>
		/// Applies the same six-month year and month window, id matching and newest-first ordering
		/// to AbnormalItemHistoricalInfo rows.
		/// </summary>
		public virtual EntityList<AbnormalItemHistoricalInfo> GetAbnormalItemHistoricalInfo(double ItemId, double SupplierId)
		{
			DateTime date = System.DateTime.Now.AddMonths(-6);
			return Query<AbnormalItemHistoricalInfo>().Where(p=>p.ItemId==ItemId && p.SupplierId==SupplierId && (p.Year>date.Year || (p.Year==date.Year && p.Month>=date.Month))).OrderByDescending(p=>p.InspectionDate).ToList();
		}
	}
}
