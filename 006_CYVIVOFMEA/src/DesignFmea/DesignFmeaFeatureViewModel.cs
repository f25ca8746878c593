/*
 * View model for a design FMEA key feature, declared as a root entity. It carries a free-text
 * Description and a reference to a DesignFmeaFeature through FmeaFeaturePid. The reference is
 * available both as the raw id and as the loaded entity, and because both share one registered id
 * property, setting either one updates the other.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.DesignFmea
{ 
	[ObjectModel.Label("DFMEA关键特性")]
    [Serializable]
    [RootEntity]
	public class DesignFmeaFeatureViewModel : ViewModel
    {        
            [ObjectModel.Label("特性")]
            public static readonly Property<string> DescriptionProperty =
                P<DesignFmeaFeatureViewModel>.Register(e => e.Description);

            public string Description
            {
                get { return GetProperty(DescriptionProperty); }
                set { SetProperty(DescriptionProperty, value); }
            }

            public static readonly IRefIdProperty FmeaFeaturePidProperty =
                    P<DesignFmeaFeatureViewModel>.RegisterRefId<double>(e => e.FmeaFeaturePid);

            public static readonly RefEntityProperty<DesignFmeaFeature> DesignFmeaFeatureProperty =
                    P<DesignFmeaFeatureViewModel>.RegisterRef(e => e.DesignFmeaFeature, FmeaFeaturePidProperty);

            public double? FmeaFeaturePid
            {
                get { return GetRefId<double>(FmeaFeaturePidProperty); }
                set { SetRefId(FmeaFeaturePidProperty, value); }
            }

            public DesignFmeaFeature DesignFmeaFeature
            {
                get { return GetRefEntity(DesignFmeaFeatureProperty); }
                set { SetRefEntity(DesignFmeaFeatureProperty, value); }
            }



        }
}
