/*
 * Holds the filter values for searching ASN records in the portal and turns them into a result
 * list. Each filter is a string, a nullable state enum or a date range. Each is stored through a
 * static property descriptor registered once for the type, not in a backing field. The constructor
 * presets both date ranges to the current week, and Fetch hands the whole object to
 * PtAsnController.GetPtAsnDatas, so whatever values are set when Fetch runs are what the
 * controller receives.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Portal.Receipt
{
	/// <summary>
	/// ASN查询实体
	/// </summary>
	[System.Serializable]
    [CYVIVO.QueryEntity]
	[Label("ASN管理查询实体")]
    public class PtAsnCriteria : CYVIVO.Domain.Criteria

	{
		#region 构造函数

		/// <summary>
		/// 构造函数
		/// </summary>
		public PtAsnCriteria()
		{


            // Shipment date starts as a range over the current week with DateRangeType.Constant,
            // so a newly created criteria already carries a date window until a caller assigns
            // another DateRange.
            this.ShipmentDate = new DateRange() { DateTimePart = DateTimePart.CurrentWeek, DateRangeType = DateRangeType.Constant };
            // Creation date gets its own DateRange instance rather than sharing the shipment one,
            // so editing one range's fields later does not change the other.
            this.CreateDate = new DateRange() { DateTimePart = DateTimePart.CurrentWeek, DateRangeType = DateRangeType.Constant };

		}
		#endregion


		#region 属性
		#region No
        
        /// <summary>
		/// 属性No的数据容器
		/// </summary>
		[Label("单号")]
		public static readonly CYVIVO.Domain.Property<string> NoProperty = P<PtAsnCriteria>.Register<string>(e => e.No);
		
		/// <summary>
		/// 属性单号; 属性No的访问器
		/// </summary>
		
		public string No
		{
			// Reads and writes go through the registered NoProperty descriptor, and every filter
			// accessor here follows the same pattern; adding a filter needs both a static
			// registration and an accessor that passes that same descriptor.
			get { return this.GetProperty<string>(NoProperty); }
			set { this.SetProperty(NoProperty, value); }
		}
		#endregion
		#region OrderNo
        
        /// <summary>
		/// 属性OrderNo的数据容器
		/// </summary>
		[Label("采购订单号")]
		public static readonly CYVIVO.Domain.Property<string> OrderNoProperty = P<PtAsnCriteria>.Register<string>(e => e.OrderNo);
		
		/// <summary>
		/// 属性采购订单号; 属性OrderNo的访问器
		/// </summary>
		
		public string OrderNo
		{
			get { return this.GetProperty<string>(OrderNoProperty); }
			set { this.SetProperty(OrderNoProperty, value); }
		}
		#endregion
		#region SupplierCode
        
        /// <summary>
		/// 属性SupplierCode的数据容器
		/// </summary>
		[Label("供应商编码")]
		public static readonly CYVIVO.Domain.Property<string> SupplierCodeProperty = P<PtAsnCriteria>.Register<string>(e => e.SupplierCode);
		
		/// <summary>
		/// 属性供应商编码; 属性SupplierCode的访问器
		/// </summary>
		
		public string SupplierCode
		{
			get { return this.GetProperty<string>(SupplierCodeProperty); }
			set { this.SetProperty(SupplierCodeProperty, value); }
		}
		#endregion
		#region SupplierName
        
        /// <summary>
		/// 属性SupplierName的数据容器
		/// </summary>
		[Label("供应商名称")]
		public static readonly CYVIVO.Domain.Property<string> SupplierNameProperty = P<PtAsnCriteria>.Register<string>(e => e.SupplierName);
		
		/// <summary>
		/// 属性供应商名称; 属性SupplierName的访问器
		/// </summary>
		
		public string SupplierName
		{
			get { return this.GetProperty<string>(SupplierNameProperty); }
			set { this.SetProperty(SupplierNameProperty, value); }
		}
		#endregion
		#region ItemCode
        
        /// <summary>
		/// 属性ItemCode的数据容器
		/// </summary>
		[Label("物料编码")]
		public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<PtAsnCriteria>.Register<string>(e => e.ItemCode);
		
		/// <summary>
		/// 属性物料编码; 属性ItemCode的访问器
		/// </summary>
		
		public string ItemCode
		{
			get { return this.GetProperty<string>(ItemCodeProperty); }
			set { this.SetProperty(ItemCodeProperty, value); }
		}
		#endregion
		#region ItemName
        
        /// <summary>
		/// 属性ItemName的数据容器
		/// </summary>
		[Label("物料名称")]
		public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = P<PtAsnCriteria>.Register<string>(e => e.ItemName);
		
		/// <summary>
		/// 属性物料名称; 属性ItemName的访问器
		/// </summary>
		
		public string ItemName
		{
			get { return this.GetProperty<string>(ItemNameProperty); }
			set { this.SetProperty(ItemNameProperty, value); }
		}
		#endregion
		#region AsnState
        
        /// <summary>
		/// 属性AsnState的数据容器
		/// </summary>
		[Label("ASN状态")]
		public static readonly CYVIVO.Domain.Property<AsnState?> AsnStateProperty = P<PtAsnCriteria>.Register<AsnState?>(e => e.AsnState);
		
		/// <summary>
		/// 属性ASN状态; 属性AsnState的访问器
		/// </summary>
		
		public AsnState? AsnState
		{
			// AsnState is nullable, so the criteria can hold no state at all, which a plain enum
			// value could not express.
			get { return this.GetProperty<AsnState?>(AsnStateProperty); }
			set { this.SetProperty(AsnStateProperty, value); }
		}
		#endregion
		#region PrepareState
        
        /// <summary>
		/// 属性PrepareState的数据容器
		/// </summary>
		[Label("备货进度")]
		public static readonly CYVIVO.Domain.Property<GoodsPrepareState?> PrepareStateProperty = P<PtAsnCriteria>.Register<GoodsPrepareState?>(e => e.PrepareState);
		
		/// <summary>
		/// 属性备货进度; 属性PrepareState的访问器
		/// </summary>
		
		public GoodsPrepareState? PrepareState
		{
			// PrepareState is nullable for the same reason, so the stock-preparation filter can
			// stay unset.
			get { return this.GetProperty<GoodsPrepareState?>(PrepareStateProperty); }
			set { this.SetProperty(PrepareStateProperty, value); }
		}
		#endregion
		#region ShipmentDate
        
        /// <summary>
		/// 属性ShipmentDate的数据容器
		/// </summary>
		[Label("发货时间")]
		public static readonly CYVIVO.Domain.Property<DateRange> ShipmentDateProperty = P<PtAsnCriteria>.Register<DateRange>(e => e.ShipmentDate);
		
		/// <summary>
		/// 属性发货时间; 属性ShipmentDate的访问器
		/// </summary>
		
		public DateRange ShipmentDate
		{
			// Assigning ShipmentDate replaces the current-week range created in the constructor
			// rather than editing it.
			get { return this.GetProperty<DateRange>(ShipmentDateProperty); }
			set { this.SetProperty(ShipmentDateProperty, value); }
		}
		#endregion
		#region CreateDate
        
        /// <summary>
		/// 属性CreateDate的数据容器
		/// </summary>
		[Label("创建时间")]
		public static readonly CYVIVO.Domain.Property<DateRange> CreateDateProperty = P<PtAsnCriteria>.Register<DateRange>(e => e.CreateDate);
		
		/// <summary>
		/// 属性创建时间; 属性CreateDate的访问器
		/// </summary>
		
		public DateRange CreateDate
		{
			get { return this.GetProperty<DateRange>(CreateDateProperty); }
			set { this.SetProperty(CreateDateProperty, value); }
		}
		#endregion
  
        #endregion

		#region 方法



		#region 查询实现
		/// <summary>
		/// 查询实现
		/// </summary>
		/// <returns>查询结果</returns>
		protected override CYVIVO.Domain.EntityList Fetch()
		{
			// Resolves PtAsnController from the application service container on each call and
			// passes this instance, so the controller reads every filter property itself; this
			// method adds no filtering of its own and returns the controller's list as it comes
			// back.
			return AppRuntime.Service.Resolve<PtAsnController>().GetPtAsnDatas(this);
		}
		#endregion


		#endregion




	}
}
