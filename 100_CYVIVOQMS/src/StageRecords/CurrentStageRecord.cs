/*
 * Holds one persisted record of where an inspection context currently stands in its sampling
 * stringency scheme. A context is a source id, an item and an inspection item. The record carries
 * the running counters, the current AQL with its accept and reject numbers, and the stringency,
 * sampling mode and transfer rule detail in force. Every property is a static descriptor
 * registered through P<CurrentStageRecord>.Register, and its CLR accessor goes through
 * GetProperty/SetProperty, so values live in the entity's property store and not in backing
 * fields. CurrentStageRecordConfig maps the entity to QMS_CUR_STAGE_REC and keeps three
 * display-only properties out of the columns.
 */
using CYVIVO.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.QMS.SamplingPlans;

namespace CYVIVO.QMS.StageRecords
{
    /// <summary>
    /// 当前阶段记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("当前阶段记录")]
    public class CurrentStageRecord : DataEntity
    {
        /// <summary>
        /// Sets both consecutive counters to 0 so a new record begins counting from zero rather
        /// than from null. The other nullable counters, such as AccumulativeBatchQty,
        /// ReceivedBatch, RejectedBatch and TempQuantity, are not set here and keep whatever the
        /// property store holds until assigned.
        /// </summary>
        public CurrentStageRecord()
        {
            this.HisPassQty = 0;
            this.HisFailQty = 0;
        }

        /// <summary>
        /// 不同源Id（OQC-客户id，IQC-供应商id)
        /// </summary>
        [Label("不同源Id（OQC-客户id，IQC-供应商id)")]
        public static readonly Property<double> ContextSourceIdProperty = P<CurrentStageRecord>.Register(e => e.ContextSourceId);
        /// <summary>
        /// Holds a customer id or a supplier id depending on the inspection type, as the label
        /// states. Like the other ids here it is a double, so callers must compare it with ids of
        /// the same type.
        /// </summary>
        public double ContextSourceId
        {
            get { return this.GetProperty(ContextSourceIdProperty); }
            set { this.SetProperty(ContextSourceIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<CurrentStageRecord>.Register(e => e.ItemId);
        /// <summary>
        /// Together with ContextSourceId and InspectionItemId, this identifies which inspection
        /// context the record's counters belong to.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 检验项目Id
        /// </summary>
        [Label("检验项目Id")]
        public static readonly Property<double> InspectionItemIdProperty = P<CurrentStageRecord>.Register(e => e.InspectionItemId);
        public double InspectionItemId
        {
            get { return GetProperty(InspectionItemIdProperty); }
            set { SetProperty(InspectionItemIdProperty, value); }
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime> InspectionDateProperty = P<CurrentStageRecord>.Register(e => e.InspectionDate);
        /// <summary>
        /// Records when the inspection that last updated this record took place.
        /// </summary>
        public DateTime InspectionDate
        {
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }

        /// <summary>
        /// 严格度阶段转移
        /// </summary>
        [Label("严格度阶段转移")]
        public static readonly Property<string> StringencyTransferProperty = P<CurrentStageRecord>.Register(e => e.StringencyTransfer);

        /// <summary>
        /// Kept as free text, separate from the Stringency enum below, so any code that reads it
        /// must parse or compare the string itself.
        /// </summary>
        public string StringencyTransfer
        {
            get { return GetProperty(StringencyTransferProperty); }
            set { SetProperty(StringencyTransferProperty, value); }
        }

        /// <summary>
        /// 连续批次数量条件
        /// </summary>
        [Label("连续批次条件")]
        public static readonly Property<string> ConditionProperty = P<CurrentStageRecord>.Register(e => e.Condition);

        /// <summary>
        /// Stores the consecutive-batch condition as a string, while the batch count it is paired
        /// with is the separate Quantity property.
        /// </summary>
        public string Condition
        {
            get { return GetProperty(ConditionProperty); }
            set { SetProperty(ConditionProperty, value); }
        }

        /// <summary>
        /// 连续批次数量
        /// </summary>
        [Label("连续批次数量")]
        public static readonly Property<int> QuantityProperty = P<CurrentStageRecord>.Register(e => e.Quantity);

        /// <summary>
        /// Unlike the other counters this one is a non-nullable int, so it always reads as a number
        /// and is 0 when never set.
        /// </summary>
        public int Quantity
        {
            get { return GetProperty(QuantityProperty); }
            set { SetProperty(QuantityProperty, value); }
        }

        /// <summary>
        /// 接收批次
        /// </summary>
        [Label("接收批次")]
        public static readonly Property<int?> ReceivedBatchProperty = P<CurrentStageRecord>.Register(e => e.ReceivedBatch);

        /// <summary>
        /// Nullable, so null means no accepted-batch figure has been recorded yet, which is
        /// distinct from zero accepted batches.
        /// </summary>
        public int? ReceivedBatch
        {
            get { return GetProperty(ReceivedBatchProperty); }
            set { SetProperty(ReceivedBatchProperty, value); }
        }

        /// <summary>
        /// 拒收批次
        /// </summary>
        [Label("拒收批次")]
        public static readonly Property<int?> RejectedBatchProperty = P<CurrentStageRecord>.Register(e => e.RejectedBatch);

        /// <summary>
        /// Nullable in the same way as ReceivedBatch; a null value means no rejected-batch figure
        /// has been recorded.
        /// </summary>
        public int? RejectedBatch
        {
            get { return GetProperty(RejectedBatchProperty); }
            set { SetProperty(RejectedBatchProperty, value); }
        }

        /// <summary>
        /// 转移得分
        /// </summary>
        [Label("转移得分")]
        public static readonly Property<int?> TransferScoreProperty = P<CurrentStageRecord>.Register(e => e.TransferScore);

        /// <summary>
        /// Nullable int score; code that reads it has to handle null before doing arithmetic on it.
        /// </summary>
        public int? TransferScore
        {
            get { return GetProperty(TransferScoreProperty); }
            set { SetProperty(TransferScoreProperty, value); }
        }

        /// <summary>
        /// AQL值
        /// </summary>
        [Label("AQL值")]
        public static readonly Property<decimal?> AqlProperty = P<CurrentStageRecord>.Register(e => e.Aql);

        /// <summary>
        /// Decimal and nullable, so a missing AQL stays null rather than defaulting to 0.
        /// </summary>
        public decimal? Aql
        {
            get { return GetProperty(AqlProperty); }
            set { SetProperty(AqlProperty, value); }
        }

        /// <summary>
        /// Ac
        /// </summary>
        [Label("Ac")]
        public static readonly Property<decimal?> AcProperty = P<CurrentStageRecord>.Register(e => e.Ac);

        /// <summary>
        /// Accept number of the current plan, stored as decimal? alongside Re.
        /// </summary>
        public decimal? Ac
        {
            get { return GetProperty(AcProperty); }
            set { SetProperty(AcProperty, value); }
        }

        /// <summary>
        /// Re
        /// </summary>
        [Label("Re")]
        public static readonly Property<decimal?> ReProperty = P<CurrentStageRecord>.Register(e => e.Re);

        /// <summary>
        /// Reject number paired with Ac; both stay null until a plan has been applied to this
        /// record.
        /// </summary>
        public decimal? Re
        {
            get { return GetProperty(ReProperty); }
            set { SetProperty(ReProperty, value); }
        }

        /// <summary>
        /// AQL加严一级后正常检验抽样方案的接收数
        /// </summary>
        [Label("AQL加严一级后正常检验抽样方案的接收数")]
        public static readonly Property<decimal?> AC1Property = P<CurrentStageRecord>.Register(e => e.AC1);

        /// <summary>
        /// A second accept number, taken from the normal plan one AQL step stricter, as the label
        /// says; it is held next to Ac but in its own property.
        /// </summary>
        public decimal? AC1
        {
            get { return GetProperty(AC1Property); }
            set { SetProperty(AC1Property, value); }
        }

        /// <summary>
        /// 抽样过程Id
        /// </summary>
        [Label("抽样过程")]
        public static readonly Property<double> SamplingStepIdProperty = P<CurrentStageRecord>.Register(e => e.SamplingStepId);

        /// <summary>
        /// Non-nullable, unlike TransferRuleId, so a record always carries a sampling step id,
        /// which is 0 if never assigned.
        /// </summary>
        public double SamplingStepId
        {
            get { return GetProperty(SamplingStepIdProperty); }
            set { SetProperty(SamplingStepIdProperty, value); }
        }

        /// <summary>
        /// 转移规则Id
        /// </summary>
        [Label("转移规则")]
        public static readonly Property<double?> TransferRuleIdProperty = P<CurrentStageRecord>.Register(e => e.TransferRuleId);

        /// <summary>
        /// A plain nullable value property, not registered as a reference, so it has no navigation
        /// entity, unlike TransferRuleDetailId below.
        /// </summary>
        public double? TransferRuleId
        {
            get { return GetProperty(TransferRuleIdProperty); }
            set { SetProperty(TransferRuleIdProperty, value); }
        }

        /// <summary>
        /// 规则明细_Id
        /// </summary>
        [Label("转移规则明细")]
        public static readonly IRefIdProperty TransferRuleDetailIdProperty = P<CurrentStageRecord>.RegisterRefId<double>(e => e.TransferRuleDetailId, ReferenceType.Default);
        /// <summary>
        /// Registered with RegisterRefId as a nullable reference id. GetRefNullableId yields null
        /// when no transfer rule detail is linked.
        /// </summary>
        public double? TransferRuleDetailId
        {
            get { return GetRefNullableId(TransferRuleDetailIdProperty); }
            set { SetRefNullableId(TransferRuleDetailIdProperty, value); }
        }

        /// <summary>
        /// Registered over TransferRuleDetailIdProperty, so this entity accessor and the id
        /// accessor above describe one reference rather than two independent values.
        /// </summary>
        public static readonly RefEntityProperty<TransferRuleDetail> TransferRuleDetailProperty = P<CurrentStageRecord>.RegisterRef(e => e.TransferRuleDetail, TransferRuleDetailIdProperty);
        /// <summary>
        /// Navigation to the linked TransferRuleDetail, read and written through the reference
        /// property rather than through GetProperty.
        /// </summary>
        public TransferRuleDetail TransferRuleDetail
        {
            get { return GetRefEntity(TransferRuleDetailProperty); }
            set { SetRefEntity(TransferRuleDetailProperty, value); }
        }

        /// <summary>
        /// 单据Id
        /// </summary>
        [Label("单据Id")]
        public static readonly Property<double> BillIdProperty = P<CurrentStageRecord>.Register(e => e.BillId);

        /// <summary>
        /// Id of the inspection bill that produced this state; BillDetailId narrows it to a single
        /// line of that bill.
        /// </summary>
        public double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        /// <summary>
        /// 单据明细Id
        /// </summary>
        [Label("单据明细Id")]
        public static readonly Property<double> BillDetailIdProperty = P<CurrentStageRecord>.Register(e => e.BillDetailId);

        public double BillDetailId
        {
            get { return GetProperty(BillDetailIdProperty); }
            set { SetProperty(BillDetailIdProperty, value); }
        }

        /// <summary>
        /// 累计批次数
        /// </summary>
        [Label("累计批次数")]
        public static readonly Property<int?> AccumulativeBatchQtyProperty = P<CurrentStageRecord>.Register(e => e.AccumulativeBatchQty);

        /// <summary>
        /// Nullable running total of batches, which the constructor does not initialise.
        /// </summary>
        public int? AccumulativeBatchQty
        {
            get { return GetProperty(AccumulativeBatchQtyProperty); }
            set { SetProperty(AccumulativeBatchQtyProperty, value); }
        }

        /// <summary>
        /// 连续合格批数
        /// </summary>
        [Label("连续合格批数")]
        public static readonly Property<int?> HisPassQtyProperty = P<CurrentStageRecord>.Register(e => e.HisPassQty);

        /// <summary>
        /// Consecutive passed batches; the constructor sets it to 0 while the type still allows
        /// null.
        /// </summary>
        public int? HisPassQty
        {
            get { return GetProperty(HisPassQtyProperty); }
            set { SetProperty(HisPassQtyProperty, value); }
        }

        /// <summary>
        /// 连续不合格批数
        /// </summary>
        [Label("连续不合格批数")]
        public static readonly Property<int?> HisFailQtyProperty = P<CurrentStageRecord>.Register(e => e.HisFailQty);

        /// <summary>
        /// Consecutive failed batches; like HisPassQty it starts at 0 from the constructor.
        /// </summary>
        public int? HisFailQty
        {
            get { return GetProperty(HisFailQtyProperty); }
            set { SetProperty(HisFailQtyProperty, value); }
        }

        /// <summary>
        /// 检验严格度
        /// </summary>
        [Label("检验严格度")]
        public static readonly Property<InspStringency> StringencyProperty = P<CurrentStageRecord>.Register(e => e.Stringency);

        /// <summary>
        /// The stringency level currently in force for this context, as an InspStringency enum.
        /// </summary>
        public InspStringency Stringency
        {
            get { return GetProperty(StringencyProperty); }
            set { SetProperty(StringencyProperty, value); }
        }

        /// <summary>
        /// 抽样方式
        /// </summary>
        [Label("抽样方式")]
        public static readonly Property<SamplingMode> SamplingModeProperty = P<CurrentStageRecord>.Register(e => e.SamplingMode);

        public SamplingMode SamplingMode
        {
            get { return GetProperty(SamplingModeProperty); }
            set { SetProperty(SamplingModeProperty, value); }
        }

        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType> InspectionTypeProperty = P<CurrentStageRecord>.Register(e => e.InspectionType);

        public InspectionType InspectionType
        {
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> BillNoProperty = P<CurrentStageRecord>.Register(e => e.BillNo);

        /// <summary>
        /// Excluded from column mapping in CurrentStageRecordConfig, so this value exists only in
        /// memory and is not persisted to QMS_CUR_STAGE_REC.
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 检验项目名称
        /// </summary>
        [Label("检验项目名称")]
        public static readonly Property<string> InspectionItemNameProperty = P<CurrentStageRecord>.Register(e => e.InspectionItemName);

        /// <summary>
        /// Also not mapped to a column, so it is never stored or loaded with the record.
        /// </summary>
        public string InspectionItemName
        {
            get { return GetProperty(InspectionItemNameProperty); }
            set { SetProperty(InspectionItemNameProperty, value); }
        }

        /// <summary>
        /// 是否准备转移到下一阶段
        /// </summary>
        [Label("是否准备转移到下一阶段")]
        public static readonly Property<bool> IsReadyToTransferProperty = P<CurrentStageRecord>.Register(e => e.IsReadyToTransfer);

        /// <summary>
        /// Flag saying whether the record is ready to move to the next stage; it is stored as a
        /// column.
        /// </summary>
        public bool IsReadyToTransfer
        {
            get { return GetProperty(IsReadyToTransferProperty); }
            set { SetProperty(IsReadyToTransferProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult> InspectionResultProperty = P<CurrentStageRecord>.Register(e => e.InspectionResult);

        /// <summary>
        /// The third property excluded from column mapping, so a reloaded record will not carry
        /// back an inspection result that was set on it.
        /// </summary>
        public InspectionResult InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 上一阶段的总数
        /// </summary>
        [Label("上一阶段连续批次数量")]
        public static readonly Property<int?> TempQuantityProperty = P<CurrentStageRecord>.Register(e => e.TempQuantity);

        /// <summary>
        /// Holds the previous stage's consecutive batch count, per its label, and is nullable like
        /// the other counters.
        /// </summary>
        public int? TempQuantity
        {
            get { return GetProperty(TempQuantityProperty); }
            set { SetProperty(TempQuantityProperty, value); }
        }

        /// <summary>
        /// 是否清除上一阶段的总数
        /// </summary>
        [Label("是否清除上一阶段连续批次数量")]
        public static readonly Property<bool> IsClearLastQuantityProperty = P<CurrentStageRecord>.Register(e => e.IsClearLastQuantity);

        /// <summary>
        /// Works together with TempQuantity and marks whether that carried-over count should be
        /// cleared.
        /// </summary>
        public bool IsClearLastQuantity
        {
            get { return GetProperty(IsClearLastQuantityProperty); }
            set { SetProperty(IsClearLastQuantityProperty, value); }
        }

        /// <summary>
        /// 是否起始阶段
        /// </summary>
        [Label("是否起始阶段")]
        public static readonly Property<bool> IsBeginStageProperty = P<CurrentStageRecord>.Register(e => e.IsBeginStage);

        /// <summary>
        /// Marks a record that is in its starting stage.
        /// </summary>
        public bool IsBeginStage
        {
            get { return GetProperty(IsBeginStageProperty); }
            set { SetProperty(IsBeginStageProperty, value); }
        }
    }

    /// <summary>
    /// Supplies the persistence metadata for CurrentStageRecord. It is internal, so only this
    /// assembly uses it.
    /// </summary>
    internal class CurrentStageRecordConfig : EntityConfig<CurrentStageRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties runs first and the DontMapColumn calls after it take those three
            // properties back out; without the exclusions, BillNo, InspectionItemName and
            // InspectionResult would be mapped as table columns too.
            this.Meta.MapTable("QMS_CUR_STAGE_REC").MapAllProperties();
            this.Meta.Property(CurrentStageRecord.BillNoProperty).DontMapColumn();
            this.Meta.Property(CurrentStageRecord.InspectionItemNameProperty).DontMapColumn();
            this.Meta.Property(CurrentStageRecord.InspectionResultProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
}
