/*
 * Defines the process characteristic entity, a child of a ProcessFmeaElement that may point to a
 * parent characteristic. Each reference pairs an id property, which holds the stored key, with an
 * entity property registered on it; ProcessFmeaFunction refers to these records through its
 * FeatureId.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FeatureCore;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// 过程特性
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("过程特性")]
    [DisplayMember("Description")]
    public class ProcessFmeaFeature : FmeaFeatureCore
    {
        /// <summary>
        /// Nullable parent key; DeleteFeatureRelation in the DAO sets it back to null for features
        /// whose parent is in the given list.
        /// </summary>
        public static readonly IRefIdProperty ParentFeatureIdProperty = P<ProcessFmeaFeature>.RegisterRefId(e => e.ParentFeatureId, ReferenceType.Normal);

        public override double? ParentFeatureId
        {
            get { return (double?)GetRefNullableId(ParentFeatureIdProperty); }
            set { SetRefNullableId(ParentFeatureIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessFmeaFeature> ParentFeatureProperty = P<ProcessFmeaFeature>.RegisterRef(e => e.ParentFeature, ParentFeatureIdProperty);

        public ProcessFmeaFeature ParentFeature
        {
            get { return GetRefEntity(ParentFeatureProperty); }
            set { SetRefEntity(ParentFeatureProperty, value); }
        }

        /// <summary>
        /// Registered as the Parent reference, making the element the owner; the duplicate rule
        /// loads this element to search its FeatureList.
        /// </summary>
        public static readonly IRefIdProperty ProcessFmeaElementIdProperty = P<ProcessFmeaFeature>.RegisterRefId(e => e.ProcessFmeaElementId, ReferenceType.Parent);

        public double ProcessFmeaElementId
        {
            get { return (double)GetRefId(ProcessFmeaElementIdProperty); }
            set { SetRefId(ProcessFmeaElementIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessFmeaElement> ProcessFmeaElementProperty = P<ProcessFmeaFeature>.RegisterRef(e => e.ProcessFmeaElement, ProcessFmeaElementIdProperty);

        public ProcessFmeaElement ProcessFmeaElement
        {
            get { return GetRefEntity(ProcessFmeaElementProperty); }
            set { SetRefEntity(ProcessFmeaElementProperty, value); }
        }
    }
}
