/*
 * Defines the MSR FMEA feature entity, owned by an MSR element and optionally linked to a parent
 * feature. Each reference is stored as an id property and exposed again as a resolved entity
 * through a paired entity property. MsrFmeaElementService reads these features by element id, and
 * by the element's tree parent for parent features.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FeatureCore;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// FMEA-MSR特性
    /// </summary>
    [Label("FMEA-MSR特性")]
    [DisplayMember("Description")]
    [ChildEntity]
    [Serializable]
    public class MsrFmeaFeature : FmeaFeatureCore
    {


        /// <summary>
        /// Id
        /// </summary>
        [Label("上级元素")]
        public static readonly IRefIdProperty ParentFeatureIdProperty =
            P<MsrFmeaFeature>.RegisterRefId<double>(e => e.ParentFeatureId, ReferenceType.None);

        /// <summary>
        /// 上级元素
        /// </summary>
        public override double? ParentFeatureId
        {
            get
            {
                // Nullable with ReferenceType.None, so a null value means a top-level feature. The
                // link is an ordinary reference, not ownership.
                return GetRefNullableId(ParentFeatureIdProperty);
            }
            set { SetRefNullableId(ParentFeatureIdProperty, value); }
        }

        /// <summary>
        /// 上级元素
        /// </summary>
        public static readonly RefEntityProperty<MsrFmeaFeature> ParentFeatureProperty =
            P<MsrFmeaFeature>.RegisterRef(e => e.ParentFeature, ParentFeatureIdProperty);

        /// <summary>
        /// 上级元素
        /// </summary>
        public MsrFmeaFeature ParentFeature
        {
            get { return GetRefEntity(ParentFeatureProperty); }
            set { SetRefEntity(ParentFeatureProperty, value); }
        }

        /// <summary>
        /// Id
        /// </summary>
        [Label("FMEA元素")]
        public static readonly IRefIdProperty MsrFmeaElementIdProperty =
            P<MsrFmeaFeature>.RegisterRefId<double>(e => e.MsrFmeaElementId, ReferenceType.Parent);

        /// <summary>
        /// FMEA元素
        /// </summary>
        public double MsrFmeaElementId
        {
            get
            {
                // Registered with ReferenceType.Parent, so the MSR element is the owner of the
                // feature. MsrFmeaFeatureDao.GetListByElementId filters on this id.
                return GetRefId(MsrFmeaElementIdProperty);
            }
            set { SetRefId(MsrFmeaElementIdProperty, value); }
        }

        /// <summary>
        /// FMEA元素
        /// </summary>
        public static readonly RefEntityProperty<MsrFmeaElement> MsrFmeaElementProperty =
            P<MsrFmeaFeature>.RegisterRef(e => e.MsrFmeaElement, MsrFmeaElementIdProperty);

        /// <summary>
        /// FMEA元素
        /// </summary>
        public MsrFmeaElement MsrFmeaElement
        {
            // Resolves the owning element from MsrFmeaElementId through the registered reference
            // property.
            get { return GetRefEntity(MsrFmeaElementProperty); }
            set { SetRefEntity(MsrFmeaElementProperty, value); }
        }
    }


}
