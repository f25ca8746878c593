/*
 * Defines the MSR-FMEA function entity through managed properties. Each reference is registered as
 * an Id property plus an entity property that resolves through that Id. A function may point to a
 * parent function, must point to a feature, and belongs to its owning element through a Parent
 * reference. FmeaType is a read-only view property reached through the element's FmeaElement,
 * range plan and standard; the DAOs load it by requesting LoadWithViewProperty.
 */
using System;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Standards;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FeatureCore;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// Fmea功能及替代的实体类 
    /// </summary>
    [Serializable]
	[Label("FMEA_MSR功能及要求")]
	[DisplayMember("Function")]
	[ChildEntity]
    public class MsrFmeaFunction:FmeaFunctionCore
    {
		/// <summary>
		/// 上级功能Id属性
		/// </summary>
		[Label("上级要求")]
		public static readonly IRefIdProperty ParentFunctionIdProperty=P<MsrFmeaFunction>.RegisterRefId<double>(e => e.ParentFunctionId, ReferenceType.Normal); 
		/// <summary>
		/// 上级要求Id	 
		/// </summary>
		public override double? ParentFunctionId { 
			// The Id is nullable so that a top-level function holds null rather than an Id.
			// MsrFmeaFunctionDao.DeleteFunctionRelation sets this column to null to detach child
			// functions.
			get{return (double?)GetRefNullableId(ParentFunctionIdProperty);}
			set{SetRefNullableId(ParentFunctionIdProperty,value);}
		}

		/// <summary>
		/// 上级要求属性
		/// </summary>
		public static readonly RefEntityProperty<MsrFmeaFunction> ParentFunctionProperty=P<MsrFmeaFunction>.RegisterRef<MsrFmeaFunction>(e=>e.ParentFunction,ParentFunctionIdProperty);
		/// <summary>
		/// 上级要求
		/// </summary>
		public MsrFmeaFunction ParentFunction { 
			// Resolved through ParentFunctionIdProperty, the Id property it was registered with.
			// GetRelationList uses the same parent link to gather a function's parent and
			// children.
			get{return GetRefEntity<MsrFmeaFunction>(ParentFunctionProperty);}
			set{SetRefEntity(ParentFunctionProperty,value);}
		}

		/// <summary>
		/// 特性Id属性
		/// </summary>
		[Label("特性")]
		[Required]
		public static readonly IRefIdProperty FeatureIdProperty=P<MsrFmeaFunction>.RegisterRefId<double>(e => e.FeatureId, ReferenceType.Normal); 
		/// <summary>
		/// 特性Id	 
		/// </summary>
		public override double FeatureId { 
			// Non-nullable and marked Required, so every function must reference a feature.
			// GetListByFeatureId and GetListByFeatureIds filter on this column.
			get{return (double)GetRefId(FeatureIdProperty);}
			set{SetRefId(FeatureIdProperty,value);}
		}

		/// <summary>
		/// 特性属性
		/// </summary>
		public static readonly RefEntityProperty<MsrFmeaFeature> FeatureProperty=P<MsrFmeaFunction>.RegisterRef<MsrFmeaFeature>(e=>e.Feature,FeatureIdProperty);
		/// <summary>
		/// 特性
		/// </summary>
		public MsrFmeaFeature Feature { 
			get{return GetRefEntity<MsrFmeaFeature>(FeatureProperty);}
			set{SetRefEntity(FeatureProperty,value);}
		}

		/// <summary>
		/// FMEA_MSR元素Id属性
		/// </summary>
		public static readonly IRefIdProperty MsrFmeaElementIdProperty=P<MsrFmeaFunction>.RegisterRefId<double>(e => e.MsrFmeaElementId, ReferenceType.Parent); 
		/// <summary>
		/// FMEA_MSR元素Id	 
		/// </summary>
		public double MsrFmeaElementId { 
			// Registered as ReferenceType.Parent, this Id ties the function to its owning element.
			// GetListByElementId and the function duplicate rule both rely on it.
			get{return (double)GetRefId(MsrFmeaElementIdProperty);}
			set{SetRefId(MsrFmeaElementIdProperty,value);}
		}

		/// <summary>
		/// FMEA_MSR元素属性
		/// </summary>
		public static readonly RefEntityProperty<MsrFmeaElement> MsrFmeaElementProperty=P<MsrFmeaFunction>.RegisterRef<MsrFmeaElement>(e=>e.MsrFmeaElement,MsrFmeaElementIdProperty);
		/// <summary>
		/// FMEA_MSR元素
		/// </summary>
		public MsrFmeaElement MsrFmeaElement { 
			// When this is not loaded, MsrFmeaFunctionNotDuplicateRule fetches the element by
			// MsrFmeaElementId instead.
			get{return GetRefEntity<MsrFmeaElement>(MsrFmeaElementProperty);}
			set{SetRefEntity(MsrFmeaElementProperty,value);}
		}


		/// <summary>
		/// FMEA类别属性
		/// </summary>
		[Label("FMEA类别")]
		public static readonly Property<FmeaType> FmeaTypeProperty=P<MsrFmeaFunction>.RegisterView<FmeaType>(e => e.FmeaType,p=>p.MsrFmeaElement.FmeaElement.FmeaRangePlan.FmeaStandard.FmeaType); 
		/// <summary>
		/// FMEA类别 
		/// </summary>
		public FmeaType FmeaType { 
			// There is no setter. The value comes from the path
			// MsrFmeaElement.FmeaElement.FmeaRangePlan.FmeaStandard.FmeaType registered on
			// FmeaTypeProperty.
			get{return GetProperty(FmeaTypeProperty);}
		}
        
    }
}
