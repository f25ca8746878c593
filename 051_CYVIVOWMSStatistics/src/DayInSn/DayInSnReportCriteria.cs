/*
 * Holds the filter values for the received serial-number report and runs the query that produces
 * it. Each filter is a managed property registered statically through P<DayInSnReportCriteria>,
 * and each CLR property reads and writes through GetProperty/SetProperty or the reference helpers
 * rather than a private field. The supplier, enterprise, customer and transaction filters are each
 * a pair: a nullable double id property, and an entity property registered against that id
 * property. The constructor seeds CollectDate with an empty custom range. Fetch hands the whole
 * criteria object to StatisticsController.GetDayInSnReport, so a filter added here takes effect
 * only if that method reads it.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.Statistics.DayInSn
{
    /// <summary>
    /// 收货序列号报表条件
    /// </summary>
    [Serializable]
    [LabelAttribute("收货序列号报表")]
    [QueryEntity]
    public class DayInSnReportCriteria : Criteria
    {
        #region 构造函数

        /// <summary>
        /// Creates the date range before touching its members, because CollectDate would otherwise
        /// start unassigned and the next three lines would dereference it. The range type is set to
        /// Custom and both bounds to null, so a new criteria carries no date values.
        /// </summary>
        public DayInSnReportCriteria()
        {
            // Goes through the property setter, so the range is stored in CollectDateProperty. The
            // static field is initialized before any constructor runs.
            this.CollectDate = new DateRange();
            this.CollectDate.DateRangeType = DateRangeType.Custom;
            this.CollectDate.BeginValue = null;
            this.CollectDate.EndValue = null;
        }

        #endregion 构造函数

        /// <summary>
        /// 发货单位
        /// </summary>
        [LabelAttribute("发货单位")]
        public readonly static Property<string> shippingUnitProperty = P<DayInSnReportCriteria>.Register(e => e.shippingUnit);

        /// <summary>
        /// 供应商
        /// </summary>
        [LabelAttribute("供应商")]
        public readonly static IRefIdProperty SupplierIdProperty = P<DayInSnReportCriteria>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Association);

        /// <summary>
        /// Registered with SupplierIdProperty as its id, so the Supplier entity and SupplierId are
        /// declared as one reference rather than two unrelated values.
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.CSM.Suppliers.Supplier> SupplierProperty = P<DayInSnReportCriteria>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// Plain string filter stored in shippingUnitProperty; the lowercase name is the one the
        /// registration lambda uses, so it has to change together with that lambda.
        /// </summary>
        public string shippingUnit
        {
            get
            {
                return GetProperty(shippingUnitProperty);
            }
            set
            {
                SetProperty(shippingUnitProperty, value);
            }
        }

        /// <summary>
        /// Nullable, so the criteria can carry no supplier at all; GetRefNullableId and
        /// SetRefNullableId read and write the id registered as a double.
        /// </summary>
        public double? SupplierId
        {
            get
            {
                return GetRefNullableId<double>(SupplierIdProperty);
            }
            set
            {
                SetRefNullableId<double>(SupplierIdProperty, value);
            }
        }

        /// <summary>
        /// Entity side of the supplier reference, read through GetRefEntity on SupplierProperty
        /// rather than loaded here.
        /// </summary>
        public CYVIVO.CSM.Suppliers.Supplier Supplier
        {
            get
            {
                return GetRefEntity<CYVIVO.CSM.Suppliers.Supplier>(SupplierProperty);
            }
            set
            {
                SetRefEntity(SupplierProperty, value);
            }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        [LabelAttribute("生产部门")]
        public readonly static IRefIdProperty EnterpriseIdProperty = P<DayInSnReportCriteria>.RegisterRefId<double>(e => e.EnterpriseId, ReferenceType.Association);

        /// <summary>
        /// Same id-plus-entity pairing as the supplier, tied to EnterpriseIdProperty.
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> EnterpriseProperty = P<DayInSnReportCriteria>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);

        /// <summary>
        /// Null when no enterprise is chosen; the type stays double? to match
        /// RegisterRefId&lt;double&gt;.
        /// </summary>
        public double? EnterpriseId
        {
            get
            {
                return GetRefNullableId<double>(EnterpriseIdProperty);
            }
            set
            {
                SetRefNullableId<double>(EnterpriseIdProperty, value);
            }
        }

        public CYVIVO.Resources.Enterprises.Enterprise Enterprise
        {
            get
            {
                return GetRefEntity<CYVIVO.Resources.Enterprises.Enterprise>(EnterpriseProperty);
            }
            set
            {
                SetRefEntity(EnterpriseProperty, value);
            }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [LabelAttribute("客户")]
        public readonly static IRefIdProperty CustomerIdProperty = P<DayInSnReportCriteria>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Association);

        /// <summary>
        /// Customer entity property bound to CustomerIdProperty, in the same way as the supplier
        /// and enterprise pairs.
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.CSM.Customers.Customer> CustomerProperty = P<DayInSnReportCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);

        public double? CustomerId
        {
            get
            {
                return GetRefNullableId<double>(CustomerIdProperty);
            }
            set
            {
                SetRefNullableId<double>(CustomerIdProperty, value);
            }
        }

        public CYVIVO.CSM.Customers.Customer Customer
        {
            get
            {
                return GetRefEntity<CYVIVO.CSM.Customers.Customer>(CustomerProperty);
            }
            set
            {
                SetRefEntity(CustomerProperty, value);
            }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        [LabelAttribute("订单类型")]
        public readonly static Property<OrderType?> OrderTypeProperty = P<DayInSnReportCriteria>.Register(e => e.OrderType);

        /// <summary>
        /// 单据小类
        /// </summary>
        [LabelAttribute("单据小类")]
        public readonly static IRefIdProperty TransactionIdProperty = P<DayInSnReportCriteria>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Association);

        /// <summary>
        /// Transaction reference built on TransactionIdProperty, in the same way as the other
        /// reference pairs.
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Inventory.Transactions.Transaction> TransactionProperty = P<DayInSnReportCriteria>.RegisterRef(e => e.Transaction, TransactionIdProperty);

        /// <summary>
        /// Nullable enum, so "no order type" can be told apart from any defined OrderType value.
        /// </summary>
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

        /// <summary>
        /// Id half of the transaction reference; being double? lets it stay empty.
        /// </summary>
        public double? TransactionId
        {
            get
            {
                return GetRefNullableId<double>(TransactionIdProperty);
            }
            set
            {
                SetRefNullableId<double>(TransactionIdProperty, value);
            }
        }

        public CYVIVO.Inventory.Transactions.Transaction Transaction
        {
            get
            {
                return GetRefEntity<CYVIVO.Inventory.Transactions.Transaction>(TransactionProperty);
            }
            set
            {
                SetRefEntity(TransactionProperty, value);
            }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [LabelAttribute("相关单号")]
        public readonly static Property<string> OrderNoProperty = P<DayInSnReportCriteria>.Register(e => e.OrderNo);

        /// <summary>
        /// ASN单号
        /// </summary>
        [LabelAttribute("ASN单号")]
        public readonly static Property<string> AsnNoProperty = P<DayInSnReportCriteria>.Register(e => e.AsnNo);

        /// <summary>
        /// SN号
        /// </summary>
        [LabelAttribute("SN号")]
        [RequiredAttribute]
        [MaxLengthAttribute(80)]
        public readonly static Property<string> SNProperty = P<DayInSnReportCriteria>.Register(e => e.SN);

        /// <summary>
        /// Free-text related order number; no length or required rule is attached to it.
        /// </summary>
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

        /// <summary>
        /// ASN number filter, stored as a string with no validation attribute.
        /// </summary>
        public string AsnNo
        {
            get
            {
                return GetProperty(AsnNoProperty);
            }
            set
            {
                SetProperty(AsnNoProperty, value);
            }
        }

        /// <summary>
        /// The Required and MaxLength(80) attributes sit on SNProperty, not on this accessor, so
        /// any rule change belongs on the static registration.
        /// </summary>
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

        /// <summary>
        /// 基本分类
        /// </summary>
        [LabelAttribute("基本分类")]
        public readonly static Property<ItemType?> ItemTypeProperty = P<DayInSnReportCriteria>.Register(e => e.ItemType);

        /// <summary>
        /// 物料编码
        /// </summary>
        [LabelAttribute("物料编码")]
        public readonly static Property<string> ItemCodeProperty = P<DayInSnReportCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// Nullable like OrderType, so a missing classification stays distinct from every ItemType
        /// value.
        /// </summary>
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

        /// <summary>
        /// Item code filter stored as a plain string in ItemCodeProperty.
        /// </summary>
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

        /// <summary>
        /// 收货日期
        /// </summary>
        [LabelAttribute("收货日期")]
        public readonly static Property<DateRange> CollectDateProperty = P<DayInSnReportCriteria>.Register(e => e.CollectDate);

        /// <summary>
        /// Starts as the empty custom range set in the constructor; assigning a new DateRange
        /// replaces it through SetProperty.
        /// </summary>
        public DateRange CollectDate
        {
            get
            {
                return GetProperty(CollectDateProperty);
            }
            set
            {
                SetProperty(CollectDateProperty, value);
            }
        }

        /// <summary>
        /// Runs the report for the current filter values; the criteria object itself is the only
        /// argument, so the controller reads whichever properties it needs from it.
        /// </summary>
        protected override EntityList Fetch()
        {
            // StatisticsController is resolved from AppRuntime.Service on every Fetch, and the
            // EntityList it returns is passed straight back.
            return AppRuntime.Service.Resolve<StatisticsController>().GetDayInSnReport(this);
        }
    }
}
