/*
 * Defines the design FMEA key feature entity, a child of a design FMEA element stored in
 * FMEA_DSN_FEATURE. Each feature links to its owning element through a parent reference, and may
 * also link to another feature as its parent feature. Each link is exposed both as an id and as a
 * loaded entity, and both are backed by the same registered id property. The config maps every
 * registered property to the table and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FeatureCore;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.DesignFmea
{ 
	[ObjectModel.DisplayMember("Description")]
    [ObjectModel.Label("DFMEA关键特性")]
    [Serializable]
    [ChildEntity]
	public class DesignFmeaFeature:FmeaFeatureCore
    {
            /// <summary>
            /// Overrides the base member so that the nullable id is stored in this class's own
            /// ParentFeatureIdProperty. A null value means the feature has no parent feature.
            /// </summary>
            public override double? ParentFeatureId
            {
                get { return GetRefNullableId(ParentFeatureIdProperty); }
                set { SetRefNullableId(ParentFeatureIdProperty,value); }
            }

            [ObjectModel.Label("上一级特性")]
            public static readonly IRefIdProperty ParentFeatureIdProperty =
                P<DesignFmeaFeature>.RegisterRefId<double>(e => e.ParentFeatureId, ReferenceType.Normal);

            /// <summary>
            /// Shares ParentFeatureIdProperty, so setting FmeaFeature and setting ParentFeatureId
            /// change the same link.
            /// </summary>
            public static readonly RefEntityProperty<DesignFmeaFeature> FmeaFeatureProperty =
                    P<DesignFmeaFeature>.RegisterRef(e => e.FmeaFeature, ParentFeatureIdProperty);

            public DesignFmeaFeature FmeaFeature
            {
                get { return GetRefEntity(FmeaFeatureProperty); }
                set { SetRefEntity(FmeaFeatureProperty, value); }
            }

            /// <summary>
            /// ReferenceType.Parent marks the element as this child entity's owner, unlike the
            /// Normal reference used for the parent feature.
            /// </summary>
            [ObjectModel.Label("关键特性")]
            public static readonly IRefIdProperty DesignFmeaElementIdProperty =
                P<DesignFmeaFeature>.RegisterRefId<double>(e => e.DesignFmeaElementId, ReferenceType.Parent);

            public static readonly RefEntityProperty<DesignFmeaElement> DesignFmeaElementProperty =
                    P<DesignFmeaFeature>.RegisterRef(e => e.DesignFmeaElement, DesignFmeaElementIdProperty);

            public double DesignFmeaElementId
            {
                get { return GetRefId<double>(DesignFmeaElementIdProperty); }
                set { SetRefId(DesignFmeaElementIdProperty, value); }
            }

            public DesignFmeaElement DesignFmeaElement
            {
                get { return GetRefEntity(DesignFmeaElementProperty); }
                set { SetRefEntity(DesignFmeaElementProperty, value); }
            }
        }
	
	internal class DesignFmeaFeatureConfig : EntityConfig<DesignFmeaFeature>
	{
		protected override void ConfigMeta()
		{            
            Meta.MapTable("FMEA_DSN_FEATURE").MapAllProperties();
            
            this.Meta.EnablePhantoms();
        }
	}
}
