/*
 * MSR-FMEA optimization measure entity that adds to OptMeasureCore only a link to its owning
 * optimization. OptimizationId is registered as a Parent reference, so measures are children of an
 * MsrFmeaOptimization, which exposes them through MeasureList. The prevention and detection
 * measure text comes from the base class.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.FMEA.Standards;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// MSR-FMEA优化措施的实体类 
    /// </summary>
    [Serializable]
	[Label("MSR-FMEA优化措施")]
	[DisplayMember("PreventMeasure")]
	[ChildEntity]
    public class MsrFmeaOptMeasure:OptMeasureCore
    {
		/// <summary>
		/// 优化Id属性
		/// </summary>
		public static readonly IRefIdProperty OptimizationIdProperty=P<MsrFmeaOptMeasure>.RegisterRefId<double>(e => e.OptimizationId, ReferenceType.Parent); 
		/// <summary>
		/// 优化Id	 
		/// </summary>
		public override double OptimizationId { 
			// Non-nullable, so every measure belongs to an optimization. MsrFmeaOptMeasureDao
			// joins on this column to reach the element.
			get{return (double)GetRefId(OptimizationIdProperty);}
			set{SetRefId(OptimizationIdProperty,value);}
		}

		/// <summary>
		/// 优化属性
		/// </summary>
		public static readonly RefEntityProperty<MsrFmeaOptimization> OptimizationProperty=P<MsrFmeaOptMeasure>.RegisterRef<MsrFmeaOptimization>(e=>e.Optimization,OptimizationIdProperty);
		/// <summary>
		/// 优化
		/// </summary>
		public MsrFmeaOptimization Optimization { 
			// Resolved through OptimizationIdProperty, the Id property it was registered with.
			get{return GetRefEntity<MsrFmeaOptimization>(OptimizationProperty);}
			set{SetRefEntity(OptimizationProperty,value);}
		}

        
    }
}
