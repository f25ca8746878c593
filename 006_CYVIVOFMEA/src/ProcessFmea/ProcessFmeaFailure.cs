/*
 * Defines the process-FMEA failure entity. Each failure is a child record under a
 * ProcessFmeaElement, is tied to one ProcessFmeaFunction, and may have a parent failure. Each
 * reference is declared as a pair: a registered id property that holds the stored key, and an
 * entity property registered on that id property. FmeaType is a read-only view value taken along
 * the path from the element up to its FMEA standard, so it follows whatever those related records
 * hold.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FailureCore;
using CYVIVO.FMEA.Standards;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// PFMEA失效
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("PFMEA失效")]
    [DisplayMember("Description")]
    public class ProcessFmeaFailure : FmeaFailureCore
    {
        /// <summary>
        /// Nullable: a top-level failure has null here, and DeleteFailureRelation in the DAO sets
        /// it back to null when the listed parents are detached.
        /// </summary>
        [Label("上级失效")]
        public static readonly IRefIdProperty ParentFailureIdProperty = P<ProcessFmeaFailure>.RegisterRefId(e => e.ParentFailureId, ReferenceType.Normal);

        public override double? ParentFailureId
        {
            get { return (double?)GetRefNullableId(ParentFailureIdProperty); }
            set { SetRefNullableId(ParentFailureIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessFmeaFailure> ParentFailureProperty = P<ProcessFmeaFailure>.RegisterRef(e => e.ParentFailure, ParentFailureIdProperty);

        public ProcessFmeaFailure ParentFailure
        {
            get { return GetRefEntity(ParentFailureProperty); }
            set { SetRefEntity(ParentFailureProperty, value); }
        }

        /// <summary>
        /// Non-nullable key of the function this failure belongs to; the DAO filters on it in
        /// GetListByFunctionId and GetListByFuncIds.
        /// </summary>
        [Label("功能及要求")]
        public static readonly IRefIdProperty FunctionIdProperty = P<ProcessFmeaFailure>.RegisterRefId(e => e.FunctionId, ReferenceType.Normal);

        public override double FunctionId
        {
            get { return (double)GetRefId(FunctionIdProperty); }
            set { SetRefId(FunctionIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessFmeaFunction> FunctionProperty = P<ProcessFmeaFailure>.RegisterRef(e => e.Function, FunctionIdProperty);

        public ProcessFmeaFunction Function
        {
            get { return GetRefEntity(FunctionProperty); }
            set { SetRefEntity(FunctionProperty, value); }
        }

        /// <summary>
        /// Registered with ReferenceType.Parent, unlike the Normal references above; this is the
        /// owning element that the duplicate rule loads to search its FailureList.
        /// </summary>
        [Label("元素")]
        public static readonly IRefIdProperty ProcessFmeaElementIdProperty = P<ProcessFmeaFailure>.RegisterRefId(e => e.ProcessFmeaElementId, ReferenceType.Parent);

        public double ProcessFmeaElementId
        {
            get { return (double)GetRefId(ProcessFmeaElementIdProperty); }
            set { SetRefId(ProcessFmeaElementIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessFmeaElement> ProcessFmeaElementProperty = P<ProcessFmeaFailure>.RegisterRef(e => e.ProcessFmeaElement, ProcessFmeaElementIdProperty);

        public ProcessFmeaElement ProcessFmeaElement
        {
            get { return GetRefEntity(ProcessFmeaElementProperty); }
            set { SetRefEntity(ProcessFmeaElementProperty, value); }
        }

        /// <summary>
        /// View property with only a getter; its value is read along ProcessFmeaElement,
        /// FmeaElement, FmeaRangePlan and FmeaStandard to FmeaType.
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType> FmeaTypeProperty = P<ProcessFmeaFailure>.RegisterView(e => e.FmeaType, p => p.ProcessFmeaElement.FmeaElement.FmeaRangePlan.FmeaStandard.FmeaType);

        public FmeaType FmeaType
        {
            get { return GetProperty(FmeaTypeProperty); }
        }
    }
}
