/*
 * Defines a traceability record of one nonconforming-material case, which belongs to a parent
 * DataTraceFailProcessBill, and maps it to the table DTRC_FAIL_PRO_REC. No value is held in a C#
 * field: each one is registered once as a static managed property, and the instance accessors read
 * and write it through GetProperty/SetProperty or the reference helpers. References come in pairs,
 * an Id property and an entity property built from it, so setting either side goes through the
 * same registered reference. FailProcessRecordConfig maps all registered properties to columns and
 * then adjusts a few of them.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.MES.FailProcess;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.DataTrace.Business.DataTraceFailProcessBills
{
    /// <summary>
    /// Each public property below is only a wrapper over its static registration, so a new column
    /// needs both a registered static and an accessor that uses it.
    /// </summary>
    [Serializable, RootEntity]
    [Label("追溯-不合格处置记录")]
    public class DataTraceFailProcessRecord : DataEntity
    {

        /// <summary>
        /// The link to the parent bill is the only Strong reference here, and it is non-nullable,
        /// so a record is not meant to exist without a bill id; the other references are Weak and
        /// nullable.
        /// </summary>
        [Label("追溯不合格处置单")]
        public static readonly IRefIdProperty BillIdProperty = P<DataTraceFailProcessRecord>.RegisterRefId(e => e.BillId, ReferenceType.Strong);
        public Double BillId
        {
            // The untyped stored id is cast to Double, which is the id type used for every
            // reference on this entity.
            get { return (Double)GetRefId(BillIdProperty); }
            set { SetRefId(BillIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef is given BillIdProperty, so Bill and BillId share one stored id: assigning
        /// Bill updates BillId, and reading Bill resolves the entity from the id.
        /// </summary>
        public static readonly RefEntityProperty<DataTraceFailProcessBill> BillProperty = P<DataTraceFailProcessRecord>.RegisterRef(e => e.Bill, BillIdProperty);
        public DataTraceFailProcessBill Bill
        {
            get { return GetRefEntity<DataTraceFailProcessBill>(BillProperty); }
            set { SetRefEntity(BillProperty, value); }
        }

        [Label("日期")]
        public static readonly Property<DateTime> DateProperty = P<DataTraceFailProcessRecord>.Register(e => e.Date);
        public DateTime Date
        {
            get { return GetProperty(DateProperty); }
            set { SetProperty(DateProperty, value); }
        }

        /// <summary>
        /// FailQty is a required int (default 0), while FailQtyProcess further down is a separate
        /// nullable count for the handling step; nothing in this class keeps the two equal.
        /// </summary>
        [Label("不合格数量")]
        public static readonly Property<int> FailQtyProperty = P<DataTraceFailProcessRecord>.Register(e => e.FailQty);
        public int FailQty
        {
            get { return GetProperty(FailQtyProperty); }
            set { SetProperty(FailQtyProperty, value); }
        }

        [Label("问题描述"), MaxLength(1000)]
        public static readonly Property<string> DescriptionProperty = P<DataTraceFailProcessRecord>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Scrap and rework counts are nullable, so null means not yet filled in, which is
        /// different from 0; nothing here checks that they add up to FailQty.
        /// </summary>
        [Label("报废数量")]
        public static readonly Property<Int32?> ScrapQtyProperty = P<DataTraceFailProcessRecord>.Register(e => e.ScrapQty);
        public Int32? ScrapQty
        {
            get { return GetProperty(ScrapQtyProperty); }
            set { SetProperty(ScrapQtyProperty, value); }
        }

        [Label("返工数量")]
        public static readonly Property<Int32?> RepairQtyProperty = P<DataTraceFailProcessRecord>.Register(e => e.RepairQty);
        public Int32? RepairQty
        {
            get { return GetProperty(RepairQtyProperty); }
            set { SetProperty(RepairQtyProperty, value); }
        }

        /// <summary>
        /// This is the date for the first quality sign-off, the one given by QualityMg; the
        /// handling step has its own signer and date (QualityProcessMg, QualityMgHandleAuditDate).
        /// </summary>
        [Label("品管签字日期")]
        public static readonly Property<DateTime?> QualityMgAuditDateProperty = P<DataTraceFailProcessRecord>.Register(e => e.QualityMgAuditDate);
        public DateTime? QualityMgAuditDate
        {
            get { return GetProperty(QualityMgAuditDateProperty); }
            set { SetProperty(QualityMgAuditDateProperty, value); }
        }

        [Label("不合格原因")]
        public static readonly Property<FailReasonType?> FailReasonProperty = P<DataTraceFailProcessRecord>.Register(e => e.FailReason);
        public FailReasonType? FailReason
        {
            get { return GetProperty(FailReasonProperty); }
            set { SetProperty(FailReasonProperty, value); }
        }

        /// <summary>
        /// This is the nonconforming count recorded during handling, kept apart from FailQty so
        /// that the reported and the handled figures can differ.
        /// </summary>
        [Label("不合格数（处置）")]
        public static readonly Property<Int32?> FailQtyProcessProperty = P<DataTraceFailProcessRecord>.Register(e => e.FailQtyProcess);
        public Int32? FailQtyProcess
        {
            get { return GetProperty(FailQtyProcessProperty); }
            set { SetProperty(FailQtyProcessProperty, value); }
        }

        /// <summary>
        /// This is a plain flag, stored independently of CorrectionNo; setting it does not create
        /// or require a correction number in this class.
        /// </summary>
        [Label("是否发起（供应商整改行动）")]
        public static readonly Property<bool> IsCreateSupplierCorrectProperty = P<DataTraceFailProcessRecord>.Register(e => e.IsCreateSupplierCorrect);
        public bool IsCreateSupplierCorrect
        {
            get { return GetProperty(IsCreateSupplierCorrectProperty); }
            set { SetProperty(IsCreateSupplierCorrectProperty, value); }
        }

        /// <summary>
        /// The likelihood and severity levels are free strings rather than enums, so any text is
        /// accepted and no range is enforced here.
        /// </summary>
        [Label("可能性等级")]
        public static readonly Property<string> PosibilityLevelProperty = P<DataTraceFailProcessRecord>.Register(e => e.PosibilityLevel);
        public string PosibilityLevel
        {
            get { return GetProperty(PosibilityLevelProperty); }
            set { SetProperty(PosibilityLevelProperty, value); }
        }

        [Label("严重性等级")]
        public static readonly Property<string> SeriousLevelProperty = P<DataTraceFailProcessRecord>.Register(e => e.SeriousLevel);
        public string SeriousLevel
        {
            get { return GetProperty(SeriousLevelProperty); }
            set { SetProperty(SeriousLevelProperty, value); }
        }

        [Label("是否可接受的风险")]
        public static readonly Property<bool> IsAcceptRiskProperty = P<DataTraceFailProcessRecord>.Register(e => e.IsAcceptRisk);
        public bool IsAcceptRisk
        {
            get { return GetProperty(IsAcceptRiskProperty); }
            set { SetProperty(IsAcceptRiskProperty, value); }
        }

        /// <summary>
        /// This holds a correction document number as plain text; there is no reference to a
        /// correction entity, so it is not validated against one.
        /// </summary>
        [Label("整改单号")]
        public static readonly Property<string> CorrectionNoProperty = P<DataTraceFailProcessRecord>.Register(e => e.CorrectionNo);
        public string CorrectionNo
        {
            get { return GetProperty(CorrectionNoProperty); }
            set { SetProperty(CorrectionNoProperty, value); }
        }

        [Label("品管签字日期（处置）")]
        public static readonly Property<DateTime?> QualityMgHandleAuditDateProperty = P<DataTraceFailProcessRecord>.Register(e => e.QualityMgHandleAuditDate);
        public DateTime? QualityMgHandleAuditDate
        {
            get { return GetProperty(QualityMgHandleAuditDateProperty); }
            set { SetProperty(QualityMgHandleAuditDateProperty, value); }
        }


        /// <summary>
        /// The material link is Weak and nullable, so a record can exist without an item; ItemName
        /// and ProductBatch below are stored separately as text.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DataTraceFailProcessRecord>.RegisterRefId(e => e.ItemId, ReferenceType.Weak);
        public Double? ItemId
        {
            get { return (Double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<DataTraceFailProcessRecord>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// The recorder is a nullable weak reference to Employee; the member name is used as
        /// spelled, and renaming it would change the registered property name.
        /// </summary>
        [Label("记录人")]
        public static readonly IRefIdProperty SumbitorIdProperty = P<DataTraceFailProcessRecord>.RegisterRefId(e => e.SumbitorId, ReferenceType.Weak);
        public Double? SumbitorId
        {
            get { return (Double?)GetRefNullableId(SumbitorIdProperty); }
            set { SetRefNullableId(SumbitorIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> SumbitorProperty = P<DataTraceFailProcessRecord>.RegisterRef(e => e.Sumbitor, SumbitorIdProperty);
        public Employee Sumbitor
        {
            get { return GetRefEntity<Employee>(SumbitorProperty); }
            set { SetRefEntity(SumbitorProperty, value); }
        }

        /// <summary>
        /// This is the quality sign-off for the review step, paired with QualityMgAuditDate above.
        /// </summary>
        [Label("品管签字")]
        public static readonly IRefIdProperty QualityMgIdProperty = P<DataTraceFailProcessRecord>.RegisterRefId(e => e.QualityMgId, ReferenceType.Weak);
        public Double? QualityMgId
        {
            get { return (Double?)GetRefNullableId(QualityMgIdProperty); }
            set { SetRefNullableId(QualityMgIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> QualityMgProperty = P<DataTraceFailProcessRecord>.RegisterRef(e => e.QualityMg, QualityMgIdProperty);
        public Employee QualityMg
        {
            get { return GetRefEntity<Employee>(QualityMgProperty); }
            set { SetRefEntity(QualityMgProperty, value); }
        }

        /// <summary>
        /// This is the quality sign-off for the handling step, paired with
        /// QualityMgHandleAuditDate, and is separate from QualityMg so that each step keeps its own
        /// signer.
        /// </summary>
        [Label("品管签字（处置）")]
        public static readonly IRefIdProperty QualityProcessMgIdProperty = P<DataTraceFailProcessRecord>.RegisterRefId(e => e.QualityProcessMgId, ReferenceType.Weak);
        public Double? QualityProcessMgId
        {
            get { return (Double?)GetRefNullableId(QualityProcessMgIdProperty); }
            set { SetRefNullableId(QualityProcessMgIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> QualityProcessMgProperty = P<DataTraceFailProcessRecord>.RegisterRef(e => e.QualityProcessMg, QualityProcessMgIdProperty);
        public Employee QualityProcessMg
        {
            get { return GetRefEntity<Employee>(QualityProcessMgProperty); }
            set { SetRefEntity(QualityProcessMgProperty, value); }
        }

        /// <summary>
        /// The inspection result is nullable, so a record can be saved before any result is given.
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<CYVIVO.Common.InspectionResult?> AuditResultProperty = P<DataTraceFailProcessRecord>.Register(e => e.AuditResult);
        public CYVIVO.Common.InspectionResult? AuditResult
        {
            get { return GetProperty(AuditResultProperty); }
            set { SetProperty(AuditResultProperty, value); }
        }

        /// <summary>
        /// The review state is non-nullable and always holds a ProcessAuditState value, while
        /// ProcessState below uses the same enum but is nullable, so the handling state can stay
        /// unset.
        /// </summary>
        [Label("评审状态")]
        public static readonly Property<ProcessAuditState> ProcessAuditStateProperty = P<DataTraceFailProcessRecord>.Register(e => e.ProcessAuditState);
        public ProcessAuditState ProcessAuditState
        {
            get { return GetProperty(ProcessAuditStateProperty); }
            set { SetProperty(ProcessAuditStateProperty, value); }
        }

        [Label("处置状态")]
        public static readonly Property<ProcessAuditState?> ProcessStateProperty = P<DataTraceFailProcessRecord>.Register(e => e.ProcessState);
        public ProcessAuditState? ProcessState
        {
            get { return GetProperty(ProcessStateProperty); }
            set { SetProperty(ProcessStateProperty, value); }
        }

        /// <summary>
        /// The nonconforming rate is stored as text and is not computed from FailQty here; whoever
        /// fills it chooses the format, for example "5%" or "0.05".
        /// </summary>
        [Label("不合格率")]
        public static readonly Property<string> FailRateProperty = P<DataTraceFailProcessRecord>.Register(e => e.FailRate);
        public string FailRate
        {
            get { return GetProperty(FailRateProperty); }
            set { SetProperty(FailRateProperty, value); }
        }

        /// <summary>
        /// This weak, nullable reference to a package item label uses the same Id-plus-entity
        /// pairing as the other references.
        /// </summary>
        [Label("物料标签")]
        public static readonly IRefIdProperty ItemLabelIdProperty = P<DataTraceFailProcessRecord>.RegisterRefId(e => e.ItemLabelId, ReferenceType.Weak);
        public Double? ItemLabelId
        {
            get { return (Double?)GetRefNullableId(ItemLabelIdProperty); }
            set { SetRefNullableId(ItemLabelIdProperty, value); }
        }
        public static readonly RefEntityProperty<Packages.ItemLabels.ItemLabel> ItemLabelProperty = P<DataTraceFailProcessRecord>.RegisterRef(e => e.ItemLabel, ItemLabelIdProperty);
        public Packages.ItemLabels.ItemLabel ItemLabel
        {
            get { return GetRefEntity<Packages.ItemLabels.ItemLabel>(ItemLabelProperty); }
            set { SetRefEntity(ItemLabelProperty, value); }
        }

        /// <summary>
        /// The batch number is plain text on the record, not read from ItemLabel or Item, so it
        /// keeps whatever value was written even if those entities change.
        /// </summary>
        [Label("物料批号")]
        public static readonly Property<string> ProductBatchProperty = P<DataTraceFailProcessRecord>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// The item name is a stored copy in text, independent of the Item reference; changing Item
        /// does not update it.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DataTraceFailProcessRecord>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// The constructor sets nothing, so every property starts at the default produced by its
        /// registration.
        /// </summary>
        public DataTraceFailProcessRecord()
        {
        }
    }

}

//实体类的配置信息
namespace CYVIVO.DataTrace.Business.DataTraceFailProcessBills
{
    /// <summary>
    /// This is the persistence mapping for DataTraceFailProcessRecord; being internal, it is used
    /// only within this assembly.
    /// </summary>
    internal class FailProcessRecordConfig : EntityConfig<DataTraceFailProcessRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so the per-property settings that
            // follow only adjust columns that already exist and must come after this call.
            Meta.MapTable("DTRC_FAIL_PRO_REC").MapAllProperties();
            // The parent-bill id column gets an index, so lookups of all records that belong to
            // one bill can use it.
            Meta.Property(DataTraceFailProcessRecord.BillIdProperty).ColumnMeta.HasIndex();
            // The Description column length is set here to 3000.
            Meta.Property(DataTraceFailProcessRecord.DescriptionProperty).ColumnMeta.HasLength(3000);
            // This turns on the framework's phantom support for the entity; its exact effect is
            // defined by the framework, not by this class.
            Meta.EnablePhantoms();
        }
    }
}
