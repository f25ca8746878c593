/*
 * Carries the filter values used to search customer inspection bills. They are text fields such as
 * the bill number and contract number, nullable references to a customer, a production note and an
 * inspector, nullable result and status enums, and a creation date range. Each value is kept in a
 * statically registered property and is read and written through GetProperty/SetProperty or the
 * reference helpers, never through backing fields. The class builds no query itself: Fetch passes
 * the whole object to CustomerBillController.QueryData, which decides how each filled-in field
 * becomes a condition.
 */
using System;

namespace CYVIVO.OQC.CustomerBills
{
    using CYVIVO.ObjectModel;
    using CYVIVO.Domain;
    using CYVIVO.CSM.Customers;
    using CYVIVO.MES.ProductionNotes;
    using CYVIVO.Resources.Employees;
    using CYVIVO.Common;
    using CYVIVO.QMS.Common;

    /// <summary>
    /// 客户验货查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("客户验货查询实体")]
    public class CustomerBillCriteria : Criteria
    {
        #region 检验单号 string No

        /// <summary>
        /// 检验单号
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<CustomerBillCriteria>.Register(e => e.No);

        /// <summary>
        /// Filter on the inspection bill number, stored under NoProperty.
        /// </summary>
        public string No
        {
            get
            {
                return GetProperty(NoProperty);
            }
            set
            {
                SetProperty(NoProperty, value);
            }
        }

        #endregion

        #region 合同号 string ContractNumber

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNumberProperty = P<CustomerBillCriteria>.Register(e => e.ContractNumber);

        /// <summary>
        /// Filter on the contract number, stored under ContractNumberProperty.
        /// </summary>
        public string ContractNumber
        {
            get
            {
                return GetProperty(ContractNumberProperty);
            }
            set
            {
                SetProperty(ContractNumberProperty, value);
            }
        }

        #endregion

        #region Customer

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<CustomerBillCriteria>.RegisterRefId<double>(e => e.CustomerId);
        /// <summary>
        /// RegisterRef binds this entity property to CustomerIdProperty, so the id and the Customer
        /// entity describe one and the same reference filter.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<CustomerBillCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// Nullable, so a criteria can leave the customer unselected. GetRefNullableId yields the
        /// stored id or null, and the id key type is double as registered above.
        /// </summary>
        public double? CustomerId
        {
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the customer filter, read and written through CustomerProperty, which is
        /// tied to CustomerIdProperty.
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        #endregion

        #region 产品名称 string ModelNo

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ModelNoProperty = P<CustomerBillCriteria>.Register(e => e.ModelNo);

        /// <summary>
        /// Product name filter as plain text.
        /// </summary>
        public string ModelNo
        {
            get
            {
                return GetProperty(ModelNoProperty);
            }
            set
            {
                SetProperty(ModelNoProperty, value);
            }
        }

        #endregion

        #region 草丝名称 string SilkName

        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<CustomerBillCriteria>.Register(e => e.SilkName);

        /// <summary>
        /// Silk name filter as plain text.
        /// </summary>
        public string SilkName
        {
            get
            {
                return GetProperty(SilkNameProperty);
            }
            set
            {
                SetProperty(SilkNameProperty, value);
            }
        }

        #endregion

        #region 生产通知单 ProductionNote ProductionNote

        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<CustomerBillCriteria>.RegisterRefId<double>(e => e.ProductionNoteId);
        /// <summary>
        /// Ties the ProductionNote entity to ProductionNoteIdProperty, following the same
        /// id-plus-entity pattern as Customer.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<CustomerBillCriteria>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// Nullable id, so the production note filter can stay empty.
        /// </summary>
        public double? ProductionNoteId
        {
            get { return GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
        #endregion

        #region Inspector

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<CustomerBillCriteria>.RegisterRefId<double>(e => e.InspectorId);
        /// <summary>
        /// Employee reference for the inspector filter, paired with InspectorIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<CustomerBillCriteria>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// Nullable, so the inspector filter can be left blank.
        /// </summary>
        public double? InspectorId
        {
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }

        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }
        #endregion

        #region 检验结果 InspectionResult? InspectionResult

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<CustomerBillCriteria>.Register(e => e.InspectionResult);

        /// <summary>
        /// Nullable enum, so null stands for no result selected rather than a default enum value.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get
            {
                return GetProperty(InspectionResultProperty);
            }
            set
            {
                SetProperty(InspectionResultProperty, value);
            }
        }

        #endregion

        #region 检验状态 InspectionStatus? InspectionStatus

        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<CustomerBillCriteria>.Register(e => e.InspectionStatus);

        /// <summary>
        /// Nullable for the same reason as InspectionResult: null means no status chosen.
        /// </summary>
        public InspectionStatus? InspectionStatus
        {
            get
            {
                return GetProperty(InspectionStatusProperty);
            }
            set
            {
                SetProperty(InspectionStatusProperty, value);
            }
        }

        #endregion

        #region 创建时间 DateRange CreateDate

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<CustomerBillCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// Holds a DateRange object rather than a single DateTime. How its bounds become conditions
        /// is decided in QueryData.
        /// </summary>
        public DateRange CreateDate
        {
            get
            {
                return GetProperty(CreateDateProperty);
            }
            set
            {
                SetProperty(CreateDateProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Override of Criteria.Fetch. It does no querying itself but hands this whole criteria
        /// object to the controller, so every filter set above reaches QueryData together.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolve supplies the controller at call time, and QueryData's list is returned
            // unchanged as the EntityList.
            return Resolve<CustomerBillController>().QueryData(this);
        }
    }
}
