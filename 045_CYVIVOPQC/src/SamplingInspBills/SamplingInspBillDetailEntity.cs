/*
 * Defines one line of a PQC sampling inspection bill, its table mapping, and the criteria for
 * querying such lines. SamplingInspBillDetail extends BillDetailBase with a process reference, a
 * required parent link to SamplingInspBill, and a lazily loaded list of SamplingInspVal
 * measurements. That list reaches the base class through CheckValueList, and the process code and
 * name are read through the process reference. SamplingInspBillDetailConfig maps the entity to
 * PQC_SAMPL_INSP_BILL_DTL, leaves three joined text properties unmapped and sets lengths for
 * inherited columns. SamplingInspBillDetailCriteria filters lines and hands itself to
 * SamplingInspBillController.GetSamplingInspDetails.
 */
using CYVIVO.Common;
using CYVIVO.Defects.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.QMS.Common;
using CYVIVO.Tech.Processs;
using System;
using System.ComponentModel.DataAnnotations;
using AssociationAttribute = CYVIVO.Domain.AssociationAttribute;

namespace CYVIVO.PQC.SamplingInspBills
{
    /// <summary>
    /// 抽检单据明细
    /// </summary>
    [Serializable, ChildEntity, ObjectModel.Label("PQC抽检单据明细"), MetaModel.ConditionQueryType(typeof(SamplingInspBillDetailCriteria)), ObjectModel.DisplayMember(nameof(InspectItemName))]
    public class SamplingInspBillDetail : BillDetailBase
    {
        #region ProcessId & Process
        /// <summary>
        /// 工序
        /// </summary>
        [ObjectModel.Label("工序")]
        public readonly static IRefIdProperty ProcessIdProperty = P<SamplingInspBillDetail>.RegisterRefId(d => d.ProcessId, ReferenceType.Association);
        /// <summary>
        /// The process on a detail line is optional: the id is nullable, Required = false, and
        /// ignored by data validation.
        /// </summary>
        [ObjectModel.Label("工序"), Reference(Required = false, DataValidateIgnore = true), Association(SaveCascade = false)]
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty
                = P<SamplingInspBillDetail>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            // ProcessCode and ProcessName below are view properties that read through this
            // reference.
            get { return GetRefEntity<Process>(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        #endregion
        #region ValueList
        /// <summary>
        /// 测试值明细
        /// </summary>
        [ObjectModel.Label("测试值明细")]
        public readonly static ListProperty<EntityList<SamplingInspVal>> ValueListProperty
            = P<SamplingInspBillDetail>.RegisterList(e => e.ValueList);
        public EntityList<SamplingInspVal> ValueList
        {
            // GetLazyList loads the measured values on first read rather than together with the
            // detail row. With no setter, callers change the returned list instead of replacing
            // it.
            get { return GetLazyList(ValueListProperty); }
        }
        /// <summary>
        /// Overrides the BillDetailBase hook, so base-class logic working on a plain EntityList
        /// gets the same SamplingInspVal list that ValueList returns.
        /// </summary>
        public override EntityList CheckValueList { get => ValueList; }
        #endregion
        #region SamplingInspBillId & SamplingInspBill
        /// <summary>
        /// 抽检单
        /// </summary>
        [ObjectModel.Label("抽检单")]
        public readonly static IRefIdProperty SamplingInspBillIdProperty = P<SamplingInspBillDetail>.RegisterRefId(d => d.SamplingInspBillId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent and Required = true, so every detail belongs to one
        /// bill, which matches the ChildEntity attribute on the class.
        /// </summary>
        [ObjectModel.Label("抽检单"), Reference(Required = true), Association(SaveCascade = false, WeakLink = false)]
        public double SamplingInspBillId
        {
            // The result of GetRefId is cast to a non-nullable double, so reading this id presumes
            // a parent bill id has been set.
            get { return (double)GetRefId(SamplingInspBillIdProperty); }
            set { SetRefId(SamplingInspBillIdProperty, value); }
        }
        /// <summary>
        /// 抽检单
        /// </summary>
        public static readonly RefEntityProperty<SamplingInspBill> SamplingInspBillProperty
                = P<SamplingInspBillDetail>.RegisterRef(e => e.SamplingInspBill, SamplingInspBillIdProperty);
        /// <summary>
        /// 抽检单
        /// </summary>
        public SamplingInspBill SamplingInspBill
        {
            get { return GetRefEntity<SamplingInspBill>(SamplingInspBillProperty); }
            set { SetRefEntity(SamplingInspBillProperty, value); }
        }
        #endregion
        #region JoinCheckValuess
        /// <summary>
        /// 不合格测量值
        /// </summary>
        [ObjectModel.Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty
            = P<SamplingInspBillDetail>.Register(e => e.JoinCheckValues);
        /// <summary>
        /// Holds up to 2000 characters of joined failing measurements. The config below excludes
        /// this property from the table mapping, so it has no column in the detail table.
        /// </summary>
        [StringLength(2000)]
        public string JoinCheckValues
        {
            set { SetProperty(JoinCheckValuessProperty, value); }
            get { return GetProperty(JoinCheckValuessProperty); }
        }
        #endregion

        #region ProcessCode
        /// <summary>
        /// 工序编码
        /// </summary>
        [ObjectModel.Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty
            = P<SamplingInspBillDetail>.RegisterView(e => e.ProcessCode, (p) => p.Process.Code);
        /// <summary>
        /// Value comes from the referenced process's Code through RegisterView, so there is no
        /// setter; it changes only when ProcessId points to another process.
        /// </summary>
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
        }
        #endregion

        #region ProcessName
        /// <summary>
        /// 工序名称
        /// </summary>
        [ObjectModel.Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty
            = P<SamplingInspBillDetail>.RegisterView(e => e.ProcessName, (p) => p.Process.Name);
        public string ProcessName
        {
            // Read-only like ProcessCode, taking Process.Name through the same reference.
            get { return GetProperty(ProcessNameProperty); }
        }
        #endregion

        /// <summary>
        /// 问题类型
        /// </summary>
        [ObjectModel.Label("问题类型")]
        public static readonly Property<string> ProblemTypeProperty = P<SamplingInspBillDetail>.Register(e => e.ProblemType);
        /// <summary>
        /// Plain mapped string; the config sets no column length for it, unlike the inherited text
        /// fields sized there.
        /// </summary>
        public string ProblemType
        {
            get { return GetProperty(ProblemTypeProperty); }
            set { SetProperty(ProblemTypeProperty, value); }
        }
    }
    internal class SamplingInspBillDetailConfig : MetaModel.EntityConfig<SamplingInspBillDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps every property to PQC_SAMPL_INSP_BILL_DTL except the two inherited joined
            // defect fields and JoinCheckValues. A new property added to the detail becomes a
            // column unless it is added to this exclusion list.
            this.Meta.MapTable("PQC_SAMPL_INSP_BILL_DTL").MapAllPropertiesExcept(
                              SamplingInspBillDetail.JoinDefectCodesProperty,
                              SamplingInspBillDetail.JoinDefectCodeDescriptionsProperty,
                              SamplingInspBillDetail.JoinCheckValuessProperty);
            this.Meta.DisablePhantoms();
            // Lengths for columns declared in BillDetailBase are fixed here for this table: 2000
            // for defect description, inspection basis and technical requirements, 400 for remark,
            // and 4000 for defect codes.
            this.Meta.Property(BillDetailBase.DefectDescriptionProperty).ColumnMeta.HasLength(2000);
            this.Meta.Property(BillDetailBase.RemarkProperty).ColumnMeta.HasLength(400);
            this.Meta.Property(BillDetailBase.InspectionBasisProperty).ColumnMeta.HasLength(2000);
            this.Meta.Property(BillDetailBase.TechnicalRequirementsProperty).ColumnMeta.HasLength(2000);
            this.Meta.Property(BillDetailBase.DefectCodesProperty).ColumnMeta.HasLength(4000);
        }
    }

    /// <summary>
    /// 抽样检验项目查询实体
    /// </summary>
    [Serializable, QueryEntity, ObjectModel.Label("抽样检验项目查询实体")]
    public class SamplingInspBillDetailCriteria : Criteria
    {
        #region CheckTag
        /// <summary>
        /// 检验标识
        /// </summary>
        [ObjectModel.Label("检验标识")]
        public static readonly Property<CheckTag?> CheckTagProperty
            = P<SamplingInspBillDetailCriteria>.Register(e => e.CheckTag);
        /// <summary>
        /// Nullable check-tag filter, so a query can leave the tag unset.
        /// </summary>
        public CheckTag? CheckTag
        {
            set { SetProperty(CheckTagProperty, value); }
            get { return GetProperty(CheckTagProperty); }
        }
        #endregion
        #region InspectItemName
        /// <summary>
        /// 检验项目
        /// </summary>
        [ObjectModel.Label("检验项目")]
        public static readonly Property<string> InspectItemNameProperty
            = P<SamplingInspBillDetailCriteria>.Register(e => e.InspectItemName);
        /// <summary>
        /// Item name filter held as free text.
        /// </summary>
        public string InspectItemName
        {
            set { SetProperty(InspectItemNameProperty, value); }
            get { return GetProperty(InspectItemNameProperty); }
        }
        #endregion
        #region SamplingInspBillId & SamplingInspBill
        /// <summary>
        /// 抽检单
        /// </summary>
        [ObjectModel.Label("抽检单")]
        public readonly static IRefIdProperty SamplingInspBillIdProperty = P<SamplingInspBillDetailCriteria>.RegisterRefId(d => d.SamplingInspBillId, ReferenceType.Parent);
        /// <summary>
        /// Unlike SamplingInspBillId on the detail itself, the parent id here is nullable, so the
        /// criteria can be built without naming a bill.
        /// </summary>
        [ObjectModel.Label("抽检单"), Reference]
        public double? SamplingInspBillId
        {
            get { return GetRefNullableId(SamplingInspBillIdProperty); }
            set { SetRefNullableId(SamplingInspBillIdProperty, value); }
        }
        /// <summary>
        /// 抽检单
        /// </summary>
        public static readonly RefEntityProperty<SamplingInspBill> SamplingInspBillProperty
                = P<SamplingInspBillDetailCriteria>.RegisterRef(e => e.SamplingInspBill, SamplingInspBillIdProperty);
        /// <summary>
        /// 抽检单
        /// </summary>
        public SamplingInspBill SamplingInspBill
        {
            get { return GetRefEntity<SamplingInspBill>(SamplingInspBillProperty); }
            set { SetRefEntity(SamplingInspBillProperty, value); }
        }
        #endregion
        #region InspectionResult
        /// <summary>
        /// 检验结果
        /// </summary>
        [ObjectModel.Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty
            = P<SamplingInspBillDetailCriteria>.Register(e => e.InspectionResult);
        /// <summary>
        /// Nullable result filter for individual detail lines.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        #endregion
        /// <summary>
        /// Generic fetch method.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the same controller as the bill criteria but calls GetSamplingInspDetails,
            // passing this criteria and PagingInfo.
            return AppRuntime.Service.Resolve<SamplingInspBillController>().GetSamplingInspDetails(this, PagingInfo);
        }
    }
}
