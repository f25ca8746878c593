/*
 * Defines the query criteria for the outbound serial number report. The fields are receiving unit,
 * supplier, enterprise, customer, order type, transaction, order and shipping numbers, SN, item
 * type, item code and a shipping date range. The constructor gives the date range an empty value,
 * so a new instance never starts with it null. Fetch passes the whole criteria object to
 * StatisticsController.GetDayOutSnReport and returns the list it produces.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.CSM.Customers;

namespace CYVIVO.WMS.Statistics.DayOutSn
{
	/// <summary>
	/// 出库SN     
	///</summary>
	[Serializable]
	[QueryEntity]
	[Label("出库序列号报表")]
	public class DayOutSnReportCriteria: Criteria
	{

        #region 特性属性

		/// <summary>
		/// Starts ShippingDate as a DateRange with DateRangeType None and both bounds null. Code
		/// that reads ShippingDate.BeginValue or EndValue on a fresh criteria therefore gets null
		/// rather than a null-reference error.
		/// </summary>
		public DayOutSnReportCriteria()
		{
			ShippingDate = new CYVIVO.ObjectModel.DateRange();
            ShippingDate.DateRangeType = CYVIVO.ObjectModel.DateRangeType.None;
            ShippingDate.BeginValue = null;
            ShippingDate.EndValue = null;            
		}


        #region 属性 ReceivingUnit  
        /// <summary>
        /// A free-text value rather than a reference, unlike Supplier, Enterprise and Customer
        /// below.
        /// </summary>
        [Label("接收单位")]
        public static readonly CYVIVO.Domain.Property<string> ReceivingUnitProperty = P<DayOutSnReportCriteria>.Register(e => e.ReceivingUnit);

        public string ReceivingUnit
        {
            get
            {
                return GetProperty(ReceivingUnitProperty);
            }
            set
            {
                SetProperty(ReceivingUnitProperty, value);
            }
        }
        #endregion

        #region 属性 Supplier
        /// <summary>
        /// SupplierId and Supplier form a pair. The id property is registered first and passed to
        /// RegisterRef, which ties the entity reference to this id.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<DayOutSnReportCriteria>.RegisterRefId<double>(e => e.SupplierId);
		
		public double? SupplierId
		{
			get
			{
                // The id is nullable; null means no supplier is set.
                return (double?)GetRefNullableId(SupplierIdProperty);
			}
			set
			{
                SetRefNullableId(SupplierIdProperty, value);
			}
		}


        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<DayOutSnReportCriteria>.RegisterRef(e => e.Supplier, SupplierIdProperty);
		
		public Supplier Supplier
		{
			get
			{
				return GetRefEntity(SupplierProperty);
			}
            set
            {
                SetRefEntity(SupplierProperty, value);    
            }
        }
        #endregion 

        #region 属性 Enterprise
        /// <summary>
        /// Uses the same id-plus-reference pattern as Supplier, pointing at an Enterprise; the
        /// label names it a production department.
        /// </summary>
        [Label("生产部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<DayOutSnReportCriteria>.RegisterRefId<double>(e => e.EnterpriseId);

        public double? EnterpriseId
        {
            get
            {
                return (double?)GetRefNullableId(EnterpriseIdProperty);
            }
            set
            {
                SetRefNullableId(EnterpriseIdProperty, value);
            }
        }


        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<DayOutSnReportCriteria>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);

        public Enterprise Enterprise
        {
            get
            {
                return GetRefEntity(EnterpriseProperty);
            }
            set
            {
                SetRefEntity(EnterpriseProperty, value);
            }
        }
        #endregion

        #region 属性 Customer
        /// <summary>
        /// A customer filter in the same nullable id-plus-reference form.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<DayOutSnReportCriteria>.RegisterRefId<double>(e => e.CustomerId);

        public double? CustomerId
        {
            get
            {
                return (double?)GetRefNullableId(CustomerIdProperty);
            }
            set
            {
                SetRefNullableId(CustomerIdProperty, value);
            }
        }


        public static readonly RefEntityProperty<Customer> CustomerProperty = P<DayOutSnReportCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);

        public Customer Customer
        {
            get
            {
                return GetRefEntity(CustomerProperty);
            }
            set
            {
                SetRefEntity(CustomerProperty, value);
            }
        }
        #endregion

        #region 属性 OrderType
        /// <summary>
        /// Nullable, so no order type is selected by default.
        /// </summary>
        [Label("订单类型")]
        public static readonly CYVIVO.Domain.Property<OrderType?> OrderTypeProperty = P<DayOutSnReportCriteria>.Register(e => e.OrderType);

        public OrderType? OrderType
        {
            get
            {
                return GetProperty(OrderTypeProperty);
            }
            set
            {
                SetProperty(OrderTypeProperty, value);
            }
        }
        #endregion

        #region 属性Category
        /// <summary>
        /// A reference to a Transaction entity through a nullable TransactionId; the region and
        /// label call it a document subcategory.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<DayOutSnReportCriteria>.RegisterRefId<double>(e => e.TransactionId);

        public double? TransactionId
        {
            get
            {
                return (double?)GetRefNullableId(TransactionIdProperty);
            }
            set
            {
                SetRefNullableId(TransactionIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<DayOutSnReportCriteria>.RegisterRef(e => e.Transaction, TransactionIdProperty);

        public Transaction Transaction
        {
            get
            {
                return GetRefEntity(TransactionProperty);
            }
            set
            {
                SetRefEntity(TransactionProperty, value);
            }
        }
        #endregion

        #region 属性 OrderNo
        /// <summary>
        /// A free-text related order number. OrderNo and ShippingOrderNo are both plain strings
        /// with no declared length limit.
        /// </summary>
        [Label("相关单号")]
        public static readonly CYVIVO.Domain.Property<string> OrderNoProperty = P<DayOutSnReportCriteria>.Register(e => e.OrderNo);

        public string OrderNo
        {
            get
            {
                return GetProperty(OrderNoProperty);
            }
            set
            {
                SetProperty(OrderNoProperty, value);
            }
        }
        #endregion

        #region 属性 ShippingOrderNo
        [Label("发运单号")]
        public static readonly CYVIVO.Domain.Property<string> ShippingOrderNoProperty = P<DayOutSnReportCriteria>.Register(e => e.ShippingOrderNo);

        public string ShippingOrderNo
        {
            get
            {
                return GetProperty(ShippingOrderNoProperty);
            }
            set
            {
                SetProperty(ShippingOrderNoProperty, value);
            }
        }
        #endregion

        #region SN属性
        /// <summary>
        /// SN is the only property here marked Required, and MaxLength caps it at 80 characters.
        /// </summary>
        [Required]
        [MaxLength(80)]
        [Label("SN号")]
        public static readonly CYVIVO.Domain.Property<string> SNProperty = P<DayOutSnReportCriteria>.Register(e => e.SN);

        public string SN
        {
            get
            {
                return GetProperty(SNProperty);
            }
            set
            {
                SetProperty(SNProperty, value);
            }
        }
        #endregion

        #region 属性 ItemType
        /// <summary>
        /// A nullable ItemType, left unset unless a basic category is picked.
        /// </summary>
        [Label("基本分类")]
        public static readonly CYVIVO.Domain.Property<ItemType?> ItemTypeProperty = P<DayOutSnReportCriteria>.Register(e => e.ItemType);

        public ItemType? ItemType
        {
            get
            {
                return GetProperty(ItemTypeProperty);
            }
            set
            {
                SetProperty(ItemTypeProperty, value);
            }
        }
        #endregion

        #region 属性 ItemCode
        /// <summary>
        /// The item code as plain text, kept separate from any item reference.
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<DayOutSnReportCriteria>.Register(e => e.ItemCode);

        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
            set
            {
                SetProperty(ItemCodeProperty, value);
            }
        }
        #endregion

        #region 属性 ShippingDate  
        /// <summary>
        /// Stored as a DateRange object rather than two dates. The constructor fills it so that it
        /// starts with type None and empty bounds.
        /// </summary>
        [Label("发货日期")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.ObjectModel.DateRange> ShippingDateProperty = P<DayOutSnReportCriteria>.Register(e => e.ShippingDate);

        public CYVIVO.ObjectModel.DateRange ShippingDate
        {
            get
            {
                return GetProperty(ShippingDateProperty);
            }
            set
            {
                SetProperty(ShippingDateProperty, value);
            }
        }
        #endregion

        #endregion
        #region 业务动作设置

        /// <summary>
        /// 落实具体查询。
        /// </summary>
        /// <returns>返回查询的结果</returns>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            // Resolves StatisticsController from the application service container on each fetch.
            var controller = AppRuntime.Service.Resolve<StatisticsController>();
            // Passes this criteria object itself, so all filter values travel to the controller in
            // one argument.
            var list = controller.GetDayOutSnReport(this);
            // Returns the controller's list directly, with no further filtering or sorting here.
            return list;
        }
        #endregion
	}
}
