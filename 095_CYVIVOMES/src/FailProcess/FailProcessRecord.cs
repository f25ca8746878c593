/*
 * Defines a disposal record for nonconforming material, stored in table MES_FAIL_PRO_REC, along
 * with its mapping configuration. Each record belongs to a FailProcessBill as its parent. It
 * carries the failed, remaining, scrapped and reworked quantities, the review and disposal states,
 * risk grading, and sign-off employees and dates, plus optional links to an item, item label,
 * batch and process. Every value goes through a registered static property and the base DataEntity
 * get/set helpers, so each property must stay paired with its registration. ItemName and
 * WorkOrderId are view values read through the Item and FailProcessBill references, and
 * PurchaseQty is filled from inventory transfers by FailProcessRecordController.PreAudit.
 */
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using System;

namespace CYVIVO.MES.FailProcess
{
    /// <summary>
    /// 不合格处置记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("不合格处置记录")]
    public class FailProcessRecord : DataEntity
    {
        #region Primitive Properties

        /// <summary> 不合格处置单据 </summary>
        [Label("不合格处置单据")]
        public static readonly IRefIdProperty FailProcessBillIdProperty = P<FailProcessRecord>.RegisterRefId<double>(e => e.FailProcessBillId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, so the record belongs to one FailProcessBill; this
        /// id is a non-nullable double read through GetRefId, whereas the ordinary references
        /// further down use the nullable-id helpers.
        /// </summary>
        public double FailProcessBillId
        {
            get { return GetRefId(FailProcessBillIdProperty); }
            set { SetRefId(FailProcessBillIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the parent reference, registered against FailProcessBillIdProperty; the
        /// WorkOrderId view at the end of the class reads through this reference.
        /// </summary>
        public static readonly RefEntityProperty<FailProcessBill> FailProcessBillProperty = P<FailProcessRecord>.RegisterRef(e => e.FailProcessBill, FailProcessBillIdProperty);
        public FailProcessBill FailProcessBill
        {
            get { return GetRefEntity(FailProcessBillProperty); }
            set { SetRefEntity(FailProcessBillProperty, value); }
        }

        /// <summary> 日期 </summary>
        [Label("日期")]
        public static readonly Property<DateTime> DateProperty = P<FailProcessRecord>.Register(e => e.Date);
        /// <summary>
        /// Non-nullable, so an unset date reads as the DateTime default value rather than null.
        /// </summary>
        public DateTime Date
        {
            get { return GetProperty(DateProperty); }
            set { this.SetProperty(DateProperty, value); }
        }

        /// <summary> 不合格数量 </summary>
        [Label("不合格数量")]
        public static readonly Property<int> FailQtyProperty = P<FailProcessRecord>.Register(e => e.FailQty);
        /// <summary>
        /// Non-nullable, so an unset count reads as 0; FailQtyProcess further down is the separate,
        /// nullable count recorded at disposal.
        /// </summary>
        public int FailQty
        {
            get { return GetProperty(FailQtyProperty); }
            set { this.SetProperty(FailQtyProperty, value); }
        }

        /// <summary> 剩余可退数量 </summary>
        [Label("剩余可退数量")]
        public static readonly Property<int> RemainQtyProperty = P<FailProcessRecord>.Register(e => e.RemainQty);
        /// <summary>
        /// A plain int like FailQty; nothing in this class derives it from FailQty, ScrapQty or
        /// RepairQty, so it holds whatever value was last set.
        /// </summary>
        public int RemainQty
        {
            get { return GetProperty(RemainQtyProperty); }
            set { this.SetProperty(RemainQtyProperty, value); }
        }

        /// <summary> 问题描述 </summary>
        [Label("问题描述")]
        [MaxLength(1000)]
        public static readonly Property<string> DescriptionProperty = P<FailProcessRecord>.Register(e => e.Description);
        /// <summary>
        /// The attribute limits the value to 1000 characters, while FailProcessRecordConfig sets
        /// the database column length to 3000.
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }

        /// <summary> 报废数量 </summary>
        [Label("报废数量")]
        public static readonly Property<int?> ScrapQtyProperty = P<FailProcessRecord>.Register(e => e.ScrapQty);
        /// <summary>
        /// Nullable, so null (nothing entered) stays distinct from an entered 0; the same applies
        /// to RepairQty and FailQtyProcess.
        /// </summary>
        public int? ScrapQty
        {
            get { return GetProperty(ScrapQtyProperty); }
            set { this.SetProperty(ScrapQtyProperty, value); }
        }

        /// <summary> 返工数量 </summary>
        [Label("返工数量")]
        public static readonly Property<int?> RepairQtyProperty = P<FailProcessRecord>.Register(e => e.RepairQty);
        public int? RepairQty
        {
            get { return GetProperty(RepairQtyProperty); }
            set { this.SetProperty(RepairQtyProperty, value); }
        }

        /// <summary> 品管签字日期 </summary>
        [Label("品管签字日期")]
        public static readonly Property<DateTime?> QualityMgAuditDateProperty = P<FailProcessRecord>.Register(e => e.QualityMgAuditDate);
        /// <summary>
        /// Date paired with the QualityMg sign-off reference; the disposal-stage sign-off has its
        /// own date, QualityMgHandleAuditDate, and its own employee, QualityProcessMg.
        /// </summary>
        public DateTime? QualityMgAuditDate
        {
            get { return GetProperty(QualityMgAuditDateProperty); }
            set { this.SetProperty(QualityMgAuditDateProperty, value); }
        }

        /// <summary> 不合格原因 </summary>
        [Label("不合格原因")]
        public static readonly Property<FailReasonType?> FailReasonProperty = P<FailProcessRecord>.Register(e => e.FailReason);
        /// <summary>
        /// Nullable enum, left null until a reason is chosen.
        /// </summary>
        public FailReasonType? FailReason
        {
            get { return this.GetProperty(FailReasonProperty); }
            set { this.SetProperty(FailReasonProperty, value); }
        }

        /// <summary> 不合格数（处置） </summary>
        [Label("不合格数（处置）")]
        public static readonly Property<int?> FailQtyProcessProperty = P<FailProcessRecord>.Register(e => e.FailQtyProcess);
        public int? FailQtyProcess
        {
            get { return GetProperty(FailQtyProcessProperty); }
            set { this.SetProperty(FailQtyProcessProperty, value); }
        }

        /// <summary> 是否发起（供应商整改行动） </summary>
        [Label("是否发起（供应商整改行动）")]
        public static readonly Property<bool> IsCreateSupplierCorrectProperty = P<FailProcessRecord>.Register(e => e.IsCreateSupplierCorrect);
        /// <summary>
        /// Defaults to false; CorrectionNo further down holds the related rectification number as
        /// free text rather than as a reference.
        /// </summary>
        public bool IsCreateSupplierCorrect
        {
            get { return GetProperty(IsCreateSupplierCorrectProperty); }
            set { SetProperty(IsCreateSupplierCorrectProperty, value); }
        }

        /// <summary> 可能性等级 </summary>
        [Label("可能性等级")]
        public static readonly Property<string> PosibilityLevelProperty = P<FailProcessRecord>.Register(e => e.PosibilityLevel);
        /// <summary>
        /// The possibility and severity grades are free strings rather than enums, so no value
        /// range is enforced in this class.
        /// </summary>
        public string PosibilityLevel
        {
            get { return GetProperty(PosibilityLevelProperty); }
            set { this.SetProperty(PosibilityLevelProperty, value); }
        }

        /// <summary> 严重性等级 </summary>
        [Label("严重性等级")]
        public static readonly Property<string> SeriousLevelProperty = P<FailProcessRecord>.Register(e => e.SeriousLevel);
        public string SeriousLevel
        {
            get { return GetProperty(SeriousLevelProperty); }
            set { this.SetProperty(SeriousLevelProperty, value); }
        }

        /// <summary> 是否可接受的风险 </summary>
        [Label("是否可接受的风险")]
        public static readonly Property<bool> IsAcceptRiskProperty = P<FailProcessRecord>.Register(e => e.IsAcceptRisk);
        /// <summary>
        /// Defaults to false when no choice has been recorded.
        /// </summary>
        public bool IsAcceptRisk
        {
            get { return GetProperty(IsAcceptRiskProperty); }
            set { SetProperty(IsAcceptRiskProperty, value); }
        }

        /// <summary> 整改单号 </summary>
        [Label("整改单号")]
        public static readonly Property<string> CorrectionNoProperty = P<FailProcessRecord>.Register(e => e.CorrectionNo);
        public string CorrectionNo
        {
            get { return GetProperty(CorrectionNoProperty); }
            set { this.SetProperty(CorrectionNoProperty, value); }
        }

        /// <summary> 品管签字日期（处置） </summary>
        [Label("品管签字日期（处置）")]
        public static readonly Property<DateTime?> QualityMgHandleAuditDateProperty = P<FailProcessRecord>.Register(e => e.QualityMgHandleAuditDate);
        /// <summary>
        /// Disposal-stage counterpart of QualityMgAuditDate, paired with the QualityProcessMg
        /// reference.
        /// </summary>
        public DateTime? QualityMgHandleAuditDate
        {
            get { return this.GetProperty(QualityMgHandleAuditDateProperty); }
            set { this.SetProperty(QualityMgHandleAuditDateProperty, value); }
        }


        #endregion

        #region References

        /// <summary> 物料 </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<FailProcessRecord>
            .RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Ordinary, non-parent reference read through the nullable-id helpers, so null means no
        /// item is linked; the ItemName view depends on this link.
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<FailProcessRecord>
            .RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary> 记录人 </summary>
        [Label("记录人")]
        public static readonly IRefIdProperty SumbitorIdProperty = P<FailProcessRecord>
            .RegisterRefId<double>(e => e.SumbitorId, ReferenceType.Normal);
        /// <summary>
        /// Recording employee; nullable like the other ordinary references, so a record can exist
        /// without a recorder set.
        /// </summary>
        public double? SumbitorId
        {
            get { return GetRefNullableId(SumbitorIdProperty); }
            set { SetRefNullableId(SumbitorIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> SumbitorProperty = P<FailProcessRecord>
            .RegisterRef(e => e.Sumbitor, SumbitorIdProperty);
        public Employee Sumbitor
        {
            get { return this.GetRefEntity(SumbitorProperty); }
            set { this.SetRefEntity(SumbitorProperty, value); }
        }

        /// <summary> 品管签字 </summary>
        [Label("品管签字")]
        public static readonly IRefIdProperty QualityMgIdProperty = P<FailProcessRecord>.RegisterRefId<double>(e => e.QualityMgId, ReferenceType.Normal);

        /// <summary>
        /// Review-stage sign-off employee, paired with QualityMgAuditDate.
        /// </summary>
        public double? QualityMgId
        {
            get { return GetRefNullableId(QualityMgIdProperty); }
            set { SetRefNullableId(QualityMgIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> QualityMgProperty = P<FailProcessRecord>.RegisterRef(e => e.QualityMg, QualityMgIdProperty);
        public Employee QualityMg
        {
            get { return GetRefEntity(QualityMgProperty); }
            set { SetRefEntity(QualityMgProperty, value); }
        }

        /// <summary> 品管签字（处置） </summary>
        [Label("品管签字（处置）")]
        public static readonly IRefIdProperty QualityProcessMgIdProperty = P<FailProcessRecord>.RegisterRefId<double>(e => e.QualityProcessMgId, ReferenceType.Normal);

        /// <summary>
        /// Disposal-stage sign-off employee, paired with QualityMgHandleAuditDate.
        /// </summary>
        public double? QualityProcessMgId
        {
            get { return GetRefNullableId(QualityProcessMgIdProperty); }
            set { SetRefNullableId(QualityProcessMgIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> QualityProcessMgProperty = P<FailProcessRecord>.RegisterRef(e => e.QualityProcessMg, QualityProcessMgIdProperty);
        public Employee QualityProcessMg
        {
            get { return this.GetRefEntity(QualityProcessMgProperty); }
            set { this.SetRefEntity(QualityProcessMgProperty, value); }
        }
        /// <summary>
        /// Nullable inspection outcome, null until a result is set.
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> AuditResultProperty = P<FailProcessRecord>.Register(e => e.AuditResult);
        public InspectionResult? AuditResult
        {
            get { return this.GetProperty(AuditResultProperty); }
            set { this.SetProperty(AuditResultProperty, value); }
        }

        /// <summary> 评审状态 </summary>
        [Label("评审状态")]
        public static readonly Property<ProcessAuditState> ProcessAuditStateProperty = P<FailProcessRecord>.Register(e => e.ProcessAuditState);
        /// <summary>
        /// The review state is non-nullable and starts at the enum's default value, while
        /// ProcessState below reuses the same enum type but stays null until the disposal state is
        /// set.
        /// </summary>
        public ProcessAuditState ProcessAuditState
        {
            get { return GetProperty(ProcessAuditStateProperty); }
            set { this.SetProperty(ProcessAuditStateProperty, value); }
        }

        /// <summary> 处置状态 </summary>
        [Label("处置状态")]
        public static readonly Property<ProcessAuditState?> ProcessStateProperty = P<FailProcessRecord>.Register(e => e.ProcessState);
        public ProcessAuditState? ProcessState
        {
            get { return GetProperty(ProcessStateProperty); }
            set { this.SetProperty(ProcessStateProperty, value); }
        }

        /// <summary> 不合格率 </summary>
        [Label("不合格率")]
        public static readonly Property<string> FailRateProperty = P<FailProcessRecord>.Register(e => e.FailRate);
        /// <summary>
        /// Stored as text and not computed from FailQty or PurchaseQty here, so its format is
        /// whatever the caller writes.
        /// </summary>
        public string FailRate
        {
            get { return GetProperty(FailRateProperty); }
            set { this.SetProperty(FailRateProperty, value); }
        }

        /// <summary> 采购数量 </summary>
        [Label("采购数量")]
        public static readonly Property<decimal?> PurchaseQtyProperty = P<FailProcessRecord>.Register(e => e.PurchaseQty);
        /// <summary>
        /// Nothing in this class sets it; FailProcessRecordController.PreAudit overwrites it with
        /// the summed quantity of matching inventory transfers, or with 0 when no rows match.
        /// </summary>
        public decimal? PurchaseQty
        {
            get { return GetProperty(PurchaseQtyProperty); }
            set { this.SetProperty(PurchaseQtyProperty, value); }
        }

        /// <summary> 物料标签 </summary>
        [Label("物料标签")]
        public static readonly IRefIdProperty ItemLabelIdProperty = P<FailProcessRecord>.RegisterRefId<double>(e => e.ItemLabelId, ReferenceType.Normal);

        /// <summary>
        /// Optional link to a specific item label, kept separate from ProductBatch, which PreAudit
        /// matches as text.
        /// </summary>
        public double? ItemLabelId
        {
            get { return GetRefNullableId(ItemLabelIdProperty); }
            set { SetRefNullableId(ItemLabelIdProperty, value); }
        }

        public static readonly RefEntityProperty<ItemLabel> ItemLabelProperty = P<FailProcessRecord>.RegisterRef(e => e.ItemLabel, ItemLabelIdProperty);
        public ItemLabel ItemLabel
        {
            get { return GetRefEntity(ItemLabelProperty); }
            set { SetRefEntity(ItemLabelProperty, value); }
        }

        /// <summary> 物料批号 </summary>
        [Label("物料批号")]
        public static readonly Property<string> ProductBatchProperty = P<FailProcessRecord>.Register(e => e.ProductBatch);
        /// <summary>
        /// Batch text matched against LOT.LOT_ATT04 in PreAudit; the in-memory match there uses
        /// exact string equality.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<FailProcessRecord>
            .RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Optional process reference, registered as an ordinary reference like ItemId.
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<FailProcessRecord>
            .RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }

        #endregion

        #region views

        /// <summary>
        /// Has no setter; its value is the Name of the linked Item.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<FailProcessRecord>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName => GetProperty(ItemNameProperty);


        /// <summary>
        /// View value taken from the parent bill's WorkOrderId through the FailProcessBill
        /// reference; unlike ItemName, it also exposes a setter.
        /// </summary>
        [Label("工单Id")]
        public static readonly Property<double> WorkOrderIdProperty = P<FailProcessRecord>.RegisterView(
            e => e.WorkOrderId,
            p => p.FailProcessBill.WorkOrderId);
        public double WorkOrderId
        {
            get { return GetProperty(WorkOrderIdProperty); }
            set { SetProperty(WorkOrderIdProperty, value); }
        }

        #endregion

    }
    /// <summary>
    /// Supplies the persistence mapping for FailProcessRecord: the table name, a column override
    /// and phantom handling.
    /// </summary>
    internal class FailProcessRecordConfig : EntityConfig<FailProcessRecord>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property first; the Description length set next is applied on
            // top of that mapping.
            Meta.MapTable("MES_FAIL_PRO_REC").MapAllProperties();
            //问题描述修改3000以上
            Meta.Property(FailProcessRecord.DescriptionProperty).ColumnMeta.HasLength(3000);
            //幻影字段
            Meta.EnablePhantoms();
        }
    }
}
