/*
 * Describes one customer inspection bill as a root entity, with every value held behind a static
 * registered property key. The public properties only pass reads and writes through
 * GetProperty/SetProperty, or through the reference and lazy-list helpers of the base class.
 * References are stored as nullable double ids, each paired with an entity property registered
 * against that id key. Because static readonly fields initialize in textual order, each id key
 * must stay declared before the RegisterRef call that receives it. View properties derive read
 * values along reference paths such as SaleOrder.Customer.Name, and the class attributes attach a
 * query criteria type, configs and a print binding.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.CustomerBills
{
    /// <summary>
    /// 客户验货检验单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("客户验货检验单")]
    [ConditionQueryType(typeof(CustomerBillCriteria))]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig))]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(SampleConfig))]
    [CYVIVO.Common.Prints.BillPrintable(typeof(CustomerBillPrintable))]
    public class CustomerBill : CYVIVO.QMS.Common.BillCore
    {
        /// <summary>
        /// Left empty because no state lives in instance fields; every value is read and written
        /// through the registered static property keys, so there is nothing to set up here.
        /// </summary>
        public CustomerBill()
        {
        }

        #region Properties

        /// <summary>
        /// 销售订单Id
        /// </summary>
        [Label("销售订单")]
        public static readonly IRefIdProperty SaleOrderIdProperty = P<CustomerBill>.RegisterRefId<double>(e => e.SaleOrderId, ReferenceType.Default);

        /// <summary>
        /// 销售订单
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.SO.SaleOrders.SaleOrder> SaleOrderProperty = P<CustomerBill>.RegisterRef(e => e.SaleOrder, SaleOrderIdProperty);

        /// <summary>
        /// 销售订单Id
        /// </summary>
        public double? SaleOrderId
        {
            // Reads the id stored under SaleOrderIdProperty and casts it to double?, since the key
            // was registered with RegisterRefId<double>; null means no sale order is referenced.
            get
            {
                return (double?)GetRefNullableId(SaleOrderIdProperty);
            }
            // Stores the id under the same key the getter reads, so a null value leaves the bill
            // without a sale order reference.
            set
            {
                SetRefNullableId(SaleOrderIdProperty, value);
            }
        }

        /// <summary>
        /// 销售订单
        /// </summary>
        public CYVIVO.SO.SaleOrders.SaleOrder SaleOrder
        {
            // Resolves the SaleOrder entity through SaleOrderProperty, which was registered
            // against SaleOrderIdProperty, so this entity and SaleOrderId describe the same single
            // reference.
            get
            {
                return GetRefEntity(SaleOrderProperty);
            }

            // Writes through SaleOrderProperty, the entity side of the reference paired with
            // SaleOrderIdProperty.
            set
            {
                SetRefEntity(SaleOrderProperty, value);
            }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ModelNoProperty = P<CustomerBill>.Register(e => e.ModelNo);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ModelNo
        {
            // Plain stored text under ModelNoProperty; nothing in this class derives it from Item
            // or ProductionNote, so callers must fill it themselves.
            get
            {
                return GetProperty(ModelNoProperty);
            }
            set
            {
                SetProperty(ModelNoProperty, value);
            }
        }

        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkModelProperty = P<CustomerBill>.Register(e => e.SilkModel);

        /// <summary>
        /// 草丝名称
        /// </summary>
        public string SilkModel
        {
            get
            {
                return GetProperty(SilkModelProperty);
            }
            set
            {
                SetProperty(SilkModelProperty, value);
            }
        }

        /// <summary>
        /// 批量
        /// </summary>
        [Label("批量")]
        public static readonly Property<string> BatchProperty = P<CustomerBill>.Register(e => e.Batch);

        /// <summary>
        /// 批量
        /// </summary>
        public string Batch
        {
            // Free-text value stored by this bill, kept apart from BatchShow, which is a read-only
            // view taken from ProductionNote.Qty rather than from this field.
            get
            {
                return GetProperty(BatchProperty);
            }
            set
            {
                SetProperty(BatchProperty, value);
            }
        }

        /// <summary>
        /// 底布型号
        /// </summary>
        [Label("底布型号")]
        public static readonly Property<string> BaseClothProperty = P<CustomerBill>.Register(e => e.BaseCloth);

        /// <summary>
        /// 底布型号
        /// </summary>
        public string BaseCloth
        {
            get
            {
                return GetProperty(BaseClothProperty);
            }
            set
            {
                SetProperty(BaseClothProperty, value);
            }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> RollNumberProperty = P<CustomerBill>.Register(e => e.RollNumber);

        /// <summary>
        /// 卷号
        /// </summary>
        public string RollNumber
        {
            // Holds roll numbers as one string; ConfirmRollNumber and the CustomerBillVnList child
            // list are separate storage, and nothing here keeps the three in step.
            get
            {
                return GetProperty(RollNumberProperty);
            }
            set
            {
                SetProperty(RollNumberProperty, value);
            }
        }

        /// <summary>
        /// 已确认卷号
        /// </summary>
        [Label("已确认卷号")]
        public static readonly Property<string> ConfirmRollNumberProperty = P<CustomerBill>.Register(e => e.ConfirmRollNumber);

        /// <summary>
        /// 已确认卷号
        /// </summary>
        public string ConfirmRollNumber
        {
            get
            {
                return GetProperty(ConfirmRollNumberProperty);
            }
            set
            {
                SetProperty(ConfirmRollNumberProperty, value);
            }
        }

        /// <summary>
        /// 卷数
        /// </summary>
        [Label("卷数")]
        public static readonly Property<int?> RollNumberCountProperty = P<CustomerBill>.Register(e => e.RollNumberCount);

        /// <summary>
        /// 卷数
        /// </summary>
        public int? RollNumberCount
        {
            // Nullable int kept on its own key; it is not counted from RollNumber in this class,
            // so null simply means no count was recorded.
            get
            {
                return GetProperty(RollNumberCountProperty);
            }
            set
            {
                SetProperty(RollNumberCountProperty, value);
            }
        }

        /// <summary>
        /// 生产通知单Id
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<CustomerBill>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Default);

        /// <summary>
        /// 生产通知单
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.MES.ProductionNotes.ProductionNote> ProductionNoteProperty = P<CustomerBill>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        /// <summary>
        /// 生产通知单Id
        /// </summary>
        public double? ProductionNoteId
        {
            // The id behind this reference is also the start of the paths used by the
            // ProductionNoteNo, WipResourceId, ProcessName and BatchShow views, so changing it
            // changes what all four read.
            get
            {
                return (double?)GetRefNullableId(ProductionNoteIdProperty);
            }
            set
            {
                SetRefNullableId(ProductionNoteIdProperty, value);
            }
        }

        /// <summary>
        /// 生产通知单
        /// </summary>
        public CYVIVO.MES.ProductionNotes.ProductionNote ProductionNote
        {
            // Returns the ProductionNote entity through ProductionNoteProperty, the entity side of
            // the reference keyed by ProductionNoteIdProperty.
            get
            {
                return GetRefEntity(ProductionNoteProperty);
            }

            set
            {
                SetRefEntity(ProductionNoteProperty, value);
            }
        }

        /// <summary>
        /// 客户区域
        /// </summary>
        [Label("客户区域")]
        public static readonly Property<string> CustomerAreaProperty = P<CustomerBill>.Register(e => e.CustomerArea);

        /// <summary>
        /// 客户区域
        /// </summary>
        public string CustomerArea
        {
            get
            {
                return GetProperty(CustomerAreaProperty);
            }
            set
            {
                SetProperty(CustomerAreaProperty, value);
            }
        }

        /// <summary>
        /// 验货要求
        /// </summary>
        [Label("验货要求")]
        public static readonly Property<RequirementType> RequirementProperty = P<CustomerBill>.Register(e => e.Requirement);

        /// <summary>
        /// 验货要求
        /// </summary>
        public RequirementType Requirement
        {
            // Non-nullable enum, so a read always yields a RequirementType value, unlike
            // ProductionArea or SolutionType, which can report null when unset.
            get
            {
                return GetProperty(RequirementProperty);
            }
            set
            {
                SetProperty(RequirementProperty, value);
            }
        }

        /// <summary>
        /// 验收分类
        /// </summary>
        [Label("验收分类")]
        public static readonly Property<ClassificationType> ClassificationProperty = P<CustomerBill>.Register(e => e.Classification);

        /// <summary>
        /// 验收分类
        /// </summary>
        public ClassificationType Classification
        {
            // Also a non-nullable enum, so every read returns some ClassificationType value rather
            // than null.
            get
            {
                return GetProperty(ClassificationProperty);
            }
            set
            {
                SetProperty(ClassificationProperty, value);
            }
        }

        /// <summary>
        /// 生产区域
        /// </summary>
        [Label("生产区域")]
        public static readonly Property<ProductionAreaType?> ProductionAreaProperty = P<CustomerBill>.Register(e => e.ProductionArea);

        /// <summary>
        /// 生产区域
        /// </summary>
        public ProductionAreaType? ProductionArea
        {
            // Nullable enum: null is a valid stored state, meaning no production area was chosen.
            get
            {
                return GetProperty(ProductionAreaProperty);
            }
            set
            {
                SetProperty(ProductionAreaProperty, value);
            }
        }

        /// <summary>
        /// 具体要求
        /// </summary>
        [Label("具体要求")]
        public static readonly Property<string> SpecificProperty = P<CustomerBill>.Register(e => e.Specific);

        /// <summary>
        /// 具体要求
        /// </summary>
        public string Specific
        {
            // Stored text kept on its own key and not derived from Requirement or Classification
            // in this class.
            get
            {
                return GetProperty(SpecificProperty);
            }
            set
            {
                SetProperty(SpecificProperty, value);
            }
        }

        /// <summary>
        /// 业务
        /// </summary>
        [Label("业务")]
        public static readonly Property<string> BusinessProperty = P<CustomerBill>.Register(e => e.Business);

        /// <summary>
        /// 业务
        /// </summary>
        public string Business
        {
            get
            {
                return GetProperty(BusinessProperty);
            }
            set
            {
                SetProperty(BusinessProperty, value);
            }
        }

        /// <summary>
        /// 业务员Id
        /// </summary>
        [Label("业务员")]
        public static readonly IRefIdProperty SalesManIdProperty = P<CustomerBill>.RegisterRefId<double>(e => e.SalesManId, ReferenceType.Default);

        /// <summary>
        /// 业务员
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> SalesManProperty = P<CustomerBill>.RegisterRef(e => e.SalesMan, SalesManIdProperty);

        /// <summary>
        /// 业务员Id
        /// </summary>
        public double? SalesManId
        {
            // Employee reference by double id; the Business string above is a separate stored
            // value and is not filled from this reference here.
            get
            {
                return (double?)GetRefNullableId(SalesManIdProperty);
            }
            set
            {
                SetRefNullableId(SalesManIdProperty, value);
            }
        }

        /// <summary>
        /// 业务员
        /// </summary>
        public CYVIVO.Resources.Employees.Employee SalesMan
        {
            get
            {
                return GetRefEntity(SalesManProperty);
            }

            set
            {
                SetRefEntity(SalesManProperty, value);
            }
        }

        /// <summary>
        /// 需求时间
        /// </summary>
        [Label("需求时间")]
        public static readonly Property<DateTime?> DemandTimeProperty = P<CustomerBill>.Register(e => e.DemandTime);

        /// <summary>
        /// 需求时间
        /// </summary>
        public DateTime? DemandTime
        {
            // Nullable, so a missing demand time stays null instead of falling back to a default
            // date.
            get
            {
                return GetProperty(DemandTimeProperty);
            }
            set
            {
                SetProperty(DemandTimeProperty, value);
            }
        }

        /// <summary>
        /// OA创建日期
        /// </summary>
        [Label("OA创建日期")]
        public static readonly Property<DateTime> OACreateTimeProperty = P<CustomerBill>.Register(e => e.OACreateTime);

        /// <summary>
        /// OA创建日期
        /// </summary>
        public DateTime OACreateTime
        {
            // Unlike the other dates on this bill, this one is a non-nullable DateTime, so a read
            // always yields a DateTime value and never null.
            get
            {
                return GetProperty(OACreateTimeProperty);
            }
            set
            {
                SetProperty(OACreateTimeProperty, value);
            }
        }

        /// <summary>
        /// OA流程唯一ID
        /// </summary>
        [Label("OA流程唯一ID")]
        public static readonly Property<string> OAIDProperty = P<CustomerBill>.Register(e => e.OAID);

        /// <summary>
        /// OA流程唯一ID
        /// </summary>
        public string OAID
        {
            // Stored as a string under OAIDProperty; this class places no format or uniqueness
            // rule on it.
            get
            {
                return GetProperty(OAIDProperty);
            }
            set
            {
                SetProperty(OAIDProperty, value);
            }
        }

        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<CustomerBill>.Register(e => e.DefectDescription);

        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription
        {
            get
            {
                return GetProperty(DefectDescriptionProperty);
            }
            set
            {
                SetProperty(DefectDescriptionProperty, value);
            }
        }

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> DefectCategoryDescProperty = P<CustomerBill>.Register(e => e.DefectCategoryDesc);

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        public string DefectCategoryDesc
        {
            // Text kept apart from DefectDescription; neither is built from the other in this
            // class.
            get
            {
                return GetProperty(DefectCategoryDescProperty);
            }
            set
            {
                SetProperty(DefectCategoryDescProperty, value);
            }
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<CustomerSolutionType?> SolutionTypeProperty = P<CustomerBill>.Register(e => e.SolutionType);

        /// <summary>
        /// 处理方案
        /// </summary>
        public CustomerSolutionType? SolutionType
        {
            // Nullable, so null means no handling plan has been picked yet.
            get
            {
                return GetProperty(SolutionTypeProperty);
            }
            set
            {
                SetProperty(SolutionTypeProperty, value);
            }
        }

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> ResponsibleProperty = P<CustomerBill>.Register(e => e.Responsible);

        /// <summary>
        /// 处理人
        /// </summary>
        public string Responsible
        {
            // Plain string kept under ResponsibleProperty, not an Employee reference like SalesMan
            // or ReInspector.
            get { return GetProperty(ResponsibleProperty); }
            set { SetProperty(ResponsibleProperty, value); }
        }

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> JoinResponsibleProperty = P<CustomerBill>.Register(e => e.JoinResponsible);

        /// <summary>
        /// 处理人
        /// </summary>
        public string JoinResponsible
        {
            // Shares its label with Responsible but is registered as a separate key, so the two
            // hold independent values and writing one leaves the other as it was.
            get { return GetProperty(JoinResponsibleProperty); }
            set { SetProperty(JoinResponsibleProperty, value); }
        }

        /// <summary>
        /// 异常卷号
        /// </summary>
        [Label("异常卷号")]
        public static readonly Property<string> AbnormalRollNumberProperty = P<CustomerBill>.Register(e => e.AbnormalRollNumber);

        /// <summary>
        /// 异常卷号
        /// </summary>
        public string AbnormalRollNumber
        {
            // Kept on its own key, separate from RollNumber and ConfirmRollNumber, with no link
            // made between them here.
            get
            {
                return GetProperty(AbnormalRollNumberProperty);
            }
            set
            {
                SetProperty(AbnormalRollNumberProperty, value);
            }
        }

        /// <summary>
        /// 复判人Id
        /// </summary>
        [Label("复判人")]
        public static readonly IRefIdProperty ReInspectorIdProperty = P<CustomerBill>.RegisterRefId<double>(e => e.ReInspectorId, ReferenceType.Default);

        /// <summary>
        /// 复判人
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> ReInspectorProperty = P<CustomerBill>.RegisterRef(e => e.ReInspector, ReInspectorIdProperty);

        /// <summary>
        /// 复判人Id
        /// </summary>
        public double? ReInspectorId
        {
            // Uses the same Employee entity type as SalesMan and Sumbit, but each reference has
            // its own id key, so one bill can point to three different employees.
            get
            {
                return (double?)GetRefNullableId(ReInspectorIdProperty);
            }
            set
            {
                SetRefNullableId(ReInspectorIdProperty, value);
            }
        }

        /// <summary>
        /// 复判人
        /// </summary>
        public CYVIVO.Resources.Employees.Employee ReInspector
        {
            get
            {
                // Returns the Employee resolved through ReInspectorProperty, the entity side
                // paired with ReInspectorIdProperty.
                return GetRefEntity(ReInspectorProperty);
            }

            set
            {
                SetRefEntity(ReInspectorProperty, value);
            }
        }

        /// <summary>
        /// 复判时间
        /// </summary>
        [Label("复判时间")]
        public static readonly Property<DateTime?> ReDateProperty = P<CustomerBill>.Register(e => e.ReDate);

        /// <summary>
        /// 复判时间
        /// </summary>
        public DateTime? ReDate
        {
            // Nullable time kept under ReDateProperty; nothing in this class sets it when
            // ReInspectorId or ReInspectionResult changes.
            get
            {
                return GetProperty(ReDateProperty);
            }
            set
            {
                SetProperty(ReDateProperty, value);
            }
        }

        /// <summary>
        /// 复判结果
        /// </summary>
        [Label("复判结果")]
        public static readonly Property<CYVIVO.Common.InspectionResult?> ReInspectionResultProperty = P<CustomerBill>.Register(e => e.ReInspectionResult);

        /// <summary>
        /// 复判结果
        /// </summary>
        public CYVIVO.Common.InspectionResult? ReInspectionResult
        {
            // Nullable InspectionResult, so null marks a bill with no re-judgement result
            // recorded.
            get
            {
                return GetProperty(ReInspectionResultProperty);
            }
            set
            {
                SetProperty(ReInspectionResultProperty, value);
            }
        }

        /// <summary>
        /// 工厂Id
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<CustomerBill>.RegisterRefId<double>(e => e.EnterpriseId, ReferenceType.Default);

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> EnterpriseProperty = P<CustomerBill>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);

        /// <summary>
        /// 工厂Id
        /// </summary>
        public double? EnterpriseId
        {
            // This id is where the EnterpriseName view starts, through the path Enterprise.Name.
            get
            {
                return (double?)GetRefNullableId(EnterpriseIdProperty);
            }
            set
            {
                SetRefNullableId(EnterpriseIdProperty, value);
            }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        public CYVIVO.Resources.Enterprises.Enterprise Enterprise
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

        /// <summary>
        /// 提交人Id
        /// </summary>
        [Label("提交人")]
        public static readonly IRefIdProperty SumbitIdProperty = P<CustomerBill>.RegisterRefId<double>(e => e.SumbitId, ReferenceType.Default);

        /// <summary>
        /// 提交人
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> SumbitProperty = P<CustomerBill>.RegisterRef(e => e.Sumbit, SumbitIdProperty);

        /// <summary>
        /// 提交人Id
        /// </summary>
        public double? SumbitId
        {
            // Employee reference by double id for the submitter, stored apart from SumbitDate;
            // neither is set from the other here.
            get
            {
                return (double?)GetRefNullableId(SumbitIdProperty);
            }
            set
            {
                SetRefNullableId(SumbitIdProperty, value);
            }
        }

        /// <summary>
        /// 提交人
        /// </summary>
        public CYVIVO.Resources.Employees.Employee Sumbit
        {
            get
            {
                return GetRefEntity(SumbitProperty);
            }

            set
            {
                SetRefEntity(SumbitProperty, value);
            }
        }

        /// <summary>
        /// 提交时间
        /// </summary>
        [Label("提交时间")]
        public static readonly Property<DateTime?> SumbitDateProperty = P<CustomerBill>.Register(e => e.SumbitDate);

        /// <summary>
        /// 提交时间
        /// </summary>
        public DateTime? SumbitDate
        {
            // Nullable, so a bill that has not been submitted can keep this null.
            get
            {
                return GetProperty(SumbitDateProperty);
            }
            set
            {
                SetProperty(SumbitDateProperty, value);
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<CustomerBill>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Free-text value with no rule attached in this class.
            get
            {
                return GetProperty(RemarkProperty);
            }
            set
            {
                SetProperty(RemarkProperty, value);
            }
        }

        /// <summary>
        /// 检验明细
        /// </summary>
        [Label("检验明细")]
        public static readonly ListProperty<EntityList<CustomerBillDetail>> CustomerBillDetailListProperty = P<CustomerBill>.RegisterList(e => e.CustomerBillDetailList);

        /// <summary>
        /// 测试值数量
        /// </summary>
        [Label("测试值数量")]
        [MinValue(3)]
        public static readonly Property<int?> CkeckValCountProperty = P<CustomerBill>.Register(e => e.CkeckValCount);

        /// <summary>
        /// 客户模板
        /// </summary>
        [Label("客户模板")]
        public static readonly Property<bool?> CustomertModelProperty = P<CustomerBill>.Register(e => e.CustomertModel);

        /// <summary>
        /// 检验明细
        /// </summary>
        public EntityList<CustomerBillDetail> CustomerBillDetailList
        {
            // Child detail rows come from GetLazyList and there is no setter, so callers change
            // the rows through the returned list instead of replacing it.
            get { return GetLazyList(CustomerBillDetailListProperty); }
        }

        /// <summary>
        /// 测试值数量
        /// </summary>
        public int? CkeckValCount
        {
            // The key carries MinValue(3), which is where the lower bound of 3 is declared; the
            // setter itself only passes the value to SetProperty and does no check of its own.
            get
            {
                return GetProperty(CkeckValCountProperty);
            }
            set
            {
                SetProperty(CkeckValCountProperty, value);
            }
        }

        /// <summary>
        /// 客户模板
        /// </summary>
        public bool? CustomertModel
        {
            // Nullable bool, so it has three states: true, false, and null for not set.
            get
            {
                return GetProperty(CustomertModelProperty);
            }
            set
            {
                SetProperty(CustomertModelProperty, value);
            }
        }

        /// <summary>
        /// 附件清单
        /// </summary>
        [Label("附件清单")]
        public static readonly ListProperty<EntityList<CustomerBillAttachment>> CustomerBillAttachmentListProperty = P<CustomerBill>.RegisterList(e => e.CustomerBillAttachmentList);

        /// <summary>
        /// 附件清单
        /// </summary>
        public EntityList<CustomerBillAttachment> CustomerBillAttachmentList
        {
            // Attachment rows are exposed the same way as the detail rows: read-only property,
            // changes go through the returned list.
            get { return GetLazyList(CustomerBillAttachmentListProperty); }
        }

        /// <summary>
        /// 确认卷号
        /// </summary>
        [Label("确认卷号")]
        public static readonly ListProperty<EntityList<CustomerBillVn>> CustomerBillVnListProperty = P<CustomerBill>.RegisterList(e => e.CustomerBillVnList);

        /// <summary>
        /// 确认卷号
        /// </summary>
        public EntityList<CustomerBillVn> CustomerBillVnList
        {
            // Confirmed-roll child rows held as a list, kept apart from the ConfirmRollNumber
            // string field.
            get { return GetLazyList(CustomerBillVnListProperty); }
        }

        /// <summary>
        /// 班组Id
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<CustomerBill>.RegisterRefId<double>(e => e.WorkGroupId, ReferenceType.Default);

        /// <summary>
        /// 班组
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.WorkGroup> WorkGroupProperty = P<CustomerBill>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);

        /// <summary>
        /// 班组Id
        /// </summary>
        public double? WorkGroupId
        {
            // WorkGroup reference stored by double id, independent of the Shift value below.
            get
            {
                return (double?)GetRefNullableId(WorkGroupIdProperty);
            }
            set
            {
                SetRefNullableId(WorkGroupIdProperty, value);
            }
        }

        /// <summary>
        /// 班组
        /// </summary>
        public CYVIVO.Resources.Employees.WorkGroup WorkGroup
        {
            get
            {
                return GetRefEntity(WorkGroupProperty);
            }

            set
            {
                SetRefEntity(WorkGroupProperty, value);
            }
        }

        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次")]
        public static readonly Property<CYVIVO.ZENNOTIA.BaseData.Enums.WorkShift?> ShiftProperty = P<CustomerBill>.Register(e => e.Shift);

        /// <summary>
        /// 班次
        /// </summary>
        public CYVIVO.ZENNOTIA.BaseData.Enums.WorkShift? Shift
        {
            // Nullable WorkShift enum, so null means no shift is recorded.
            get
            {
                return GetProperty(ShiftProperty);
            }
            set
            {
                SetProperty(ShiftProperty, value);
            }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<CustomerBill>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Default);

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<CustomerBill>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId
        {
            // Item reference by double id; ModelNo and SilkModel are stored separately and are not
            // filled from Item here.
            get
            {
                return (double?)GetRefNullableId(ItemIdProperty);
            }
            set
            {
                SetRefNullableId(ItemIdProperty, value);
            }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get
            {
                return GetRefEntity(ItemProperty);
            }

            set
            {
                SetRefEntity(ItemProperty, value);
            }
        }

        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeProperty = P<CustomerBill>.Register(e => e.Gauge);

        /// <summary>
        /// 行距
        /// </summary>
        public string Gauge
        {
            // Stored as a string, so no numeric range is enforced on it by this class.
            get
            {
                return GetProperty(GaugeProperty);
            }
            set
            {
                SetProperty(GaugeProperty, value);
            }
        }

        /// <summary>
        /// 合同号视图
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<CustomerBill>.RegisterView(
        e => e.ContractNo, p => p.SaleOrder.Code);

        /// <summary>
        /// 合同号视图
        /// </summary>
        public string ContractNo
        {
            // Read-only view whose value follows the path SaleOrder.Code, so setting SaleOrderId
            // or SaleOrder is the way to change it.
            get
            {
                return GetProperty(ContractNoProperty);
            }
        }

        /// <summary>
        /// 生产通知单号视图
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<CustomerBill>.RegisterView(
        e => e.ProductionNoteNo, p => p.ProductionNote.No);

        /// <summary>
        /// 生产通知单号视图
        /// </summary>
        public string ProductionNoteNo
        {
            // Read-only view of ProductionNote.No; it follows whichever note ProductionNoteId
            // points to.
            get
            {
                return GetProperty(ProductionNoteNoProperty);
            }
        }

        /// <summary>
        /// 机台视图
        /// </summary>
        [Label("机台")]
        public static readonly Property<double?> WipResourceIdProperty = P<CustomerBill>.RegisterView(
        e => e.WipResourceId, p => p.ProductionNote.MachineId);

        /// <summary>
        /// 机台视图
        /// </summary>
        public double? WipResourceId
        {
            // A view of ProductionNote.MachineId exposed as a bare double? id; no entity property
            // is paired with it, so only the id is available here.
            get
            {
                return GetProperty(WipResourceIdProperty);
            }
        }

        /// <summary>
        /// 工序名称视图
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<CustomerBill>.RegisterView(
        e => e.ProcessName, p => p.ProductionNote.Process.Name);

        /// <summary>
        /// 工序名称视图
        /// </summary>
        public string ProcessName
        {
            // Two-hop view through ProductionNote then Process, so it depends on both references
            // being present.
            get
            {
                return GetProperty(ProcessNameProperty);
            }
        }

        /// <summary>
        /// 客户名称视图
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<CustomerBill>.RegisterView(
        e => e.CustomerName, p => p.SaleOrder.Customer.Name);

        /// <summary>
        /// 客户名称视图
        /// </summary>
        public string CustomerName
        {
            // Two-hop view through SaleOrder then Customer, so the customer name comes from the
            // linked sale order, not from a field of this bill.
            get
            {
                return GetProperty(CustomerNameProperty);
            }
        }

        /// <summary>
        /// 工厂名称视图
        /// </summary>
        [Label("工厂名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<CustomerBill>.RegisterView(
        e => e.EnterpriseName, p => p.Enterprise.Name);

        /// <summary>
        /// 工厂名称视图
        /// </summary>
        public string EnterpriseName
        {
            // Registered as a view of Enterprise.Name, so reads follow the Enterprise referenced
            // by EnterpriseId.
            get
            {
                return GetProperty(EnterpriseNameProperty);
            }
            set
            {
                SetProperty(EnterpriseNameProperty, value);
            }
        }

        /// <summary>
        /// 批量视图
        /// </summary>
        [Label("批量")]
        public static readonly Property<string> BatchShowProperty = P<CustomerBill>.RegisterView(
        e => e.BatchShow, p => p.ProductionNote.Qty);

        /// <summary>
        /// 批量视图
        /// </summary>
        public string BatchShow
        {
            // Read-only view of ProductionNote.Qty, separate from the stored Batch text, so the
            // two can hold different values.
            get
            {
                return GetProperty(BatchShowProperty);
            }
        }

        #endregion
    }
}
