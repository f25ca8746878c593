/*
 * Defines the PFMEA function-and-requirement entity, owned by a ProcessFmeaElement, linked to one
 * process characteristic and optionally to a parent function. References are declared as pairs of
 * an id property, which holds the stored key, and an entity property registered on it. Three
 * read-only view properties copy values from related records: the characteristic's description,
 * the element's process step and the FMEA type reached through the element's standard. Failures
 * point back to these records through their FunctionId.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FeatureCore;
using CYVIVO.FMEA.Standards;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// PFMEA功能及要求
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("PFMEA功能及要求")]
    [DisplayMember("Function")]
    public class ProcessFmeaFunction : FmeaFunctionCore
    {
        /// <summary>
        /// Nullable: null means no parent function, and DeleteFunctionRelation in the DAO resets it
        /// to null for the listed parents.
        /// </summary>
        [Label("上级功能")]
        public static readonly IRefIdProperty ParentFunctionIdProperty = P<ProcessFmeaFunction>.RegisterRefId(e => e.ParentFunctionId, ReferenceType.Normal);

        public override double? ParentFunctionId
        {
            get { return (double?)GetRefNullableId(ParentFunctionIdProperty); }
            set { SetRefNullableId(ParentFunctionIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessFmeaFunction> ParentFunctionProperty = P<ProcessFmeaFunction>.RegisterRef(e => e.ParentFunction, ParentFunctionIdProperty);

        public ProcessFmeaFunction ParentFunction
        {
            get { return GetRefEntity(ParentFunctionProperty); }
            set { SetRefEntity(ParentFunctionProperty, value); }
        }

        /// <summary>
        /// Carries the Required attribute and is non-nullable, so a function names one process
        /// characteristic; GetListByFeatureId and GetListByFeatureIds filter on this key.
        /// </summary>
        [Label("过程特性")]
        [Required]
        public static readonly IRefIdProperty FeatureIdProperty = P<ProcessFmeaFunction>.RegisterRefId(e => e.FeatureId, ReferenceType.Normal);

        public override double FeatureId
        {
            get { return (double)GetRefId(FeatureIdProperty); }
            set { SetRefId(FeatureIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessFmeaFeature> FeatureProperty = P<ProcessFmeaFunction>.RegisterRef(e => e.Feature, FeatureIdProperty);

        public ProcessFmeaFeature Feature
        {
            get { return GetRefEntity(FeatureProperty); }
            set { SetRefEntity(FeatureProperty, value); }
        }

        /// <summary>
        /// The Parent reference to the owning element, whose FunctionList the duplicate rule
        /// checks.
        /// </summary>
        [Label("FMEA元素")]
        public static readonly IRefIdProperty ProcessFmeaElementIdProperty = P<ProcessFmeaFunction>.RegisterRefId(e => e.ProcessFmeaElementId, ReferenceType.Parent);

        public double ProcessFmeaElementId
        {
            get { return (double)GetRefId(ProcessFmeaElementIdProperty); }
            set { SetRefId(ProcessFmeaElementIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessFmeaElement> ProcessFmeaElementProperty = P<ProcessFmeaFunction>.RegisterRef(e => e.ProcessFmeaElement, ProcessFmeaElementIdProperty);

        public ProcessFmeaElement ProcessFmeaElement
        {
            get { return GetRefEntity(ProcessFmeaElementProperty); }
            set { SetRefEntity(ProcessFmeaElementProperty, value); }
        }

        /// <summary>
        /// Read-only, taken from Feature.Description; the DAO keyword search matches the Function
        /// text, not this value.
        /// </summary>
        [Label("过程特性")]
        public static readonly Property<string> FeatureDescriptionProperty = P<ProcessFmeaFunction>.RegisterView(e => e.FeatureDescription, p => p.Feature.Description);

        public string FeatureDescription
        {
            get { return GetProperty(FeatureDescriptionProperty); }
        }

        /// <summary>
        /// Typed double? and read through the element's ProcessStepId; it has no setter.
        /// </summary>
        [Label("过程步骤")]
        public static readonly Property<double?> ProcessStepIdProperty = P<ProcessFmeaFunction>.RegisterView(e => e.ProcessStepId, p => p.ProcessFmeaElement.ProcessStepId);

        public double? ProcessStepId
        {
            get { return GetProperty(ProcessStepIdProperty); }
        }

        /// <summary>
        /// Same path as ProcessFmeaFailure.FmeaType, from the element through FmeaElement,
        /// FmeaRangePlan and FmeaStandard.
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType> FmeaTypeProperty = P<ProcessFmeaFunction>.RegisterView(e => e.FmeaType, p => p.ProcessFmeaElement.FmeaElement.FmeaRangePlan.FmeaStandard.FmeaType);

        public FmeaType FmeaType
        {
            get { return GetProperty(FmeaTypeProperty); }
        }
    }
}
