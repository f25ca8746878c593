/*
 * Search criteria for storage inspections. The fields are check number, contract number, product
 * model and name, customer name, inspector, creator, creation date range, check date range,
 * processing mode and document status. Fetch passes the whole criteria object to
 * StorageInspectionController.GetItems, which builds the result list. The constructor sets only
 * the check date range; no other field is set there.
 */
using System;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.StorageInspections
{
    [Serializable]
    [QueryEntity]
    public class StorageInspectionCriteria : Criteria
    {
        public StorageInspectionCriteria()
        {
            // CheckTime starts as a day-granular DateRange with range type ExceptLastDays. All
            // other fields keep whatever default their property registration gives.
            CheckTime = new DateRange { DateTimePart = DateTimePart.Day, DateRangeType = DateRangeType.ExceptLastDays };
        }


        #region 检验单号

        /// <summary>
        /// 检验单号属性定义。
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> CheckNoProperty = P<StorageInspectionCriteria>.Register(e => e.CheckNo);

        /// <summary>
        /// 获取或设置检验单号的值。
        /// </summary>
        public string CheckNo
        {
            get { return GetProperty(CheckNoProperty); }
            set { SetProperty(CheckNoProperty, value); }
        }

        #endregion

        #region 合同号

        /// <summary>
        /// 合同号属性定义。
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<StorageInspectionCriteria>.Register(e => e.ContractNo);

        /// <summary>
        /// 获取或设置合同号的值。
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        #endregion

        #region 产品型号

        /// <summary>
        /// 产品型号属性定义。
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<StorageInspectionCriteria>.Register(e => e.ProductModel);

        /// <summary>
        /// 获取或设置产品型号的值。
        /// </summary>
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }

        #endregion

        #region 产品名称

        /// <summary>
        /// 产品名称属性定义。
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<StorageInspectionCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// 获取或设置产品名称的值。
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        #endregion

        #region 检验员

        /// <summary>
        /// 检验员属性定义。
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<StorageInspectionCriteria>.RegisterRefId(e => e.InspectorId, ReferenceType.Weak);
        /// <summary>
        /// 获取或设置检验员引用ID。
        /// </summary>
        public double? InspectorId
        {
            // Nullable, so the criteria can be sent with no inspector chosen. InspectorProperty
            // below is bound to this id, so choosing an Employee and setting the id change one
            // value.
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        /// <summary>
        /// 检验员属性定义。
        /// </summary>
        [Label("检验员")]
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<StorageInspectionCriteria>.RegisterRef(e => e.Inspector, InspectorIdProperty);

        /// <summary>
        /// 获取或设置检验员的值。
        /// </summary>
        public Employee Inspector
        {
            // Returns the Employee referenced by InspectorId. The id property and this reference
            // property both carry the label 检验员.
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        #endregion

        #region 创建时间

        /// <summary>
        /// 创建时间属性定义。
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<StorageInspectionCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 获取或设置创建时间的值。
        /// </summary>
        public DateRange CreateDate
        {
            // A DateRange like CheckTime, but the constructor gives it no default.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        #endregion

        #region 创建人

        /// <summary>
        /// 创建人属性定义。
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreatorIdProperty = P<StorageInspectionCriteria>.RegisterRefId(e => e.CreatorId, ReferenceType.Weak);

        /// <summary>
        /// 获取或设置创建人引用ID。
        /// </summary>
        public double? CreatorId
        {
            // Same nullable weak-reference pattern as the inspector, here for the creator.
            // CreatorProperty below is bound to this id.
            get { return GetRefNullableId(CreatorIdProperty); }
            set { SetRefNullableId(CreatorIdProperty, value); }
        }

        /// <summary>
        /// 创建人属性定义。
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreatorProperty = P<StorageInspectionCriteria>.RegisterRef(e => e.Creator, CreatorIdProperty);

        /// <summary>
        /// 获取或设置创建人的值。
        /// </summary>
        public Employee Creator
        {
            // Returns the Employee referenced by CreatorId. Setting it sets CreatorId as well.
            get { return GetRefEntity(CreatorProperty); }
            set { SetRefEntity(CreatorProperty, value); }
        }

        #endregion

        #region 检验日期

        /// <summary>
        /// 检验日期属性定义。
        /// </summary>
        [Label("检验日期")]
        public static readonly Property<DateRange> CheckTimeProperty = P<StorageInspectionCriteria>.Register(e => e.CheckTime);

        /// <summary>
        /// 获取或设置检验日期的值。
        /// </summary>
        public DateRange CheckTime
        {
            // Holds the constructor's default range until it is replaced. Assigning a new
            // DateRange discards that default.
            get { return GetProperty(CheckTimeProperty); }
            set { SetProperty(CheckTimeProperty, value); }
        }

        #endregion


        #region 客户名称

        /// <summary>
        /// 客户名称属性定义。
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<StorageInspectionCriteria>.Register(e => e.CustomerName);

        /// <summary>
        /// 获取或设置客户名称的值。
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        #endregion


        #region 处理方案

        /// <summary>
        /// 处理方案属性定义。
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> DealScenariosProperty = P<StorageInspectionCriteria>.Register(e => e.DealScenarios);

        /// <summary>
        /// 获取或设置处理方案的值。
        /// </summary>
        public ZENNOTIAProcessMode? DealScenarios
        {
            // A nullable enum, so the criteria can carry no processing mode at all.
            get { return GetProperty(DealScenariosProperty); }
            set { SetProperty(DealScenariosProperty, value); }
        }

        #endregion


        #region 单据状态

        /// <summary>
        /// 单据状态属性定义。
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<InspectionStatusEnum?> InspectionStatusProperty = P<StorageInspectionCriteria>.Register(e => e.InspectionStatus);

        /// <summary>
        /// 获取或设置单据状态的值。
        /// </summary>
        public InspectionStatusEnum? InspectionStatus
        {
            // Nullable like DealScenarios, so no document status has to be chosen.
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        #endregion

        protected override EntityList Fetch()
        {
            // The criteria object itself is passed, so GetItems receives every field above,
            // including the default CheckTime range.
            return AppRuntime.Service.Resolve<StorageInspectionController>().GetItems(this);
        }
    }
}
