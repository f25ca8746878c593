/*
 * Defines the DFMEA element as a root entity with two writable values, five lazily loaded child
 * lists and a set of read-only view properties. The child lists cover features, failures,
 * severities, optimizations, and functions and requirements. They are fetched through GetLazyList,
 * or in bulk when DesignFmeaElementDao eager-loads them. The view properties hold no data of their
 * own: each is registered with a path such as FmeaElement.Name or FmeaRangePlan.Item.Code. Each
 * DesignFmeaElementDao query requests them with LoadWithViewProperty. Condition queries on this
 * type go through DesignFmeaElementCriteria, and DesignFmeaElementConfig decides which properties
 * reach the FMEA_DSN_ELM table.
 */
using System;
using CYVIVO.FMEA.Standards;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.FMEA.Core;
using CYVIVO.Common;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Core.FailureCore;

namespace CYVIVO.FMEA.DesignFmea
{
    /// <summary>
    /// DFMEA元素
    /// </summary>
    [Serializable]
    [DisplayMember("Name")]
    [Label("DFMEA元素")]
    [RootEntity]
    [ConditionQueryType(typeof(DesignFmeaElementCriteria))]
    public class DesignFmeaElement : FmeaElementAnalyseBase
    {
        /// <summary>
        /// 是否产品Bom
        /// </summary>
        [Label("是否产品Bom")]
        public static readonly Property<bool> IsProductBomProperty = P<DesignFmeaElement>.Register(e => e.IsProductBom);

        /// <summary>
        /// 是否产品Bom
        /// </summary>
        public bool IsProductBom
        {
            // The value is read and written through the registered IsProductBomProperty rather
            // than a backing field, so the framework's property store holds it and the table
            // mapping in DesignFmeaElementConfig includes it.
            get { return this.GetProperty(IsProductBomProperty); }
            set { this.SetProperty(IsProductBomProperty, value); }
        }

        /// <summary>
        /// 功能
        /// </summary>
        public static readonly ListProperty<EntityList<DesignFmeaFeature>> FeatureListProperty = P<DesignFmeaElement>.RegisterList(e => e.FeatureList);
        /// <summary>
        /// GetLazyList fetches the children through the framework on demand;
        /// DesignFmeaElementDao.GetExperienceList eager-loads this list together with FunctionList,
        /// FailureList and SeverityList instead.
        /// </summary>
        public EntityList<DesignFmeaFeature> FeatureList { get { return GetLazyList(FeatureListProperty); } }

 /// <summary>
        /// 失效
        /// </summary>
        public static readonly ListProperty<EntityList<DesignFmeaFailure>> FailureListProperty = P<DesignFmeaElement>.RegisterList(e => e.FailureList);
        /// <summary>
        /// Each DesignFmeaFailure in this list points back to its element through its Parent-type
        /// DesignFmeaElementId reference.
        /// </summary>
        public EntityList<DesignFmeaFailure> FailureList { get { return GetLazyList(FailureListProperty); } }

/// <summary>
        /// 风险
        /// </summary>
        public static readonly ListProperty<EntityList<DesignFmeaRiskSeverity>> SeverityListProperty = P<DesignFmeaElement>.RegisterList(e => e.SeverityList);
        /// <summary>
        /// GetExperienceList eager-loads this list and also each severity's ActionList in the same
        /// call.
        /// </summary>
        public EntityList<DesignFmeaRiskSeverity> SeverityList { get { return GetLazyList(SeverityListProperty); } }

/// <summary>
        /// 优化
        /// </summary>
        public static readonly ListProperty<EntityList<DesignFmeaOptimization>> OptimizationListProperty = P<DesignFmeaElement>.RegisterList(e => e.OptimizationList);
        /// <summary>
        /// OptimizationList is not in GetExperienceList's eager-load set, so callers of that method
        /// reach it through this lazy getter.
        /// </summary>
        public EntityList<DesignFmeaOptimization> OptimizationList { get { return GetLazyList(OptimizationListProperty); } }


        /// <summary>
        /// 团队成员
        /// </summary>
        [Label("团队成员")]
        public static readonly Property<string> JoinMemberNamesProperty = P<DesignFmeaElement>.Register(e => e.JoinMemberNames);
        /// <summary>
        /// JoinMemberNames is passed to MapAllPropertiesExcept in DesignFmeaElementConfig, so it
        /// has no column in FMEA_DSN_ELM and a value set here is not stored with the row.
        /// </summary>
        public string JoinMemberNames
        {
            get { return GetProperty(JoinMemberNamesProperty); }
            set { this.SetProperty(JoinMemberNamesProperty, value); }
        }

  /// <summary>
        /// 功能及要求
        /// </summary>
        public static readonly ListProperty<EntityList<DesignFmeaFunction>> FunctionListProperty = P<DesignFmeaElement>.RegisterList(e => e.FunctionList);
        public EntityList<DesignFmeaFunction> FunctionList { get { return GetLazyList(FunctionListProperty); } }


        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")] 
        public new static readonly Property<string> ElementCodeProperty = P<DesignFmeaElement>.RegisterView(e => e.ElementCode, p => p.FmeaElement.Code);
        /// <summary>
        /// This read-only view takes its value from the path FmeaElement.Code. It is declared with
        /// new and its own registration on DesignFmeaElement, and the DAO methods request it
        /// through LoadWithViewProperty.
        /// </summary>
        public new string ElementCode { get { return GetProperty(ElementCodeProperty); } }


        /// <summary>
        /// 项目
        /// </summary>
        [Label("项目")]
        public new static readonly Property<string> ElementNameProperty = P<DesignFmeaElement>.RegisterView(e => e.ElementName, p => p.FmeaElement.Name);
        public new string ElementName { get { return GetProperty(ElementNameProperty); } }


        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public new static readonly Property<string> ItemCodeProperty = P<DesignFmeaElement>.RegisterView(e => e.ItemCode, p => p.FmeaRangePlan.Item.Code);
        /// <summary>
        /// The path has two hops: from FmeaRangePlan to its Item, then to that item's Code.
        /// </summary>
        public new string ItemCode { get { return GetProperty(ItemCodeProperty); } }


        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public new static readonly Property<string> ItemNameProperty = P<DesignFmeaElement>.RegisterView(e => e.ItemName, p => p.FmeaRangePlan.Item.Name);
        public new string ItemName { get { return GetProperty(ItemNameProperty); } }


        /// <summary>
        /// 产品BOM
        /// </summary>
        [Label("产品BOM")]
        public new static readonly Property<double?> ProductBomIdProperty = P<DesignFmeaElement>.RegisterView(e => e.ProductBomId, p => p.FmeaRangePlan.ProductBom.Id);
        /// <summary>
        /// The view carries FmeaRangePlan.ProductBom.Id as double?, the same nullable id type used
        /// by the criteria's reference ids.
        /// </summary>
        public new double? ProductBomId { get { return GetProperty(ProductBomIdProperty); } }


        /// <summary>
        /// 风险评估标准
        /// </summary>
        [Label("风险评估标准")]
        public new static readonly Property<string> FmeaStandardNameProperty = P<DesignFmeaElement>.RegisterView(e => e.FmeaStandardName, p => p.FmeaRangePlan.FmeaStandard.Name);
        public new string FmeaStandardName { get { return GetProperty(FmeaStandardNameProperty); } }

        /// <summary>
        /// 参考项目
        /// </summary>
        [Label("参考项目")]
        public new static readonly Property<string> ReferencesElementNameProperty = P<DesignFmeaElement>.RegisterView(e => e.ReferencesElementName, p => p.FmeaElement.ReferencesElement.Name);
        public new string ReferencesElementName { get { return GetProperty(ReferencesElementNameProperty); } }

        /// <summary>
        /// 责任人
        /// </summary>
        [Label("责任人")]
        public new static readonly Property<string> ResponsiblePersonProperty = P<DesignFmeaElement>.RegisterView(e => e.ResponsiblePerson, p => p.FmeaRangePlan.ResponsiblePerson.Name);
        public new string ResponsiblePerson { get { return GetProperty(ResponsiblePersonProperty); } }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public new static readonly Property<string> PlanBeginTimeProperty = P<DesignFmeaElement>.RegisterView(e => e.PlanBeginTime, p => p.FmeaElement.ElementPlanBeginTime);
        /// <summary>
        /// The value is exposed as a string because the view is registered as
        /// Property&lt;string&gt; over FmeaElement.ElementPlanBeginTime; this class does no date
        /// conversion.
        /// </summary>
        public new string PlanBeginTime { get { return GetProperty(PlanBeginTimeProperty); } }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label("计划结束时间")]
        public new static readonly Property<string> PlanEndTimeProperty = P<DesignFmeaElement>.RegisterView(e => e.PlanEndTime, p => p.FmeaElement.ElementPlanEndTime);
        public new string PlanEndTime { get { return GetProperty(PlanEndTimeProperty); } }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public new static readonly Property<FmeaElementStatus> ElementStatusProperty = P<DesignFmeaElement>.RegisterView(e => e.ElementStatus, p => p.FmeaElement.ElementStatus);
        /// <summary>
        /// This view is non-nullable here, while DesignFmeaElementCriteria declares its
        /// ElementStatus filter as FmeaElementStatus?.
        /// </summary>
        public new FmeaElementStatus ElementStatus { get { return GetProperty(ElementStatusProperty); } }

    }
}
