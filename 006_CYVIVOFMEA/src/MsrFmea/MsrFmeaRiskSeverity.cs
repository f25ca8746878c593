/*
 * Defines the child entity for one severity entry in MSR-FMEA risk analysis. It is tied to one
 * MsrFmeaFailure as a Tree reference and one MsrFmeaElement as a CascadeRoot reference, each
 * through an id property and an entity property. ActionList holds the MsrFmeaRiskAction rows under
 * it. ParentFailure and Description are read-only view properties taken from the referenced
 * failure, so they need the Failure reference resolved. Setting an id or its matching entity
 * property writes the same reference.
 */
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// 在MSR-FMEA中风险分析的严重度
    /// </summary>
    [Serializable]
    [DisplayMember(nameof(Severity)), Label("MSR-FMEA风险分析严重度")]
    [ChildEntity]
    public class MsrFmeaRiskSeverity : FmeaRiskSeverityCore
    {
        #region 属性

        /// <summary>
        /// 风险分析行动的列表
        /// </summary>
        public static readonly ListProperty<EntityList<MsrFmeaRiskAction>> ActionListProperty = P<MsrFmeaRiskSeverity>.RegisterList<EntityList<MsrFmeaRiskAction>>(e => e.ActionList);

        /// <summary>
        /// 失效
        /// </summary>
        [Label("失效")]
        public static readonly IRefIdProperty FailureIdProperty = P<MsrFmeaRiskSeverity>.RegisterRefId<double>(e => e.FailureId, ReferenceType.Tree);

        /// <summary>
        /// 失效
        /// </summary>
        public static readonly RefEntityProperty<MsrFmeaFailure> FailureProperty = P<MsrFmeaRiskSeverity>.RegisterRef<MsrFmeaFailure>(e => e.Failure, FailureIdProperty);


        /// <summary>
        /// 元素
        /// </summary>
        [Label("元素")]
        public static readonly IRefIdProperty FmeaElementIdProperty = P<MsrFmeaRiskSeverity>.RegisterRefId<double>(e => e.FmeaElementId, ReferenceType.CascadeRoot);

        /// <summary>
        /// 元素
        /// </summary>
        public static readonly RefEntityProperty<MsrFmeaElement> FmeaElementProperty = P<MsrFmeaRiskSeverity>.RegisterRef<MsrFmeaElement>(e => e.FmeaElement, FmeaElementIdProperty);

        /// <summary>
        /// 上一级失效影响
        /// </summary>
        [Label("上一级失效影响")]
        public static readonly Property<string> ParentFailureProperty = P<MsrFmeaRiskSeverity>.RegisterView<string>(e => e.ParentFailure, p => p.Failure.ParentFailure.Description);

        /// <summary>
        /// 失效模式
        /// </summary>
        [Label("失效模式")]
        public static readonly Property<string> DescriptionProperty = P<MsrFmeaRiskSeverity>.RegisterView<string>(e => e.Description, p => p.Failure.Description);

        /// <summary>
        /// Obtained through GetLazyList on ActionListProperty; there is no setter, so the list
        /// instance is always the one the framework supplies.
        /// </summary>
        public EntityList<MsrFmeaRiskAction> ActionList
        {
            get { return GetLazyList(ActionListProperty); }
        }

        public override double FailureId
        {
            get { return GetRefId(FailureIdProperty); }
            set { SetRefId(FailureIdProperty, value); }
        }

        public MsrFmeaFailure Failure
        {
            get { return GetRefEntity(FailureProperty); }
            set { SetRefEntity(FailureProperty, value); }
        }
        /// <summary>
        /// 元素
        /// </summary>
        public override double FmeaElementId
        {
            // MsrFmeaRiskSeverityDao compares this with the value it calls fmeaId, so queries by
            // FMEA pass the element's id here.
            get { return GetRefId(FmeaElementIdProperty); }
            set { SetRefId(FmeaElementIdProperty, value); }
        }

        public MsrFmeaElement FmeaElement
        {
            get { return GetRefEntity(FmeaElementProperty); }
            set { SetRefEntity(FmeaElementProperty, value); }
        }
        /// <summary>
        /// 上一级失效影响
        /// </summary>
        public string ParentFailure
        {
            // Reads through two references, the failure and then its ParentFailure, and ends at
            // that parent's Description.
            get { return GetProperty(ParentFailureProperty); }
        }
        /// <summary>
        /// 失效模式
        /// </summary>
        public string Description
        {
            // Unlike MsrFmeaRiskAction.Description this is not an override; it reads the failure's
            // own Description through DescriptionProperty.
            get { return GetProperty(DescriptionProperty); }
        }
        #endregion
    }
}
