/*
 * Models one failure under a DesignFmeaElement in a design FMEA. It is a child entity tied to its
 * element through a Parent-type reference. It points to the DesignFmeaFunction it belongs to, and
 * it can point to another DesignFmeaFailure as its parent failure. The two id properties are
 * overrides of FmeaFailureCore members, so code using the base type goes through these
 * registrations. FmeaType is a read-only view reached through the element's FmeaElement, range
 * plan and FMEA standard.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.FMEA.Standards;
using CYVIVO.MetaModel;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Core.FailureCore;

namespace CYVIVO.FMEA.DesignFmea
{
    [System.Serializable]
    [Label("DFMEA-失效")]
    [ChildEntity]
    [DisplayMember("Description")]
    public class DesignFmeaFailure : FmeaFailureCore
    {
        /// <summary>
        /// 上级失效
        /// </summary>
        [Label("上级失效")]
        public static readonly IRefIdProperty ParentFailureIdProperty = P<DesignFmeaFailure>.RegisterRefId(e => e.ParentFailureId, ReferenceType.Normal);
        public override double? ParentFailureId
        {
            // The id is typed double? and read through GetRefNullableId, in contrast to the
            // non-nullable FunctionId.
            get { return (double?)GetRefNullableId(ParentFailureIdProperty); }
            set { SetRefNullableId(ParentFailureIdProperty, value); }
        }
        /// <summary>
        /// The reference points back to the same entity type, so failures can be linked to other
        /// failures through ParentFailureIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<DesignFmeaFailure> ParentFailureProperty = P<DesignFmeaFailure>.RegisterRef(e => e.ParentFailure, ParentFailureIdProperty);
        public DesignFmeaFailure ParentFailure
        {
            get { return GetRefEntity(ParentFailureProperty); }
            set { SetRefEntity(ParentFailureProperty, value); }
        }

        /// <summary>
        /// 功能及要求
        /// </summary>
        [Label("功能及要求")]
        public static readonly IRefIdProperty FunctionIdProperty = P<DesignFmeaFailure>.RegisterRefId(e => e.FunctionId, ReferenceType.Normal);
        public override double FunctionId
        {
            // The value from GetRefId is cast directly to a non-nullable double.
            get { return (double)GetRefId(FunctionIdProperty); }
            set { SetRefId(FunctionIdProperty, value); }
        }
        public static readonly RefEntityProperty<DesignFmeaFunction> FunctionProperty = P<DesignFmeaFailure>.RegisterRef(e => e.Function, FunctionIdProperty);
        public DesignFmeaFunction Function
        {
            get { return GetRefEntity(FunctionProperty); }
            set { SetRefEntity(FunctionProperty, value); }
        }

        /// <summary>
        /// Dfmea元素
        /// </summary>
        [Label("失效")]
        public static readonly IRefIdProperty DesignFmeaElementIdProperty = P<DesignFmeaFailure>.RegisterRefId(e => e.DesignFmeaElementId, ReferenceType.Parent);
        /// <summary>
        /// ReferenceType.Parent ties this failure to the DesignFmeaElement whose FailureList holds
        /// it, consistent with the ChildEntity attribute.
        /// </summary>
        public double DesignFmeaElementId
        {
            get { return (double)GetRefId(DesignFmeaElementIdProperty); }
            set { SetRefId(DesignFmeaElementIdProperty, value); }
        }
        public static readonly RefEntityProperty<DesignFmeaElement> DesignFmeaElementProperty = P<DesignFmeaFailure>.RegisterRef(e => e.DesignFmeaElement, DesignFmeaElementIdProperty);
        public DesignFmeaElement DesignFmeaElement
        {
            get { return GetRefEntity(DesignFmeaElementProperty); }
            set { SetRefEntity(DesignFmeaElementProperty, value); }
        }

        /// <summary>
        /// FMEA类别
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType> FmeaTypeProperty = P<DesignFmeaFailure>.RegisterView(e => e.FmeaType, p => p.DesignFmeaElement.FmeaElement.FmeaRangePlan.FmeaStandard.FmeaType);
        /// <summary>
        /// FMEA类别
        /// </summary>
        public FmeaType FmeaType
        {
            // This read-only view has no setter; its value follows
            // DesignFmeaElement.FmeaElement.FmeaRangePlan.FmeaStandard.FmeaType.
            get { return GetProperty(FmeaTypeProperty); }
        }
    }
}
