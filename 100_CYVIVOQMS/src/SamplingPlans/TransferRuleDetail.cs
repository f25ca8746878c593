/*
 * Defines one detail row of a transfer rule: a begin-stage flag, a condition text, a consecutive
 * batch quantity, optional received, rejected and score thresholds, the stringency transition, an
 * optional stringency, and the parent link. Each value is a registered static property with a
 * matching accessor that reads or writes through GetProperty and SetProperty, and
 * TransferRuleDetailConfig maps all of them to the BD_TRANSFER_RULE_DTL table. The nullable
 * thresholds use null for "not set", which TransferRuleDtlRules and
 * TransferRuleDtlStringencyToNormalRules rely on when they check a detail against Quantity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// Marked as a child entity; it belongs to a TransferRule through TransferRuleIdProperty, which
    /// is registered with ReferenceType.Parent.
    /// </summary>
    [ObjectModel.Label("规则明细")]
    [ObjectModel.DisplayMember("Condition")]
    [ChildEntity]
    [Serializable]
    public class TransferRuleDetail : DataEntity
    {
        #region RegisterProperty
        /// <summary>
        /// 初始检验阶段属性
        /// </summary>
        [ObjectModel.Label("是否初始阶段")]
        public static readonly Domain.Property<bool> IsBeginStageProperty = P<TransferRuleDetail>.Register(e => e.IsBeginStage);

        /// <summary>
        /// 条件属性
        /// </summary>
        [ObjectModel.Label("条件")]
        public static readonly Domain.Property<string> ConditionProperty = P<TransferRuleDetail>.Register(e => e.Condition);

        /// <summary>
        /// 数量属性
        /// </summary>
        [ObjectModel.Label("数量")]
        public static readonly Domain.Property<int> QuantityProperty = P<TransferRuleDetail>.Register(e => e.Quantity);

        /// <summary>
        /// 接收批次属性
        /// </summary>
        [ObjectModel.Label("接收批次")]
        public static readonly Domain.Property<int?> ReceivedBatchProperty = P<TransferRuleDetail>.Register(e => e.ReceivedBatch);

        /// <summary>
        /// 拒收批次属性
        /// </summary>
        [ObjectModel.Label("拒收批次")]
        public static readonly Domain.Property<int?> RejectedBatchProperty = P<TransferRuleDetail>.Register(e => e.RejectedBatch);

        /// <summary>
        /// 转移得分
        /// </summary>
        [ObjectModel.Label("转移得分")]
        public static readonly Domain.Property<int?> TransferScoreProperty = P<TransferRuleDetail>.Register(e => e.TransferScore);

        /// <summary>
        /// 严格度阶段转移属性
        /// </summary>
        [ObjectModel.Label("严格度阶段转移")]
        public static readonly Domain.Property<StringencyTransfer> StringencyTransferProperty = P<TransferRuleDetail>.Register(e => e.StringencyTransfer);

        /// <summary>
        /// 严格度属性
        /// </summary>
        [ObjectModel.Label("检验严格度")]
        public static readonly Domain.Property<InspStringency?> StringencyProperty = P<TransferRuleDetail>.Register(e => e.Stringency);

        /// <summary>
        /// 转移规则关联属性
        /// </summary>
        [ObjectModel.Label("转移规则")]
        public static readonly Domain.IRefIdProperty TransferRuleIdProperty = P<TransferRuleDetail>.RegisterRefId(e => e.TransferRuleId, ReferenceType.Parent);

        /// <summary>
        /// The reference property is bound to TransferRuleIdProperty, so the id and the parent
        /// entity describe the same link.
        /// </summary>
        public static readonly Domain.RefEntityProperty<TransferRule> TransferRuleProperty = P<TransferRuleDetail>
            .RegisterRef(e => e.TransferRule, TransferRuleIdProperty);
        #endregion RegisterProperty

        #region

        /// <summary>
        /// The constructor does no work; unlike TransferRule, it sets no field here.
        /// </summary>
        public TransferRuleDetail()
        {

        }
        #endregion

        #region Poperties

        /// <summary>
        /// 是否初始阶段
        /// </summary>
        public bool IsBeginStage
        {
            get { return GetProperty(IsBeginStageProperty); }
            set { SetProperty(IsBeginStageProperty, value); }
        }

        /// <summary>
        /// 条件
        /// </summary>
        public string Condition
        {
            get { return GetProperty(ConditionProperty); }
            set { SetProperty(ConditionProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public int Quantity
        {
            // Quantity is a non-nullable int, and the validation rules compare ReceivedBatch and
            // RejectedBatch against it.
            get { return GetProperty(QuantityProperty); }
            set { SetProperty(QuantityProperty, value); }
        }

        /// <summary>
        /// 接收批次
        /// </summary>
        public int? ReceivedBatch
        {
            // Null here means no received-batch threshold. A set value must not exceed Quantity,
            // and for a stringency-to-normal transition it must equal Quantity.
            get { return GetProperty(ReceivedBatchProperty); }
            set { SetProperty(ReceivedBatchProperty, value); }
        }

        /// <summary>
        /// 拒收批次
        /// </summary>
        public int? RejectedBatch
        {
            // Null means no rejected-batch threshold, and a set value must not exceed Quantity.
            get { return GetProperty(RejectedBatchProperty); }
            set { SetProperty(RejectedBatchProperty, value); }
        }

        /// <summary>
        /// 转移得分
        /// </summary>
        public int? TransferScore
        {
            // At least one of ReceivedBatch, RejectedBatch and TransferScore must be non-null for
            // the detail to validate.
            get { return GetProperty(TransferScoreProperty); }
            set { SetProperty(TransferScoreProperty, value); }
        }

        /// <summary>
        /// 严格度阶段转移
        /// </summary>
        public StringencyTransfer StringencyTransfer
        {
            // StringencyTransfer.StringencyToNormal is the value that triggers the equality check
            // in TransferRuleDtlStringencyToNormalRules.
            get { return GetProperty(StringencyTransferProperty); }
            set { SetProperty(StringencyTransferProperty, value); }
        }

        /// <summary>
        /// 检验严格度
        /// </summary>
        public InspStringency? Stringency
        {
            get { return GetProperty(StringencyProperty); }
            set { SetProperty(StringencyProperty, value); }
        }

        /// <summary>
        /// 转移规则关联字段
        /// </summary>
        public double TransferRuleId
        {
            // The reference id is read through GetRefId and cast to double, which matches the
            // double ids collected from details in TransferRuleBeginStageRule.
            get { return (double)GetRefId(TransferRuleIdProperty); }
            set { SetRefId(TransferRuleIdProperty, value); }
        }

        /// <summary>
        /// 转移规则
        /// </summary>
        public TransferRule TransferRule
        {
            get { return GetRefEntity(TransferRuleProperty); }
            set { SetRefEntity(TransferRuleProperty, value); }
        }

        #endregion Poperties
    }

    internal class TransferRuleDetailConfig : EntityConfig<TransferRuleDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("BD_TRANSFER_RULE_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
