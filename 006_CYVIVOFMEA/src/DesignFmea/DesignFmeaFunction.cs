/*
 * Defines the design FMEA function-and-requirement entity, a child of a design FMEA element stored
 * in FMEA_DSN_FUN. A function has three references: its owning element as parent, a required key
 * feature, and an optional parent function that forms a function hierarchy. Each reference is
 * exposed as an id and as an entity sharing one registered id property. FmeaType is a read-only
 * view property taken from the element's FMEA standard, and the config maps all properties to the
 * table and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FeatureCore;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.DesignFmea
{ 
	[ObjectModel.DisplayMember("Function")]
    [ObjectModel.Label("DFMEA功能及要求")]
    [Serializable]
    [ChildEntity]
	public class DesignFmeaFunction:FmeaFunctionCore
    {
            /// <summary>
            /// Null means a top-level function. DesignFmeaFunctionDao.DeleteFunctionRelation resets
            /// this value to null for the children of removed parents.
            /// </summary>
            public override double? ParentFunctionId
            {
                get { return GetRefNullableId(ParentFunctionIdProperty); }
                set { SetRefNullableId(ParentFunctionIdProperty,value); }
            }


            [ObjectModel.Label("上级功能")]
            public static readonly IRefIdProperty ParentFunctionIdProperty =
                P<DesignFmeaFunction>.RegisterRefId<double>(e => e.ParentFunctionId, ReferenceType.Normal);

            public static readonly RefEntityProperty<DesignFmeaFunction> ParentFunctionProperty =
                    P<DesignFmeaFunction>.RegisterRef(e => e.ParentFunction, ParentFunctionIdProperty);

            public DesignFmeaFunction ParentFunction
            {
                get { return GetRefEntity(ParentFunctionProperty); }
                set { SetRefEntity(ParentFunctionProperty, value); }
            }


            /// <summary>
            /// Overrides the base member so that the id is stored in this class's
            /// FeatureIdProperty. That property is marked Required, so the feature link takes part
            /// in validation.
            /// </summary>
            public override double FeatureId
            {
                get { return GetRefId<double>(FeatureIdProperty); }
                set { SetRefId(FeatureIdProperty, value); }
            }

            [ObjectModel.Label("关键特性")]
            [CYVIVO.Domain.Required]
            public static readonly IRefIdProperty FeatureIdProperty =
                P<DesignFmeaFunction>.RegisterRefId<double>(e => e.FeatureId, ReferenceType.Normal);

            public static readonly RefEntityProperty<DesignFmeaFeature> FeatureProperty =
                    P<DesignFmeaFunction>.RegisterRef(e => e.Feature, FeatureIdProperty);

            public DesignFmeaFeature Feature
            {
                get { return GetRefEntity(FeatureProperty); }
                set { SetRefEntity(FeatureProperty, value); }
            }

            /// <summary>
            /// ReferenceType.Parent marks the element as the owner of this child entity. The
            /// duplicate rule scans this same element's FunctionList.
            /// </summary>
            public static readonly IRefIdProperty DesignFmeaElementIdProperty =
                P<DesignFmeaFunction>.RegisterRefId<double>(e => e.DesignFmeaElementId, ReferenceType.Parent);

            public static readonly RefEntityProperty<DesignFmeaElement> DesignFmeaElementProperty =
                    P<DesignFmeaFunction>.RegisterRef(e => e.DesignFmeaElement, DesignFmeaElementIdProperty);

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

            /// <summary>
            /// The value is derived through the chain DesignFmeaElement, FmeaElement,
            /// FmeaRangePlan, FmeaStandard rather than stored on the function. The property has no
            /// setter.
            /// </summary>
            [ObjectModel.Label("FMEA类别")]
            public static readonly Property<Standards.FmeaType> FmeaTypeProperty = P<DesignFmeaFunction>.RegisterView(e => e.FmeaType,
             p => p.DesignFmeaElement.FmeaElement.FmeaRangePlan.FmeaStandard.FmeaType);

            public Standards.FmeaType FmeaType
            {
                get { return GetProperty(FmeaTypeProperty); }
            }
        }
	
	internal class DesignFmeaFunctionConfig : EntityConfig<DesignFmeaFunction>
	{
		protected override void ConfigMeta()
		{                       
            Meta.MapTable("FMEA_DSN_FUN").MapAllProperties();
            
            this.Meta.EnablePhantoms();
        }
	}
}
