/*
 * Stores, as a serializable root entity, one stage-transfer record for an inspection: the item,
 * the supplier or customer, the bill, the current and next stringency, the AQL acceptance numbers,
 * batch counters and the transfer rule applied. Every value lives in the framework's property
 * store. Each static field registered through P<StageRecordLog> is the key, and the matching
 * instance property only forwards to GetProperty/SetProperty or to the reference accessors.
 * References come in pairs: an id property, plus an entity property registered against that id.
 * The name properties are read-only views registered with a path through those references.
 * Criteria queries go through StageRecordLogCriteria, and InspectionItemName is the display
 * member.
 */
using System;
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Core.Inspections;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Items;
using CYVIVO.QMS.SamplingPlans;

namespace CYVIVO.QMS.StageRecords
{
    /// <summary>阶段记录日志</summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(StageRecordLogCriteria))]
    [DisplayMember(nameof(InspectionItemName))]
    [Label("阶段记录日志")]
    public class StageRecordLog : DataEntity
    {
        /// <summary>检验时间</summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectionDateProperty = P<StageRecordLog>.Register(e => e.InspectionDate);
        /// <summary>检验时间</summary>
        public DateTime? InspectionDate
        {
            // Nullable, so a log can exist without an inspection time, and callers must handle a
            // missing value rather than assume a default date.
            get { return this.GetProperty(InspectionDateProperty); }
            set { this.SetProperty(InspectionDateProperty, value); }
        }

        /// <summary>下一转移阶段</summary>
        [Label("下一转移阶段")]
        public static readonly Property<string> StringencyTransferProperty = P<StageRecordLog>.Register(e => e.StringencyTransfer);
        /// <summary>下一转移阶段</summary>
        public string StringencyTransfer
        {
            // Text form of the next stage, kept apart from the InspStringency value in Stringency;
            // this class does nothing to keep the two consistent.
            get { return this.GetProperty(StringencyTransferProperty); }
            set { this.SetProperty(StringencyTransferProperty, value); }
        }

        /// <summary>连续批次条件</summary>
        [Label("连续批次条件")]
        public static readonly Property<string> ConditionProperty = P<StageRecordLog>.Register(e => e.Condition);
        /// <summary>连续批次条件</summary>
        public string Condition
        {
            // Held as a plain string; nothing here parses it or relates it to Quantity, so any
            // meaning comes from the code that reads both.
            get { return this.GetProperty(ConditionProperty); }
            set { this.SetProperty(ConditionProperty, value); }
        }

        /// <summary>连续批次数量</summary>
        [Label("连续批次数量")]
        public static readonly Property<int> QuantityProperty = P<StageRecordLog>.Register(e => e.Quantity);
        /// <summary>连续批次数量</summary>
        public int Quantity
        {
            // Declared as a non-nullable int, unlike ReceivedBatch and RejectedBatch, so this
            // count cannot express "not set" separately from a number such as 0.
            get { return this.GetProperty(QuantityProperty); }
            set { this.SetProperty(QuantityProperty, value); }
        }

        /// <summary>接收批次</summary>
        [Label("接收批次")]
        public static readonly Property<int?> ReceivedBatchProperty = P<StageRecordLog>.Register(e => e.ReceivedBatch);
        /// <summary>接收批次</summary>
        public int? ReceivedBatch
        {
            // Nullable counter, so null and 0 are different stored states. Code that adds received
            // and rejected batches must decide how to treat null: with C# lifted arithmetic, null
            // + 3 yields null, not 3.
            get { return this.GetProperty(ReceivedBatchProperty); }
            set { this.SetProperty(ReceivedBatchProperty, value); }
        }

        /// <summary>拒收批次</summary>
        [Label("拒收批次")]
        public static readonly Property<int?> RejectedBatchProperty = P<StageRecordLog>.Register(e => e.RejectedBatch);
        /// <summary>拒收批次</summary>
        public int? RejectedBatch
        {
            // Same nullable rule as ReceivedBatch; this class does not derive either count from
            // the other or from AccumulativeBatchQty.
            get { return this.GetProperty(RejectedBatchProperty); }
            set { this.SetProperty(RejectedBatchProperty, value); }
        }

        /// <summary>转移得分</summary>
        [Label("转移得分")]
        public static readonly Property<int?> TransferScoreProperty = P<StageRecordLog>.Register(e => e.TransferScore);
        /// <summary>转移得分</summary>
        public int? TransferScore
        {
            // Stored exactly as assigned; no score calculation happens in this entity.
            get { return this.GetProperty(TransferScoreProperty); }
            set { this.SetProperty(TransferScoreProperty, value); }
        }

        /// <summary>AQL</summary>
        [Label("AQL")]
        public static readonly Property<decimal?> AqlProperty = P<StageRecordLog>.Register(e => e.Aql);
        /// <summary>AQL</summary>
        public decimal? Aql
        {
            // Declared as decimal? so that fractional levels such as 0.65 keep their exact value
            // instead of picking up the binary rounding a double would give.
            get { return this.GetProperty(AqlProperty); }
            set { this.SetProperty(AqlProperty, value); }
        }

        /// <summary>Ac</summary>
        [Label("Ac")]
        public static readonly Property<decimal?> AcProperty = P<StageRecordLog>.Register(e => e.Ac);
        /// <summary>Ac</summary>
        public decimal? Ac
        {
            // Ac and Re are stored independently as decimal?, and the setters do no check that
            // they relate to each other or to Aql.
            get { return this.GetProperty(AcProperty); }
            set { this.SetProperty(AcProperty, value); }
        }

        /// <summary>Re</summary>
        [Label("Re")]
        public static readonly Property<decimal?> ReProperty = P<StageRecordLog>.Register(e => e.Re);
        /// <summary>Re</summary>
        public decimal? Re
        {
            // Read and written like Ac; a null here stays null and is not replaced by a derived
            // value.
            get { return this.GetProperty(ReProperty); }
            set { this.SetProperty(ReProperty, value); }
        }

        /// <summary>AQL加严一级后正常检验抽样方案的接收数</summary>
        [Label("AQL加严一级后正常检验抽样方案的接收数")]
        public static readonly Property<decimal?> AC1Property = P<StageRecordLog>.Register(e => e.AC1);
        /// <summary>AQL加严一级后正常检验抽样方案的接收数</summary>
        public decimal? AC1
        {
            // Kept beside Ac rather than replacing it, so one log holds both the acceptance number
            // in use and the one for the tightened AQL named in the label.
            get { return this.GetProperty(AC1Property); }
            set { this.SetProperty(AC1Property, value); }
        }

        /// <summary>物料编码</summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<StageRecordLog>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>物料编码</summary>
        public double ItemId
        {
            // Registered as a double reference id and exposed as non-nullable. The object from
            // GetRefId is unboxed with a direct (double) cast, so the stored id has to be a boxed
            // double for the cast to succeed.
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>物料编码</summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<StageRecordLog>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>物料编码</summary>
        public Item Item
        {
            // Resolves the Item through ItemIdProperty, the id property this reference was
            // registered with; ItemName below is a view over this Item's Name.
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>物料名称</summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<StageRecordLog>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>物料名称</summary>
        public string ItemName
        {
            // Read-only view registered with the path Item.Name, so there is no setter; the name
            // changes only when the referenced Item does, not through this log.
            get { return this.GetProperty(ItemNameProperty); }
        }

        /// <summary>供应商编码</summary>
        [Label("供应商编码")]
        public static readonly IRefIdProperty SupplierIdProperty = P<StageRecordLog>.RegisterRefId<double>(e => e.SupplierId);
        /// <summary>供应商编码</summary>
        public double? SupplierId
        {
            // Read through the nullable id accessors and cast to double?, so a log with no
            // supplier yields null; unboxing null to double? gives null rather than throwing.
            get { return (double?)this.GetRefNullableId(SupplierIdProperty); }
            set { this.SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>供应商编码</summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<StageRecordLog>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>供应商编码</summary>
        public Supplier Supplier
        {
            // Registered against SupplierIdProperty, so this entity and SupplierId describe the
            // same link.
            get { return this.GetRefEntity(SupplierProperty); }
            set { this.SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>供应商名称</summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<StageRecordLog>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        /// <summary>供应商名称</summary>
        public string SupplierName
        {
            // View over Supplier.Name with no setter, following the same pattern as ItemName.
            get { return this.GetProperty(SupplierNameProperty); }
        }

        /// <summary>客户</summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<StageRecordLog>.RegisterRefId<double>(e => e.CustomerId);
        /// <summary>客户</summary>
        public double? CustomerId
        {
            // Same nullable pattern as SupplierId: a missing customer id stays null through the
            // double? cast.
            get { return (double?)this.GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>客户</summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<StageRecordLog>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>客户</summary>
        public Customer Customer
        {
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>客户名称</summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<StageRecordLog>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        /// <summary>客户名称</summary>
        public string CustomerName
        {
            // Read-only view over Customer.Name; there is no setter to assign it directly.
            get { return this.GetProperty(CustomerNameProperty); }
        }

        /// <summary>检验单据</summary>
        [Label("检验单据")]
        public static readonly Property<string> BillNoProperty = P<StageRecordLog>.Register(e => e.BillNo);
        /// <summary>
        /// Bill number kept as text next to the numeric BillId further down. Both are plain
        /// properties, not references, so no bill entity is loaded from either, and nothing here
        /// keeps them matched.
        /// </summary>
        public string BillNo
        {
            get { return this.GetProperty(BillNoProperty); }
            set { this.SetProperty(BillNoProperty, value); }
        }

        /// <summary>检验项目</summary>
        [Label("检验项目")]
        public static readonly Property<string> InspectionItemNameProperty = P<StageRecordLog>.Register(e => e.InspectionItemName);
        /// <summary>检验项目</summary>
        public string InspectionItemName
        {
            // Also the entity's DisplayMember, so this string is what the log shows as its label.
            get { return this.GetProperty(InspectionItemNameProperty); }
            set { this.SetProperty(InspectionItemNameProperty, value); }
        }

        /// <summary>不同源Id （OQC-客户id，IQC-供应商id)</summary>
        [Label("不同源Id （OQC-客户id，IQC-供应商id)")]
        public static readonly Property<double> ContextSourceIdProperty = P<StageRecordLog>.Register(e => e.ContextSourceId);
        /// <summary>
        /// A plain double, not a registered reference, so no entity is resolved from it. The label
        /// ties it to the customer id or the supplier id depending on the inspection kind, but this
        /// class copies neither SupplierId nor CustomerId into it.
        /// </summary>
        public double ContextSourceId
        {
            get { return this.GetProperty(ContextSourceIdProperty); }
            set { this.SetProperty(ContextSourceIdProperty, value); }
        }

        /// <summary>转移说明</summary>
        [Label("转移说明")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<StageRecordLog>.Register(e => e.Remark);
        /// <summary>
        /// The 2000-character limit is only declared by MaxLength on RemarkProperty; this setter
        /// passes the value through without checking its length.
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>累计批次数</summary>
        [Label("累计批次数")]
        public static readonly Property<int?> AccumulativeBatchQtyProperty = P<StageRecordLog>.Register(e => e.AccumulativeBatchQty);
        /// <summary>
        /// Nullable running total. Like HisPassQty and HisFailQty, it is a stored value that
        /// nothing in this entity increments or resets.
        /// </summary>
        public int? AccumulativeBatchQty
        {
            get { return this.GetProperty(AccumulativeBatchQtyProperty); }
            set { this.SetProperty(AccumulativeBatchQtyProperty, value); }
        }

        /// <summary>连续合格批数</summary>
        [Label("连续合格批数")]
        public static readonly Property<int?> HisPassQtyProperty = P<StageRecordLog>.Register(e => e.HisPassQty);
        /// <summary>
        /// Pass and fail streaks are separate fields. This class does not require one to be zero
        /// when the other grows, so callers must set both.
        /// </summary>
        public int? HisPassQty
        {
            get { return this.GetProperty(HisPassQtyProperty); }
            set { this.SetProperty(HisPassQtyProperty, value); }
        }

        /// <summary>连续不合格批数</summary>
        [Label("连续不合格批数")]
        public static readonly Property<int?> HisFailQtyProperty = P<StageRecordLog>.Register(e => e.HisFailQty);
        /// <summary>
        /// Nullable like HisPassQty, so null and 0 are distinct stored states.
        /// </summary>
        public int? HisFailQty
        {
            get { return this.GetProperty(HisFailQtyProperty); }
            set { this.SetProperty(HisFailQtyProperty, value); }
        }

        /// <summary>当前阶段</summary>
        [Label("当前阶段")]
        public static readonly IRefIdProperty CurrentStageIdProperty = P<StageRecordLog>.RegisterRefId<double>(e => e.CurrentStageId);
        /// <summary>当前阶段</summary>
        public double CurrentStageId
        {
            // Id half of the CurrentStage reference; CurrentStage below resolves the
            // CurrentStageRecord registered against this id property.
            get { return (double)this.GetRefNullableId(CurrentStageIdProperty); }
            set { this.SetRefNullableId(CurrentStageIdProperty, value); }
        }

        /// <summary>当前阶段</summary>
        public static readonly RefEntityProperty<CurrentStageRecord> CurrentStageProperty = P<StageRecordLog>.RegisterRef(e => e.CurrentStage, CurrentStageIdProperty);
        /// <summary>当前阶段</summary>
        public CurrentStageRecord CurrentStage
        {
            // Gives the CurrentStageRecord this log was written against. CurrentStringency is
            // stored on the log itself, and this class does not read it back from this record.
            get { return this.GetRefEntity(CurrentStageProperty); }
            set { this.SetRefEntity(CurrentStageProperty, value); }
        }

        /// <summary>单据明细</summary>
        [Label("单据明细")]
        public static readonly Property<double> BillDetailIdProperty = P<StageRecordLog>.Register(e => e.BillDetailId);
        /// <summary>
        /// Plain double, not a reference: it identifies the bill detail only by value, and no
        /// entity is resolved from it here.
        /// </summary>
        public double BillDetailId
        {
            get { return this.GetProperty(BillDetailIdProperty); }
            set { this.SetProperty(BillDetailIdProperty, value); }
        }

        /// <summary>检验严格度</summary>
        [Label("检验严格度")]
        public static readonly Property<InspStringency> CurrentStringencyProperty = P<StageRecordLog>.Register(e => e.CurrentStringency);
        /// <summary>检验严格度</summary>
        public InspStringency CurrentStringency
        {
            // Stringency as recorded on this log; Stringency below holds the next-stage value in a
            // separate property.
            get { return this.GetProperty(CurrentStringencyProperty); }
            set { this.SetProperty(CurrentStringencyProperty, value); }
        }

        /// <summary>下一阶段严格度</summary>
        [Label("下一阶段严格度")]
        public static readonly Property<InspStringency> StringencyProperty = P<StageRecordLog>.Register(e => e.Stringency);
        /// <summary>下一阶段严格度</summary>
        public InspStringency Stringency
        {
            // Next-stage stringency as an enum. StringencyTransfer holds a text form, and
            // IsReadyToTransfer a flag; this class sets none of these from the others.
            get { return this.GetProperty(StringencyProperty); }
            set { this.SetProperty(StringencyProperty, value); }
        }

        /// <summary>抽样方式</summary>
        [Label("抽样方式")]
        public static readonly Property<SamplingMode> SamplingModeProperty = P<StageRecordLog>.Register(e => e.SamplingMode);
        /// <summary>抽样方式</summary>
        public SamplingMode SamplingMode
        {
            // Stored as an enum value, as assigned; nothing in this entity derives it from
            // SamplingStep.
            get { return this.GetProperty(SamplingModeProperty); }
            set { this.SetProperty(SamplingModeProperty, value); }
        }

        /// <summary>检验单据</summary>
        [Label("检验单据")]
        public static readonly Property<double> BillIdProperty = P<StageRecordLog>.Register(e => e.BillId);
        /// <summary>检验单据</summary>
        public double BillId
        {
            // Numeric bill id, stored apart from BillNo; no reference property is registered for
            // it.
            get { return this.GetProperty(BillIdProperty); }
            set { this.SetProperty(BillIdProperty, value); }
        }

        /// <summary>数据来源</summary>
        [Label("数据来源")]
        public static readonly Property<InspectionType> InspectionTypeProperty = P<StageRecordLog>.Register(e => e.InspectionType);
        /// <summary>数据来源</summary>
        public InspectionType InspectionType
        {
            // Labeled as the data source; it is a plain enum here, and no other property of this
            // class is derived from it.
            get { return this.GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>抽样过程</summary>
        [Label("抽样过程")]
        public static readonly IRefIdProperty SamplingStepIdProperty = P<StageRecordLog>.RegisterRefId<double>(e => e.SamplingStepId);
        /// <summary>抽样过程</summary>
        public double SamplingStepId
        {
            // Id half of the SamplingStep reference; SamplingStep below is registered against this
            // id property.
            get { return (double)this.GetRefNullableId(SamplingStepIdProperty); }
            set { this.SetRefNullableId(SamplingStepIdProperty, value); }
        }

        /// <summary>抽样过程</summary>
        public static readonly RefEntityProperty<SamplingStep> SamplingStepProperty = P<StageRecordLog>.RegisterRef(e => e.SamplingStep, SamplingStepIdProperty);
        /// <summary>抽样过程</summary>
        public SamplingStep SamplingStep
        {
            get { return this.GetRefEntity(SamplingStepProperty); }
            set { this.SetRefEntity(SamplingStepProperty, value); }
        }

        /// <summary>转移规则</summary>
        [Label("转移规则")]
        public static readonly IRefIdProperty TransferRuleIdProperty = P<StageRecordLog>.RegisterRefId<double>(e => e.TransferRuleId);
        /// <summary>转移规则</summary>
        public double TransferRuleId
        {
            // Id half of the TransferRule reference used by TransferRule below.
            get { return (double)this.GetRefNullableId(TransferRuleIdProperty); }
            set { this.SetRefNullableId(TransferRuleIdProperty, value); }
        }

        /// <summary>转移规则</summary>
        public static readonly RefEntityProperty<TransferRule> TransferRuleProperty = P<StageRecordLog>.RegisterRef(e => e.TransferRule, TransferRuleIdProperty);
        /// <summary>转移规则</summary>
        public TransferRule TransferRule
        {
            get { return this.GetRefEntity(TransferRuleProperty); }
            set { this.SetRefEntity(TransferRuleProperty, value); }
        }

        /// <summary>转移规则明细</summary>
        [Label("转移规则明细")]
        public static readonly IRefIdProperty TransferRuleDetailIdProperty = P<StageRecordLog>.RegisterRefId<double>(e => e.TransferRuleDetailId);
        /// <summary>转移规则明细</summary>
        public double TransferRuleDetailId
        {
            // TransferRuleDetail has its own id, separate from TransferRuleId, and this class does
            // not check that the detail belongs to the rule.
            get { return (double)this.GetRefNullableId(TransferRuleDetailIdProperty); }
            set { this.SetRefNullableId(TransferRuleDetailIdProperty, value); }
        }

        /// <summary>转移规则明细</summary>
        public static readonly RefEntityProperty<TransferRuleDetail> TransferRuleDetailProperty = P<StageRecordLog>.RegisterRef(e => e.TransferRuleDetail, TransferRuleDetailIdProperty);
        /// <summary>转移规则明细</summary>
        public TransferRuleDetail TransferRuleDetail
        {
            get { return this.GetRefEntity(TransferRuleDetailProperty); }
            set { this.SetRefEntity(TransferRuleDetailProperty, value); }
        }

        /// <summary>是否准备转移到下一阶段</summary>
        [Label("是否准备转移到下一阶段")]
        public static readonly Property<bool> IsReadyToTransferProperty = P<StageRecordLog>.Register(e => e.IsReadyToTransfer);
        /// <summary>是否准备转移到下一阶段</summary>
        public bool IsReadyToTransfer
        {
            // Stored as given; it is not computed here from the counters, the score or the
            // transfer rule.
            get { return this.GetProperty(IsReadyToTransferProperty); }
            set { this.SetProperty(IsReadyToTransferProperty, value); }
        }

        /// <summary>判定结论</summary>
        [Label("判定结论")]
        public static readonly Property<InspectionResult> InspectionResultProperty = P<StageRecordLog>.Register(e => e.InspectionResult);
        /// <summary>判定结论</summary>
        public InspectionResult InspectionResult
        {
            // Verdict for the inspection this log records; this class does not update any batch
            // counter from it.
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>是否起始阶段</summary>
        [Label("是否起始阶段")]
        public static readonly Property<bool> IsBeginStageProperty = P<StageRecordLog>.Register(e => e.IsBeginStage);
        /// <summary>是否起始阶段</summary>
        public bool IsBeginStage
        {
            // Non-nullable bool, so this flag cannot express an unknown state; it is only true or
            // false.
            get { return this.GetProperty(IsBeginStageProperty); }
            set { this.SetProperty(IsBeginStageProperty, value); }
        }

    }
}
