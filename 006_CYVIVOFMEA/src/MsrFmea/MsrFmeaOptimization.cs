/*
 * MSR-FMEA optimization entity built on OptimizationCore. It belongs to an element through a
 * Parent reference, points to a failure and a risk action, and owns its measures as a lazily
 * loaded list. Most other members are read-only view properties that read through these
 * references. They give the failure's description as the cause and the risk action's AP level.
 * Climbing ParentFailure links, they give the failure mode, the effect, and the element names for
 * the next, focus and upper levels. MsrFmeaOptimizationDao loads these with LoadWithViewProperty.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// MSR-FMEA优化的实体类 
    /// </summary>
    [Serializable]
	[Label("MSR-FMEA优化")]
	[ChildEntity]
    public class MsrFmeaOptimization:OptimizationCore
    {
		/// <summary>
		/// FMEA_MSR优化措施列表属性
		/// </summary>
		public static readonly ListProperty<EntityList<MsrFmeaOptMeasure>> MeasureListProperty=P<MsrFmeaOptimization>.RegisterList<EntityList<MsrFmeaOptMeasure>>(e => e.MeasureList); 
		/// <summary>
		/// FMEA_MSR优化措施列表 
		/// </summary>
		public EntityList<MsrFmeaOptMeasure> MeasureList{
			// GetLazyList loads the child measures on demand. There is no setter, so callers
			// change the list's contents rather than replace the list.
			get{return GetLazyList(MeasureListProperty);}
		}

		/// <summary>
		/// 失效Id属性
		/// </summary>
		[Label("失效")]
		public static readonly IRefIdProperty FailureIdProperty=P<MsrFmeaOptimization>.RegisterRefId<double>(e => e.FailureId, ReferenceType.Normal); 
		/// <summary>
		/// 失效Id	 
		/// </summary>
		public override double FailureId { 
			// Non-nullable, so each optimization must reference a failure. FailureReason,
			// FailureMode, FailureInfluence and the three element-name views all start from this
			// reference.
			get{return (double)GetRefId(FailureIdProperty);}
			set{SetRefId(FailureIdProperty,value);}
		}

		/// <summary>
		/// 失效属性
		/// </summary>
		public static readonly RefEntityProperty<MsrFmeaFailure> FailureProperty=P<MsrFmeaOptimization>.RegisterRef<MsrFmeaFailure>(e=>e.Failure,FailureIdProperty);
		/// <summary>
		/// 失效
		/// </summary>
		public MsrFmeaFailure Failure { 
			get{return GetRefEntity<MsrFmeaFailure>(FailureProperty);}
			set{SetRefEntity(FailureProperty,value);}
		}

		/// <summary>
		/// 风险分析发生度Id属性
		/// </summary>
		[Label("风险分析发生度")]
		public static readonly IRefIdProperty RiskActionIdProperty=P<MsrFmeaOptimization>.RegisterRefId<double>(e => e.RiskActionId, ReferenceType.Normal); 
		/// <summary>
		/// 风险分析发生度Id	 
		/// </summary>
		public override double RiskActionId { 
			// Non-nullable like FailureId. The referenced risk action's ApLevel is what the AP
			// view property reads.
			get{return (double)GetRefId(RiskActionIdProperty);}
			set{SetRefId(RiskActionIdProperty,value);}
		}

		/// <summary>
		/// 风险分析发生度属性
		/// </summary>
		public static readonly RefEntityProperty<MsrFmeaRiskAction> RiskActionProperty=P<MsrFmeaOptimization>.RegisterRef<MsrFmeaRiskAction>(e=>e.RiskAction,RiskActionIdProperty);
		/// <summary>
		/// 风险分析发生度
		/// </summary>
		public MsrFmeaRiskAction RiskAction { 
			get{return GetRefEntity<MsrFmeaRiskAction>(RiskActionProperty);}
			set{SetRefEntity(RiskActionProperty,value);}
		}

		/// <summary>
		/// FMEA元素Id属性
		/// </summary>
		[Label("FMEA元素")]
		public static readonly IRefIdProperty MsrFmeaElementIdProperty=P<MsrFmeaOptimization>.RegisterRefId<double>(e => e.MsrFmeaElementId, ReferenceType.Parent); 
		/// <summary>
		/// FMEA元素Id	 
		/// </summary>
		public double MsrFmeaElementId { 
			// Parent reference to the owning element. MsrFmeaOptimizationDao.GetListByFmeaId
			// filters on this column.
			get{return (double)GetRefId(MsrFmeaElementIdProperty);}
			set{SetRefId(MsrFmeaElementIdProperty,value);}
		}

		/// <summary>
		/// FMEA元素属性
		/// </summary>
		public static readonly RefEntityProperty<MsrFmeaElement> MsrFmeaElementProperty=P<MsrFmeaOptimization>.RegisterRef<MsrFmeaElement>(e=>e.MsrFmeaElement,MsrFmeaElementIdProperty);
		/// <summary>
		/// FMEA元素
		/// </summary>
		public MsrFmeaElement MsrFmeaElement { 
			get{return GetRefEntity<MsrFmeaElement>(MsrFmeaElementProperty);}
			set{SetRefEntity(MsrFmeaElementProperty,value);}
		}


		/// <summary>
		/// 失效原因属性
		/// </summary>
		[Label("失效原因")]
		public static readonly Property<string> FailureReasonProperty=P<MsrFmeaOptimization>.RegisterView<string>(e => e.FailureReason,p=>p.Failure.Description); 
		/// <summary>
		/// 失效原因 
		/// </summary>
		public override string FailureReason { 
			// Overrides the base property with a view of Failure.Description and has no setter, so
			// here the cause text always comes from the failure.
			get{return GetProperty(FailureReasonProperty);}
		}
		/// <summary>
		/// AP属性
		/// </summary>
		[Label("AP")]
		public static readonly Property<ApLevel> APProperty=P<MsrFmeaOptimization>.RegisterView<ApLevel>(e => e.AP,p=>p.RiskAction.ApLevel); 
		/// <summary>
		/// AP 
		/// </summary>
		public ApLevel AP { 
			// Read-only view of RiskAction.ApLevel, registered on APProperty.
			get{return GetProperty(APProperty);}
		}
		/// <summary>
		/// 失效模式属性
		/// </summary>
		[Label("失效模式")]
		public static readonly Property<string> FailureModeProperty=P<MsrFmeaOptimization>.RegisterView<string>(e => e.FailureMode,p=>p.Failure.ParentFailure.Description); 
		/// <summary>
		/// 失效模式 
		/// </summary>
		public string FailureMode { 
			// Reads one level up from the failure. Example: cause failure C has parent mode M, and
			// M has parent effect E. This gives FailureReason C, FailureMode M and
			// FailureInfluence E.
			get{return GetProperty(FailureModeProperty);}
		}
		/// <summary>
		/// 失效影响属性
		/// </summary>
		[Label("失效影响")]
		public static readonly Property<string> FailureInfluenceProperty=P<MsrFmeaOptimization>.RegisterView<string>(e => e.FailureInfluence,p=>p.Failure.ParentFailure.ParentFailure.Description); 
		/// <summary>
		/// 失效影响 
		/// </summary>
		public string FailureInfluence { 
			// Reads two levels up, Failure.ParentFailure.ParentFailure.Description, which is E in
			// the example above.
			get{return GetProperty(FailureInfluenceProperty);}
		}
		/// <summary>
		/// 上一层级属性
		/// </summary>
		[Label("上一层级")]
		public static readonly Property<string> ParentElementProperty=P<MsrFmeaOptimization>.RegisterView<string>(e => e.ParentElement,p=>p.Failure.ParentFailure.ParentFailure.MsrFmeaElement.Name); 
		/// <summary>
		/// 上一层级 
		/// </summary>
		public string ParentElement { 
			// Name of the element that owns the effect-level failure, two ParentFailure steps
			// above Failure; in the example, this is E's element.
			get{return GetProperty(ParentElementProperty);}
		}
		/// <summary>
		/// 项目（聚焦元素）属性
		/// </summary>
		[Label("项目（聚焦元素）")]
		public static readonly Property<string> FocusElementProperty=P<MsrFmeaOptimization>.RegisterView<string>(e => e.FocusElement,p=>p.Failure.ParentFailure.MsrFmeaElement.Name); 
		/// <summary>
		/// 项目（聚焦元素） 
		/// </summary>
		public string FocusElement { 
			// Name of the element that owns the mode-level failure, one step above Failure; in the
			// example, this is M's element.
			get{return GetProperty(FocusElementProperty);}
		}
		/// <summary>
		/// 下一层级属性
		/// </summary>
		[Label("下一层级")]
		public static readonly Property<string> ChildElementProperty=P<MsrFmeaOptimization>.RegisterView<string>(e => e.ChildElement,p=>p.Failure.MsrFmeaElement.Name); 
		/// <summary>
		/// 下一层级 
		/// </summary>
		public string ChildElement { 
			// Name of the element that owns the cause failure itself. Together, the three element
			// views run from cause to effect as next level, focus and upper level.
			get{return GetProperty(ChildElementProperty);}
		}
        
    }
}
