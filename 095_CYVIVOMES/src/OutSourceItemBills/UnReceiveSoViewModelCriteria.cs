/*
 * Holds the filter values for the report of production material issues that have not been
 * received: creation time range, label number, work order and ERP order numbers, item and product
 * codes, issue and stock order numbers, department and creator name. The class does no filtering
 * itself. Fetch resolves UnReceiveSoViewModelController from AppRuntime.Service and passes this
 * criteria object to it, so the controller reads these properties and returns the matching rows.
 * Every value is kept through a registered static descriptor and not in a field. The department
 * can be set either as a raw id or as a WipResource entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.MES.UnReceiveSoViewModels;
namespace CYVIVO.MES.OutSourceItemBills{
    /// <summary>
    /// UnReceiveSoViewModelCriteria
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产领料未接收报表查询")]
    public class UnReceiveSoViewModelCriteria : Criteria
    {
		#region Constructor
        public UnReceiveSoViewModelCriteria()
        {
            // CreateRange is created here, so it is not null when a new criteria object is first
            // read.
            CreateRange = new DateRange();
            // DateTime precision matches the metadata given when CreateRangeProperty is
            // registered, so the instance and the descriptor agree.
            CreateRange.DateTimePart = DateTimePart.DateTime;
            // The range starts as DateRangeType.AllDate; a caller narrows it by changing this type
            // or the range itself.
            CreateRange.DateRangeType = DateRangeType.AllDate;
        }
		#endregion Constructor

		#region Properties
		#region CreateRange
        /// <summary>
        /// The PropertyMetadata passes DateTimePart.DateTime at registration, the same part the
        /// constructor sets on each new range.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateRangeProperty = P<UnReceiveSoViewModelCriteria>.Register<DateRange>(e => e.CreateRange,new PropertyMetadata<DateRange>() { DateTimePart = DateTimePart.DateTime });
        /// <summary>
		/// 创建时间
		/// <summary>
        public DateRange CreateRange
        {
            get { return GetProperty(CreateRangeProperty); }
            set { SetProperty(CreateRangeProperty,value);}
        }
		#endregion CreateRange

		#region Label
		/// <summary>
		/// 标签编码
		/// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelProperty = P<UnReceiveSoViewModelCriteria>.Register<string>(e => e.Label);
        /// <summary>
		/// 标签号
		/// <summary>
        public string Label
        {
            // The property named Label does not clash with the [Label] attributes in this class,
            // because attribute names resolve only to types.
            get {return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty,value);}
        }
		#endregion Label

		#region WorkOrderNo
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<UnReceiveSoViewModelCriteria>.Register<string>(e => e.WorkOrderNo);
        /// <summary>
		/// 工单号
		/// <summary>
        public string WorkOrderNo
        {
            get {return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty,value);}
        }
		#endregion WorkOrderNo

        #region ErpWorkOrderNo
        /// <summary>
        /// This filter is kept apart from WorkOrderNo, so the two numbers are set and read
        /// independently.
        /// </summary>
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<UnReceiveSoViewModelCriteria>.Register<string>(e => e.ErpWorkOrderNo);
        /// <summary>
        /// 生产订单号
        /// <summary>
        public string ErpWorkOrderNo
        {
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { SetProperty(ErpWorkOrderNoProperty, value); }
        }
        #endregion ErpWorkOrderNo

        #region ItemCode
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<UnReceiveSoViewModelCriteria>.Register<string>(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// <summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion ItemCode

        #region SoNo
        [Label("领料单")]
        public static readonly Property<string> SoNoProperty = P<UnReceiveSoViewModelCriteria>.Register<string>(e => e.SoNo);
        /// <summary>
        /// 领料单
        /// <summary>
        public string SoNo
        {
            get { return GetProperty(SoNoProperty); }
            set { SetProperty(SoNoProperty, value); }
        }
        #endregion SoNo

        #region ProductCode
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<UnReceiveSoViewModelCriteria>.Register<string>(e => e.ProductCode);
        /// <summary>
        /// 产品编码
        /// <summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }
        #endregion ProductCode

        #region WipResourceId
        /// <summary>
        /// 生产部门
        /// <summary>
        [Label("生产部门")] 
        public static readonly IRefIdProperty WipResourceIdProperty = P<UnReceiveSoViewModelCriteria>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.Normal);

		/// <summary>
        /// 生产部门
        /// </summary>
        public double? WipResourceId
        {
            // The id is registered as double but exposed as double?, so the cast lets the getter
            // return null when no department is set.
            get { return (double?)GetRefId(WipResourceIdProperty); }
            // SetRefId accepts null, so assigning null clears the department filter.
            set { SetRefId(WipResourceIdProperty, value);}
        }
		#endregion WipResourceId

		#region WipResource
        /// <summary>
        /// Registered against WipResourceIdProperty, which pairs this entity reference with the id
        /// above; it must stay below that field, because static initializers run in textual order
        /// and the id descriptor would still be null here otherwise.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> WipResourceProperty = P<UnReceiveSoViewModelCriteria>.RegisterRef<CYVIVO.Resources.WipResources.WipResource>(e => e.WipResource, WipResourceIdProperty);
        public CYVIVO.Resources.WipResources.WipResource WipResource
        {
            // GetRefEntity reads the department through the same reference that WipResourceId
            // exposes as a raw id.
            get { return GetRefEntity<CYVIVO.Resources.WipResources.WipResource>(WipResourceProperty); }
            // SetRefEntity writes through WipResourceProperty, the reference paired with
            // WipResourceIdProperty.
            set { SetRefEntity(WipResourceProperty, value);}
        }
		#endregion WipResource

        #region StockOrderNo
        [Label("备料单")]
        public static readonly Property<string> StockOrderNoProperty = P<UnReceiveSoViewModelCriteria>.Register<string>(e => e.StockOrderNo);
        /// <summary>
        /// 备料单
        /// <summary>
        public string StockOrderNo
        {
            get { return GetProperty(StockOrderNoProperty); }
            set { SetProperty(StockOrderNoProperty, value); }
        }
        #endregion StockOrderNo

        #region CreateByName
        /// <summary>
        /// 创建人
        /// <summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<UnReceiveSoViewModelCriteria>.Register<string>(e => e.CreateByName);
        /// <summary>
        /// 创建人
        /// <summary>
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }
        #endregion CreateByName
        #endregion Properties

        #region Methods
        /// <summary>
        /// The framework calls Fetch to run the query, so the results depend on the values set in
        /// the properties above.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each call and not cached, and
            // this criteria object is passed whole, so each filter is read when the query runs.
            return AppRuntime.Service.Resolve<UnReceiveSoViewModelController>().GetUnReceiveSoViewModels(this);
        }
        #endregion Methods
    }
}
