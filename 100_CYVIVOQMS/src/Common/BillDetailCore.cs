/*
 * Declares the fields shared by inspection-item detail rows as managed properties: the sample
 * count, the AQL with its Ac and Re numbers, the stringency, the sampling mode, and references to
 * a transfer rule, one of its rule details and a sampling step. Each value lives in a static
 * Property registered through P<BillDetailCore>, and the instance accessors only forward to
 * GetProperty/SetProperty or to the reference-id helpers, so the class keeps no fields of its own.
 * Three read-only properties are views read through the SamplingStep reference, so their values
 * follow whatever SamplingStepId points to rather than being stored on the row.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.QMS.SamplingPlans;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验项目明细表新的基类，如入库检明细，出库检明细，能源检明细等
    /// 暂不包含DefectType属性
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验单据检验项目基类")]
    public class BillDetailCore : DataEntity
    {
        /// <summary>
        /// Protected, so only derived detail entities can construct it; the class carries shared
        /// properties and no behaviour.
        /// </summary>
        protected BillDetailCore()
        {
        }

        #region 属性

        /// <summary>
        /// Non-nullable decimal, so an unset sample count reads as 0 rather than null.
        /// </summary>
        [Label("样本数")]
        public static readonly Property<decimal> SamplingQtyProperty = P<BillDetailCore>.Register(e => e.SamplingQty);
        /// <summary>
        /// 样本数
        /// </summary>
        public decimal SamplingQty
        {
            get { return GetProperty(SamplingQtyProperty); }
            set { SetProperty(SamplingQtyProperty, value); }
        }

        /// <summary>
        /// AQL, Ac and Re are nullable and stored as given; nothing in this class checks them
        /// against each other or against SamplingQty.
        /// </summary>
        [Label("AQL")]
        public static readonly Property<decimal?> AqlProperty = P<BillDetailCore>.Register(e => e.Aql);
        /// <summary>
        /// AQL
        /// </summary>
        public decimal? Aql
        {
            get { return GetProperty(AqlProperty); }
            set { SetProperty(AqlProperty, value); }
        }

        [Label("Ac")]
        public static readonly Property<decimal?> AcProperty = P<BillDetailCore>.Register(e => e.Ac);
        /// <summary>
        /// Ac
        /// </summary>
        public decimal? Ac
        {
            get { return GetProperty(AcProperty); }
            set { SetProperty(AcProperty, value); }
        }

        [Label("Re")]
        public static readonly Property<decimal?> ReProperty = P<BillDetailCore>.Register(e => e.Re);
        /// <summary>
        /// Re
        /// </summary>
        public decimal? Re
        {
            get { return GetProperty(ReProperty); }
            set { SetProperty(ReProperty, value); }
        }

        /// <summary>
        /// Going by its label, this holds the acceptance number of the normal-inspection plan once
        /// the AQL is tightened by one level, kept next to Ac rather than replacing it.
        /// </summary>
        [Label("AQL加严一级后正常检验抽样方案的接收数")]
        public static readonly Property<decimal?> AC1Property = P<BillDetailCore>.Register(e => e.AC1);
        public decimal? AC1
        {
            get { return GetProperty(AC1Property); }
            set { SetProperty(AC1Property, value); }
        }

        /// <summary>
        /// Nullable enum, so a row may have no stringency chosen yet.
        /// </summary>
        [Label("检验严格度")]
        public static readonly Property<InspStringency?> StringencyProperty = P<BillDetailCore>.Register(e => e.Stringency);
        /// <summary>
        /// 检验严格度
        /// </summary>
        public InspStringency? Stringency
        {
            get { return GetProperty(StringencyProperty); }
            set { SetProperty(StringencyProperty, value); }
        }

        [Label("转移规则")]
        public static readonly IRefIdProperty TransferRuleIdProperty =
            P<BillDetailCore>.RegisterRefId(e => e.TransferRuleId);

        /// <summary>
        /// Ids in this model are doubles; the nullable cast means a row with no transfer rule reads
        /// null instead of 0.
        /// </summary>
        public double? TransferRuleId
        {
            get { return (double?)GetRefNullableId(TransferRuleIdProperty); }
            set { SetRefNullableId(TransferRuleIdProperty, value); }
        }

        /// <summary>
        /// The reference is registered on TransferRuleIdProperty, so DyRule and TransferRuleId
        /// describe the same stored key.
        /// </summary>
        public static readonly RefEntityProperty<TransferRule> DyRuleProperty =
            P<BillDetailCore>.RegisterRef(e => e.DyRule, TransferRuleIdProperty);
        /// <summary>
        /// 转移规则
        /// </summary>
        public TransferRule DyRule
        {
            get { return GetRefEntity(DyRuleProperty); }
            set { SetRefEntity(DyRuleProperty, value); }
        }

        [Label("规则明细")]
        public static readonly IRefIdProperty TransferRuleDtlIdProperty =
            P<BillDetailCore>.RegisterRefId(e => e.TransferRuleDtlId);

        /// <summary>
        /// A nullable id for one rule detail, stored separately from TransferRuleId; no code here
        /// ties the detail to the selected rule.
        /// </summary>
        public double? TransferRuleDtlId
        {
            get { return (double?)GetRefNullableId(TransferRuleDtlIdProperty); }
            set { SetRefNullableId(TransferRuleDtlIdProperty, value); }
        }
    
        /// <summary>
        /// TransferRuleDtl is loaded through TransferRuleDtlIdProperty, in the same way DyRule
        /// pairs with its id.
        /// </summary>
        public static readonly RefEntityProperty<TransferRuleDetail> TransferRuleDtlProperty =
            P<BillDetailCore>.RegisterRef(e => e.TransferRuleDtl, TransferRuleDtlIdProperty);
        public TransferRuleDetail TransferRuleDtl
        {
            get { return GetRefEntity(TransferRuleDtlProperty); }
            set { SetRefEntity(TransferRuleDtlProperty, value); }
        }
        
        /// <summary>
        /// Nullable, so a row can exist with no sampling step; the three view properties below all
        /// read through this reference.
        /// </summary>
        [Label("抽样过程")]
        public static readonly IRefIdProperty SamplingStepIdProperty = P<BillDetailCore>.RegisterRefId(e => e.SamplingStepId);
        /// <summary>
        /// 抽样过程ID
        /// </summary>
        public double? SamplingStepId
        {
            get { return (double?)GetRefNullableId(SamplingStepIdProperty); }
            set { SetRefNullableId(SamplingStepIdProperty, value); }
        }

        public static readonly RefEntityProperty<SamplingStep> SamplingStepProperty =
            P<BillDetailCore>.RegisterRef(e => e.SamplingStep, SamplingStepIdProperty);
        /// <summary>
        /// 抽样过程
        /// </summary>
        public SamplingStep SamplingStep
        {
            get { return GetRefEntity(SamplingStepProperty); }
            set { SetRefEntity(SamplingStepProperty, value); }
        }

        /// <summary>
        /// A view with no setter: the value is read from SamplingStep.Description and is not stored
        /// on this row.
        /// </summary>
        [Label("抽样名称")]
        public static readonly Property<string> SamplingStepDescriptionProperty =
            P<BillDetailCore>.RegisterView(e => e.SamplingStepDescription, p => p.SamplingStep.Description);
        /// <summary>
        /// 抽样名称
        /// </summary>
        public string SamplingStepDescription
        {
            get { return GetProperty(SamplingStepDescriptionProperty); }
        }

        /// <summary>
        /// Stored on the row itself, unlike SamplingMethod below, which is read from the sampling
        /// step.
        /// </summary>
        [Label("抽样方式")]
        public static readonly Property<SamplingMode> SamplingModeProperty = P<BillDetailCore>.Register(e => e.SamplingMode);
        /// <summary>
        /// 抽样方式
        /// </summary>
        public SamplingMode SamplingMode
        {
            get { return GetProperty(SamplingModeProperty); }
            set { SetProperty(SamplingModeProperty, value); }
        }

        /// <summary>
        /// A plain double and not a reference id, so it has no navigable entity; an unset value
        /// reads as 0.
        /// </summary>
        [Label("标准检验项目id")]
        public static readonly Property<double> StandardInspectItemIdProperty =
            P<BillDetailCore>.Register(e => e.StandardInspectItemId);
        /// <summary>
        /// 标准检验项目id
        /// </summary>
        public double StandardInspectItemId
        {
            get { return GetProperty(StandardInspectItemIdProperty); }
            set { SetProperty(StandardInspectItemIdProperty, value); }
        }

        /// <summary>
        /// A read-only view of SamplingStep.SamplingMethod; changing SamplingStepId changes what
        /// this returns.
        /// </summary>
        [Label("抽样类型")]
        public static readonly Property<SamplingMethod> SamplingMethodProperty = P<BillDetailCore>.RegisterView(e => e.SamplingMethod,
            p => p.SamplingStep.SamplingMethod);
        /// <summary>
        /// 抽样类型
        /// </summary>
        public SamplingMethod SamplingMethod
        {
            get { return GetProperty(SamplingMethodProperty); }
        }

        /// <summary>
        /// Also read from the sampling step; nullable, so a step without a refusal defect rate
        /// gives null.
        /// </summary>
        [Label("拒检不良率")]
        public static readonly Property<decimal?> RefuseInspFailScaleProperty =
            P<BillDetailCore>.RegisterView(e => e.RefuseInspFailScale,
                p => p.SamplingStep.RefuseInspFailScale);
        /// <summary>
        /// 拒检不良率
        /// </summary>
        public decimal? RefuseInspFailScale
        {
            get { return GetProperty(RefuseInspFailScaleProperty); }
        }
        #endregion
    }
}
