/*
 * Defines the process FMEA optimization entity and its table mapping. An optimization holds
 * required references to a failure and a risk action, a related reference to an FMEA element, and
 * a lazily read list of measures. Its read-only view properties walk the failure chain: the
 * referenced failure gives FailureReason and ChildElement, its parent gives FailureMode and
 * FocusElement, and its grandparent gives FailureInfluence and ParentElement. AP comes from the
 * risk action.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// PFMEA优化
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("PFMEA优化")]
    public class ProcessFmeaOptimization : OptimizationCore
    {
        #region 关联属性

        /// <summary>
        /// 关联属性- PFMEA优化措施
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessFmeaOptMeasure>> MeasureListProperty = P<ProcessFmeaOptimization>.RegisterList<EntityList<ProcessFmeaOptMeasure>>(e => e.MeasureList);
        /// <summary>
        /// Read through GetLazyList on first access. There is no setter, so the list instance
        /// cannot be replaced through this property.
        /// </summary>
        public EntityList<ProcessFmeaOptMeasure> MeasureList
        {
            get { return GetLazyList(MeasureListProperty); }
        }
        #endregion

        #region 引用属性

        /// <summary>
        /// 失效影响ID
        /// </summary>
        [Label("失效")]
        public static readonly IRefIdProperty FailureIdProperty = P<ProcessFmeaOptimization>.RegisterRefId<double>(e => e.FailureId, ReferenceType.Required);
        /// <summary>
        /// Required reference to the failure at the bottom of the chain that every failure-based
        /// view property below starts from.
        /// </summary>
        public override double FailureId
        {
            get { return (double)GetRefId(FailureIdProperty); }
            set { SetRefId(FailureIdProperty, value); }
        }

        /// <summary>
        /// 失效影响属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessFmeaFailure> FailureProperty = P<ProcessFmeaOptimization>.RegisterRef(e => e.Failure, FailureIdProperty);

        public ProcessFmeaFailure Failure
        {
            get { return GetRefEntity(FailureProperty); }
            set { SetRefEntity(FailureProperty, value); }
        }

        /// <summary>
        /// 风险分析发生度Id 
        /// </summary>
        [Label("风险分析发生度")]
        public static readonly IRefIdProperty RiskActionIdProperty = P<ProcessFmeaOptimization>.RegisterRefId<double>(e => e.RiskActionId, ReferenceType.Required);
        /// <summary>
        /// Required reference to the risk action whose ApLevel is exposed below as AP.
        /// </summary>
        public override double RiskActionId
        {
            get { return (double)GetRefId(RiskActionIdProperty); }
            set { SetRefId(RiskActionIdProperty, value); }
        }

        /// <summary>
        /// 失效关联的属性 
        /// </summary>
        public static readonly RefEntityProperty<ProcessFmeaRiskAction> RiskActionProperty = P<ProcessFmeaOptimization>.RegisterRef(e => e.RiskAction, RiskActionIdProperty);

        public ProcessFmeaRiskAction RiskAction
        {
            get { return GetRefEntity(RiskActionProperty); }
            set { SetRefEntity(RiskActionProperty, value); }
        }

        /// <summary>
        /// fmea元素
        /// </summary>
        [Label("FMEA元素")]
        public static readonly IRefIdProperty ProcessFmeaElementIdProperty = P<ProcessFmeaOptimization>.RegisterRefId<double>(e => e.ProcessFmeaElementId, ReferenceType.Related);
        /// <summary>
        /// Registered as Related rather than Required, unlike FailureId and RiskActionId. This is
        /// the column the PFMEA measure dao filters on after joining measures to optimizations.
        /// </summary>
        public double ProcessFmeaElementId
        {
            get { return (double)GetRefId(ProcessFmeaElementIdProperty); }
            set { SetRefId(ProcessFmeaElementIdProperty, value); }
        }

        /// <summary>
        /// fmea元素
        /// </summary>
        public static readonly RefEntityProperty<ProcessFmeaElement> ProcessFmeaElementProperty = P<ProcessFmeaOptimization>.RegisterRef(e => e.ProcessFmeaElement, ProcessFmeaElementIdProperty);

        public ProcessFmeaElement ProcessFmeaElement
        {
            get { return GetRefEntity(ProcessFmeaElementProperty); }
            set { SetRefEntity(ProcessFmeaElementProperty, value); }
        }

        #endregion

        #region 视图属性

        /// <summary>
        /// 失效原因
        /// </summary>
        [Label("失效原因")]
        public static readonly Property<string> FailureReasonProperty = P<ProcessFmeaOptimization>.RegisterView(e => e.FailureReason, e => e.Failure.Description);
        /// <summary>
        /// Reads Failure.Description, the same failure whose element name appears as ChildElement.
        /// </summary>
        public override string FailureReason
        {
            get { return GetProperty(FailureReasonProperty); }
        }

        /// <summary>
        /// AP
        /// </summary>
        [Label("AP")]
        public static readonly Property<ApLevel> APProperty = P<ProcessFmeaOptimization>.RegisterView(e => e.AP, e => e.RiskAction.ApLevel);
        /// <summary>
        /// Declared with the path RiskAction.ApLevel and no setter, so AP is changed on the risk
        /// action, not here.
        /// </summary>
        public ApLevel AP
        {
            get { return GetProperty(APProperty); }
        }

        /// <summary>
        /// 失效模式
        /// </summary>
        [Label("失效模式")]
        public static readonly Property<string> FailureModeProperty = P<ProcessFmeaOptimization>.RegisterView(e => e.FailureMode, e => e.Failure.ParentFailure.Description);
        /// <summary>
        /// One step up the chain: the description of the failure's ParentFailure, on the same level
        /// as FocusElement.
        /// </summary>
        public string FailureMode
        {
            get { return GetProperty(FailureModeProperty); }
        }

        /// <summary>
        /// 失效影响
        /// </summary>
        [Label("失效影响")]
        public static readonly Property<string> FailureInfluenceProperty = P<ProcessFmeaOptimization>.RegisterView(e => e.FailureInfluence, e => e.Failure.ParentFailure.ParentFailure.Description);
        /// <summary>
        /// Two steps up: Failure.ParentFailure.ParentFailure. For a chain of cause, mode and
        /// effect, with the cause on element C, the mode on B and the effect on A, this shows the
        /// effect's description, while ParentElement shows A, FocusElement shows B and ChildElement
        /// shows C.
        /// </summary>
        public string FailureInfluence
        {
            get { return GetProperty(FailureInfluenceProperty); }
        }

        /// <summary>
        /// 上一层级
        /// </summary>
        [Label("上一层级")]
        public static readonly Property<string> ParentElementProperty = P<ProcessFmeaOptimization>.RegisterView(e => e.ParentElement, e => e.Failure.ParentFailure.ParentFailure.ProcessFmeaElement.Name);
        /// <summary>
        /// Element name from the same grandparent failure that FailureInfluence reads.
        /// </summary>
        public string ParentElement
        {
            get { return GetProperty(ParentElementProperty); }
        }

        /// <summary>
        /// 项目（聚焦元素）
        /// </summary>
        [Label("项目（聚焦元素）")]
        public static readonly Property<string> FocusElementProperty = P<ProcessFmeaOptimization>.RegisterView(e => e.FocusElement, e => e.Failure.ParentFailure.ProcessFmeaElement.Name);
        /// <summary>
        /// Element name from the parent failure that FailureMode reads.
        /// </summary>
        public string FocusElement
        {
            get { return GetProperty(FocusElementProperty); }
        }

        /// <summary>
        /// 下一层级
        /// </summary>
        [Label("下一层级")]
        public static readonly Property<string> ChildElementProperty = P<ProcessFmeaOptimization>.RegisterView(e => e.ChildElement, e => e.Failure.ProcessFmeaElement.Name);
        /// <summary>
        /// Element name from the referenced failure itself, the one FailureReason reads.
        /// </summary>
        public string ChildElement
        {
            get { return GetProperty(ChildElementProperty); }
        }

        #endregion
    }

    internal class ProcessFmeaOptimizationConfig : MetaModel.EntityConfig<ProcessFmeaOptimization>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_PRO_OPT").MapAllProperties();
            // After MapAllProperties, Evidence and Remark are the two columns given length 3000;
            // the other properties keep the mapping MapAllProperties gives them.
            Meta.Property(P<ProcessFmeaOptimization>.GetProperty(e => e.Evidence)).ColumnMeta.HasLength(3000);
            Meta.Property(P<ProcessFmeaOptimization>.GetProperty(e => e.Remark)).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();
        }
    }
}
