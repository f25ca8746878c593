using System;
using System.Linq.Expressions;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.WorkbenchDatabase
{
	/// <summary>
	/// 供应商排名
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("供应商排名")]
	public class SupplierRanking : DataEntity
	{

		/// <summary>
		/// 年
		/// </summary>
		[Label("年")]
		public static readonly Property<int> YearProperty = P<SupplierRanking>.Register( e => e.Year);

		/// <summary>
		/// 月
		/// </summary>
		[Label("月")]
		public static readonly Property<int> MonthProperty = P<SupplierRanking>.Register( e => e.Month);

		/// <summary>
		/// 日
		/// </summary>
		[Label("日")]
		public static readonly Property<int> DayProperty = P<SupplierRanking>.Register( e => e.Day);

		/// <summary>
		/// 周
		/// </summary>
		[Label("周")]
		public static readonly Property<int> WeekProperty = P<SupplierRanking>.Register( e => e.Week);

		/// <summary>
		/// 排名
		/// </summary>
		[Label("排名")]
		public static readonly Property<int> RankingNumProperty = P<SupplierRanking>.Register( e => e.RankingNum);

		/// <summary>
		/// 供应商
		/// </summary>
		[Label("供应商")]
		public static readonly IRefIdProperty SupplierIdProperty = P<SupplierRanking>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Default);

		/// <summary>
		/// 年
		/// Label:"年"
		/// </summary>
		[Map(nameof(YearProperty))]
		public int Year
		{
			get
			{
				return this.GetProperty<int>(YearProperty);
			}
			set
			{
				this.SetProperty(YearProperty, value);
			}
		}

		/// <summary>
		/// 月
		/// Label:"月"
		/// </summary>
		[Map(nameof(MonthProperty))]
		public int Month
		{
			get
			{
				return this.GetProperty<int>(MonthProperty);
			}
			set
			{
				this.SetProperty(MonthProperty, value);
			}
		}

		/// <summary>
		/// 日
		/// Label:"日"
		/// </summary>
		[Map(nameof(DayProperty))]
		public int Day
		{
			get
			{
				return this.GetProperty<int>(DayProperty);
			}
			set
			{
				this.SetProperty(DayProperty, value);
			}
		}

		/// <summary>
		/// 周
		/// Label:"周"
		/// </summary>
		[Map(nameof(WeekProperty))]
		public int Week
		{
			get
			{
				return this.GetProperty<int>(WeekProperty);
			}
			set
			{
				this.SetProperty(WeekProperty, value);
			}
		}

		/// <summary>
		/// 排名
		/// Label:"排名"
		/// </summary>
		[Map(nameof(RankingNumProperty))]
		public int RankingNum
		{
			get
			{
				return this.GetProperty<int>(RankingNumProperty);
			}
			set
			{
				this.SetProperty(RankingNumProperty, value);
			}
		}

		/// <summary>
		/// 供应商ID
		/// Label:"供应商"
		/// </summary>
		[Map(nameof(SupplierIdProperty))]
		public double SupplierId
		{
			get
			{
				return (double)this.GetRefId(SupplierIdProperty);
			}
			set
			{
				this.SetRefId(SupplierIdProperty, value);
			}
		}

		/// <summary>
		/// 供应商
		/// </summary>
		/// <value>The 供应商 Model</value>
		public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SupplierRanking>.RegisterRef<Supplier>(e => e.Supplier, SupplierIdProperty);
		/// <summary>
		/// 获取或设置 供应商
		/// </summary>
		/// <value>The 供应商 Model</value>
		[Map(nameof(SupplierProperty))]
		public Supplier Supplier
		{
			get
			{
				return this.GetRefEntity<Supplier>(SupplierProperty);
			}
			set
			{
				this.SetRefEntity(SupplierProperty, value);
			}
		}

	}

	/// <summary>
	/// 元数据映射
	/// </summary>
	internal class SupplierRankingConfig : EntityConfig<SupplierRanking>
	{
		/// <summary>
		/// 使用 Fluent API 方式配置元数据
		/// </summary>
		protected override void ConfigMeta()
		{
			// Maps to table QMS_SUPPLIER_RANK. Phantom support is enabled for this entity.
			Meta.MapTable("QMS_SUPPLIER_RANK").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
