/*
 * Holds the filter values for a query over rolled checks and runs that query. Each filter is a
 * static registered property paired with an instance wrapper. The wrapper reads and writes through
 * GetProperty and SetProperty, so the values sit in the base class's property store rather than in
 * fields. The inspector filter is a pair: a nullable id property, and an entity reference
 * registered against that id. Fetch hands the whole object to the rolled check controller's
 * GetItems, which returns the result list.
 */
using System;

using CYVIVO.Services;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;

using CYVIVO.QMS.RolledChecks;

using CYVIVO.Common.Employees;

using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.QMS.RolledCheckCriterias
{
    /// <summary>
    /// Declared serializable and tagged as a query entity; it derives from Criteria, and the Fetch
    /// override at the end supplies the query results.
    /// </summary>
    [Serializable]
    [QueryEntityAttribute]

    public class RolledCheckCriteria : Criteria
    {
        #region Properties

        /// <summary>
        /// 检验单号
        /// </summary>
        [LabelAttribute("检验单号")]
        public static readonly Property<string> CheckNoProperty =
            P<RolledCheckCriteria>.Register(e => e.CheckNo);
        /// <summary>
        /// Wrapper over CheckNoProperty. The lambda passed to Register names this wrapper, which
        /// ties the static key to it. The same pairing of one static registration with one instance
        /// property repeats for every filter below.
        /// </summary>
        public string CheckNo
        {
            get { return GetProperty(CheckNoProperty); }
            set { SetProperty(CheckNoProperty, value); }
        }


        /// <summary>
        /// 合同号
        /// </summary>
        [LabelAttribute("合同号")]
        public static readonly Property<string> ContractNoProperty =
            P<RolledCheckCriteria>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }


        /// <summary>
        /// 通知单号
        /// </summary>
        [LabelAttribute("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty =
            P<RolledCheckCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }


        /// <summary>
        /// 客户名称
        /// </summary>
        [LabelAttribute("客户名称")]
        public static readonly Property<string> CustomerNameProperty =
            P<RolledCheckCriteria>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }


        /// <summary>
        /// 产品型号
        /// </summary>
        [LabelAttribute("产品型号")]
        public static readonly Property<string> ProductModelProperty =
            P<RolledCheckCriteria>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }


        /// <summary>
        /// 产品名称
        /// </summary>
        [LabelAttribute("产品名称")]
        public static readonly Property<string> ProductNameProperty =
            P<RolledCheckCriteria>.Register(e => e.ProductName);
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }


        /// <summary>
        /// 复判结果
        /// </summary>
        [LabelAttribute("复判结果")]
        public static readonly Property<JudgeResultEnum?> JudgeResultEnumProperty =
            P<RolledCheckCriteria>.Register(e => e.JudgeResultEnum);
        /// <summary>
        /// Nullable, so the criteria can hold no verdict at all, as distinct from any value of the
        /// enum.
        /// </summary>
        public JudgeResultEnum? JudgeResultEnum
        {
            get { return GetProperty(JudgeResultEnumProperty); }
            set { SetProperty(JudgeResultEnumProperty, value); }
        }


        /// <summary>
        /// 判定
        /// </summary>
        [LabelAttribute("判定")]
        public static readonly Property<JudgeEnum?> JudgeProperty =
            P<RolledCheckCriteria>.Register(e => e.Judge);
        /// <summary>
        /// Nullable for the same reason as JudgeResultEnum: an unset filter stays null instead of
        /// taking the enum's first value.
        /// </summary>
        public JudgeEnum? Judge
        {
            get { return GetProperty(JudgeProperty); }
            set { SetProperty(JudgeProperty, value); }
        }


        /// <summary>
        /// 检验员
        /// </summary>
        [LabelAttribute("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty =
            P<RolledCheckCriteria>.RegisterRefId(e => e.InspectorId, ReferenceType.Default);
        /// <summary>
        /// Registered against InspectorIdProperty, so the entity and the id describe the same link.
        /// It carries Required, while the id property does not.
        /// </summary>
        [Required]
        [LabelAttribute("检验员")]
        public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> InspectorProperty =
            P<RolledCheckCriteria>.RegisterRef<CYVIVO.Common.Employees.Employee>(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// Id side of the reference, typed as a nullable double to match GetRefNullableId; null
        /// means no inspector id is set.
        /// </summary>
        public double? InspectorId
        {
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the same reference; setting it goes through SetRefEntity on
        /// InspectorProperty rather than writing the id directly.
        /// </summary>
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// A DateRange rather than a single date, so one filter value can hold both ends of the
        /// creation period.
        /// </summary>
        [LabelAttribute("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty =
             P<RolledCheckCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 打卷机台
        /// </summary>
        [LabelAttribute("打卷机台")]
        public static readonly Property<string> WipResourceProperty =
             P<RolledCheckCriteria>.Register(e => e.WipResource);
        public string WipResource
        {
            get { return GetProperty(WipResourceProperty); }
            set { SetProperty(WipResourceProperty, value); }
        }

        /// <summary>
        /// A second machine filter, kept separate from WipResource so the two can be set
        /// independently.
        /// </summary>
        [LabelAttribute("背胶机台")]
        public static readonly Property<string> BackGlueWipResourceProperty =
             P<RolledCheckCriteria>.Register(e => e.BackGlueWipResource);
        public string BackGlueWipResource
        {
            get { return GetProperty(BackGlueWipResourceProperty); }
            set { SetProperty(BackGlueWipResourceProperty, value); }
        }


        /// <summary>
        /// 检验状态
        /// </summary>

        [LabelAttribute("检验状态")]
        public static readonly Property<InspectionStatusEnum?> InspectionStatusProperty =
             P<RolledCheckCriteria>.Register(e => e.InspectionStatus);
        /// <summary>
        /// Nullable like the judge filters, so the status can be left without a value.
        /// </summary>
        public InspectionStatusEnum? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 物料标签
        /// </summary>
        [LabelAttribute("物料标签")]
        public static readonly Property<string> ItemLabelCodeProperty =
             P<RolledCheckCriteria>.Register(e => e.ItemLabelCode);
        public string ItemLabelCode
        {
            get { return GetProperty(ItemLabelCodeProperty); }
            set { SetProperty(ItemLabelCodeProperty, value); }
        }

        /// <summary>
        /// 标签号
        /// </summary>
        [LabelAttribute("标签号")]
        public static readonly Property<string> JoinItemLabelNoProperty =
             P<RolledCheckCriteria>.Register(e => e.JoinItemLabelNo);
        public string JoinItemLabelNo
        {
            get { return GetProperty(JoinItemLabelNoProperty); }
            set { SetProperty(JoinItemLabelNoProperty, value); }
        }

        #endregion //Properties

        #region protected methods    

        /// <summary>
        /// Runs the query. The controller is resolved from the service container on each call, and
        /// the criteria object itself is passed in, so GetItems sees whichever filter values are
        /// set at that moment.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<RolledCheckController>().GetItems(this);
        }


        #endregion Protected Methods

    }

}
