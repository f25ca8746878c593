/*
 * Describes an MSR FMEA analysis element: a root entity that owns six child lists (functions, risk
 * equipment details, features, failures, optimizations and risk severities). Its read-only view
 * properties take codes, names, plan times, the standard, the responsible person and the status
 * from the linked FMEA element and range plan. The config maps it to FMEA_MSR_ELEMENT with tree
 * support, which supplies the TreePId and Index values that MsrFmeaElementDao filters and sorts
 * on. Every query in that DAO passes LoadWithViewProperty, so elements fetched there carry the
 * view values.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.MsrFmea
{
	/// <summary>
	/// Stored fields such as FmeaElementId, TreePId and the FmeaElement and FmeaRangePlan
	/// references are inherited rather than declared here.
	/// </summary>
	[RootEntity]
	[Serializable]
	[DisplayMember("Name")]
	[Label("FMEA-MSR元素")]
	public class MsrFmeaElement : FmeaElementAnalyseBase
	{
		#region 属性定义

		/// <summary>
		/// 功能
		/// </summary>
		public static readonly ListProperty<EntityList<MsrFmeaFunction>> FunctionListProperty = P<MsrFmeaElement>.RegisterList<EntityList<MsrFmeaFunction>>(e => e.FunctionList);

		/// <summary>
		/// 功能
		/// </summary>
		public EntityList<MsrFmeaFunction> FunctionList
		{
			// Each list getter goes through GetLazyList with its registered ListProperty. Of the
			// DAO queries, only GetExperienceList requests lists up front, using LoadWith for
			// features, functions, failures and severities.
			get { return GetLazyList(FunctionListProperty); }
		}

		/// <summary>
		/// 风险设备
		/// </summary>
		public static readonly ListProperty<EntityList<MsrFmeaElementDetail>> DetailListProperty = P<MsrFmeaElement>.RegisterList<EntityList<MsrFmeaElementDetail>>(e => e.DetailList);

		/// <summary>
		/// 风险设备
		/// </summary>
		public EntityList<MsrFmeaElementDetail> DetailList
		{
			// Holds MsrFmeaElementDetail rows, each pointing back here through its required
			// MsrFmeaElementId.
			get { return GetLazyList(DetailListProperty); }
		}

		/// <summary>
		/// 特性
		/// </summary>
		public static readonly ListProperty<EntityList<MsrFmeaFeature>> FeatureListProperty = P<MsrFmeaElement>.RegisterList<EntityList<MsrFmeaFeature>>(e => e.FeatureList);

		/// <summary>
		/// 特性
		/// </summary>
		public EntityList<MsrFmeaFeature> FeatureList
		{
			get { return GetLazyList(FeatureListProperty); }
		}

		/// <summary>
		/// 失效
		/// </summary>
		public static readonly ListProperty<EntityList<MsrFmeaFailure>> FailureListProperty = P<MsrFmeaElement>.RegisterList<EntityList<MsrFmeaFailure>>(e => e.FailureList);

		/// <summary>
		/// 失效
		/// </summary>
		public EntityList<MsrFmeaFailure> FailureList
		{
			get { return GetLazyList(FailureListProperty); }
		}
        /// <summary>
        /// 优化
        /// </summary>
        public static readonly ListProperty<EntityList<MsrFmeaOptimization>> OptimizationListProperty = P<MsrFmeaElement>.RegisterList<EntityList<MsrFmeaOptimization>>(e => e.OptimizationList);

		/// <summary>
		/// 优化
		/// </summary>
		public EntityList<MsrFmeaOptimization> OptimizationList
		{
			get { return GetLazyList(OptimizationListProperty); }
		}
        /// <summary>
        /// 风险评估
        /// </summary>
        public static readonly ListProperty<EntityList<MsrFmeaRiskSeverity>> SeverityListProperty = P<MsrFmeaElement>.RegisterList<EntityList<MsrFmeaRiskSeverity>>(e => e.SeverityList);

		/// <summary>
		/// 风险评估
		/// </summary>
		public EntityList<MsrFmeaRiskSeverity> SeverityList
		{
			// Each severity row carries its own ActionList, which GetExperienceList loads one
			// level deeper through MsrFmeaRiskSeverity.ActionListProperty.
			get { return GetLazyList(SeverityListProperty); }
		}

		/// <summary>
		/// 元素编码
		/// </summary>
		[Label("编码")]
		public static readonly Property<string> ElementCodeProperty = P<MsrFmeaElement>.RegisterView<string>(e => e.ElementCode, p => p.FmeaElement.Code);

		/// <summary>
		/// 元素编码
		/// </summary>
		public string ElementCode
		{
			// The value is defined by the path FmeaElement.Code and mirrors the linked FMEA
			// element, so there is no setter.
			get { return GetProperty(ElementCodeProperty); }
		}

		/// <summary>
		/// 元素名称
		/// </summary>
		[Label("项目")]
		public static readonly Property<string> ElementNameProperty = P<MsrFmeaElement>.RegisterView<string>(e => e.ElementName, p => p.FmeaElement.Name);

		/// <summary>
		/// 元素名称
		/// </summary>
		public string ElementName
		{
			get { return GetProperty(ElementNameProperty); }
		}

		/// <summary>
		/// 产品编码
		/// </summary>
		[Label("产品编码")]
		public static readonly Property<string> ItemCodeProperty = P<MsrFmeaElement>.RegisterView<string>(e => e.ItemCode, p => p.FmeaRangePlan.Item.Code);

		/// <summary>
		/// 产品编码
		/// </summary>
		public string ItemCode
		{
			// Uses a two-step path, from the range plan to its Item, so both item values depend on
			// the range plan having an item.
			get { return GetProperty(ItemCodeProperty); }
		}

		/// <summary>
		/// 产品名称
		/// </summary>
		[Label("产品名称")]
		public static readonly Property<string> ItemNameProperty = P<MsrFmeaElement>.RegisterView<string>(e => e.ItemName, p => p.FmeaRangePlan.Item.Name);

		/// <summary>
		/// 产品名称
		/// </summary>
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}

		/// <summary>
		/// 请参阅标准
		/// </summary>
		[Label("风险评估标准")]
		public static readonly Property<string> FmeaStandardNameProperty = P<MsrFmeaElement>.RegisterView<string>(e => e.FmeaStandardName, p => p.FmeaRangePlan.FmeaStandard.Name);

		/// <summary>
		/// 请参阅标准
		/// </summary>
		public string FmeaStandardName
		{
			// Shown as the risk assessment standard, which is the name of the FmeaStandard
			// attached to the range plan.
			get { return GetProperty(FmeaStandardNameProperty); }
		}

		/// <summary>
		/// 现参考项目
		/// </summary>
		[Label("参考项目")]
		public static readonly Property<string> ReferencesElementNameProperty = P<MsrFmeaElement>.RegisterView<string>(e => e.ReferencesElementName, p => p.FmeaElement.ReferencesElement.Name);

		/// <summary>
		/// 现参考项目
		/// </summary>
		public string ReferencesElementName
		{
			// Goes three references deep, from the FMEA element to the element it references, and
			// yields that element's name.
			get { return GetProperty(ReferencesElementNameProperty); }
		}

		/// <summary>
		/// 责任人
		/// </summary>
		[Label("责任人")]
		public static readonly Property<string> ResponsiblePersonProperty = P<MsrFmeaElement>.RegisterView<string>(e => e.ResponsiblePerson, p => p.FmeaRangePlan.ResponsiblePerson.Name);

		/// <summary>
		/// 责任人
		/// </summary>
		public string ResponsiblePerson
		{
			get { return GetProperty(ResponsiblePersonProperty); }
		}

		/// <summary>
		/// 计划开始时间
		/// </summary>
		[Label("计划开始时间")]
		public static readonly Property<string> PlanBeginTimeProperty = P<MsrFmeaElement>.RegisterView<string>(e => e.PlanBeginTime, p => p.FmeaElement.ElementPlanBeginTime);

		/// <summary>
		/// 计划开始时间
		/// </summary>
		public string PlanBeginTime
		{
			// Typed as string and read from ElementPlanBeginTime on the FMEA element. PlanEndTime
			// follows the same path with ElementPlanEndTime.
			get { return GetProperty(PlanBeginTimeProperty); }
		}

		/// <summary>
		/// 计划结束时间
		/// </summary>
		[Label("计划结束时间")]
		public static readonly Property<string> PlanEndTimeProperty = P<MsrFmeaElement>.RegisterView<string>(e => e.PlanEndTime, p => p.FmeaElement.ElementPlanEndTime);

		/// <summary>
		/// 计划结束时间
		/// </summary>
		public string PlanEndTime
		{
			get { return GetProperty(PlanEndTimeProperty); }
		}

		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<FmeaElementStatus> ElementStatusProperty = P<MsrFmeaElement>.RegisterView<FmeaElementStatus>(e => e.ElementStatus,p=>p.FmeaElement.ElementStatus);

		/// <summary>
		/// 状态
		/// </summary>
		public FmeaElementStatus ElementStatus
		{
			// The FmeaElementStatus comes from the linked FMEA element, so a status change belongs
			// on that element.
			get { return GetProperty(ElementStatusProperty); }
		}
        #endregion
    }

    internal class MsrFmeaElementConfig : EntityConfig<MsrFmeaElement>
    {
        protected override void ConfigMeta()
		{
			// Every property is mapped to FMEA_MSR_ELEMENT except SelectNodeProperty, which is
			// left out of the table mapping.
			Meta.MapTable("FMEA_MSR_ELEMENT")
                    .MapAllPropertiesExcept(MsrFmeaElement.SelectNodeProperty);

            // MsrFmeaElementDetail also enables phantoms, so parent and detail rows share this
            // behaviour.
            Meta.EnablePhantoms();
            // The DAO's TreePId filters and Index ordering rely on this tree support.
            Meta.SupportTree();
		}
    }
}
