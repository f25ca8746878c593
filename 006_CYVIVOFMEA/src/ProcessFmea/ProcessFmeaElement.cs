/*
 * Defines the root PFMEA element, derived from FmeaElementAnalyseBase. It owns six child lists:
 * process steps, features, functions, failures, optimizations and risk severities. ProcessStepId
 * is the only stored scalar declared here. Every other scalar is a read-only view that follows the
 * FmeaElement or FmeaRangePlan references to show codes, names, the product, the standard, the
 * responsible person, routing, plan dates and status. ProcessDetailHandle loads an element by id
 * and reads its DetailList to seed the import duplicate check.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// PFMEA元素表
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("PFMEA元素")]
    public class ProcessFmeaElement : FmeaElementAnalyseBase
    {
        /// <summary>
        /// The ProcessFmeaDetail rows in this list point back to the element through their
        /// Parent-type ProcessFmeaElementId reference.
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessFmeaDetail>> DetailListProperty =
            P<ProcessFmeaElement>.RegisterList<EntityList<ProcessFmeaDetail>>(e => e.DetailList);
        /// <summary>
        /// 详情
        /// </summary>
        public EntityList<ProcessFmeaDetail> DetailList
        {
            // The property has only a getter and the list comes from GetLazyList, so callers
            // change its contents but cannot replace the list itself.
            get { return GetLazyList(DetailListProperty); }
        }

        /// <summary>
        /// Each of the other child lists follows the same pattern as DetailList: a static
        /// ListProperty registration plus a getter-only property that returns GetLazyList.
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessFmeaFeature>> FeatureListProperty =
            P<ProcessFmeaElement>.RegisterList<EntityList<ProcessFmeaFeature>>(e => e.FeatureList);
        /// <summary>
        /// 过程特性
        /// </summary>
        public EntityList<ProcessFmeaFeature> FeatureList
        {
            get { return GetLazyList(FeatureListProperty); }
        }

        public static readonly ListProperty<EntityList<ProcessFmeaFunction>> FunctionListProperty =
            P<ProcessFmeaElement>.RegisterList<EntityList<ProcessFmeaFunction>>(e => e.FunctionList);
        /// <summary>
        /// 功能
        /// </summary>
        public EntityList<ProcessFmeaFunction> FunctionList
        {
            get { return GetLazyList(FunctionListProperty); }
        }

        public static readonly ListProperty<EntityList<ProcessFmeaFailure>> FailureListProperty =
            P<ProcessFmeaElement>.RegisterList<EntityList<ProcessFmeaFailure>>(e => e.FailureList);
        /// <summary>
        /// 失效
        /// </summary>
        public EntityList<ProcessFmeaFailure> FailureList
        {
            get { return GetLazyList(FailureListProperty); }
        }

        public static readonly ListProperty<EntityList<ProcessFmeaOptimization>> OptimizationListProperty =
            P<ProcessFmeaElement>.RegisterList<EntityList<ProcessFmeaOptimization>>(e => e.OptimizationList);
        /// <summary>
        /// 优化
        /// </summary>
        public EntityList<ProcessFmeaOptimization> OptimizationList
        {
            get { return GetLazyList(OptimizationListProperty); }
        }

        /// <summary>
        /// Holds the risk severity rows of the element, labelled as risk levels.
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessFmeaRiskSeverity>> SeverityListProperty =
            P<ProcessFmeaElement>.RegisterList<EntityList<ProcessFmeaRiskSeverity>>(e => e.SeverityList);
        /// <summary>
        /// 风险级别
        /// </summary>
        public EntityList<ProcessFmeaRiskSeverity> SeverityList
        {
            get { return GetLazyList(SeverityListProperty); }
        }

        /// <summary>
        /// 当前节点对应过程步骤
        /// </summary>
        [Label("当前节点对应过程步骤")] 
        public static readonly Property<double?> ProcessStepIdProperty =
            P<ProcessFmeaElement>.Register(e => e.ProcessStepId);
        /// <summary>
        /// 当前节点对应过程步骤
        /// </summary>
        public double? ProcessStepId
        {
            // Unlike the view properties below, this value is registered with plain Register, so
            // it can be written. It is not a reference, so no step entity is resolved from it
            // here.
            get { return this.GetProperty(ProcessStepIdProperty); }
            set { this.SetProperty(ProcessStepIdProperty, value); }
        }

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> ElementCodeProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.ElementCode, p => p.FmeaElement.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string ElementCode
        {
            // Registered with RegisterView on the path FmeaElement.Code and has no setter. The
            // value is read through that path and cannot be assigned on this entity.
            get { return this.GetProperty(ElementCodeProperty); }
        }


        /// <summary>
        /// 项目
        /// </summary>
        [Label("项目")]
        public static readonly Property<string> ElementNameProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.ElementName, p => p.FmeaElement.Name);
        /// <summary>
        /// 项目
        /// </summary>
        public string ElementName
        {
            // Uses the same FmeaElement path as ElementCode but reads the Name.
            get { return this.GetProperty(ElementNameProperty); }
        }

        /// <summary>
        /// 产品ID
        /// </summary>
        [Label("产品Id")]
        public static readonly Property<double> ItemIdProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.ItemId, p => p.FmeaRangePlan.Item.Id);
        /// <summary>
        /// 产品ID
        /// </summary>
        public double ItemId
        {
            // Follows two references, FmeaRangePlan and then Item. The type is a non-nullable
            // double, unlike the nullable ProcessStepId.
            get { return this.GetProperty(ItemIdProperty); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.ItemCode, p => p.FmeaRangePlan.Item.Code);
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ItemCode
        {
            // Reads the code of the same Item that ItemId reaches, and ItemName reads that Item's
            // name.
            get { return this.GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.ItemName, p => p.FmeaRangePlan.Item.Name);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 风险评估标准
        /// </summary>
        [Label("风险评估标准")]
        public static readonly Property<string> FmeaStandardNameProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.FmeaStandardName, p => p.FmeaRangePlan.FmeaStandard.Name);
        /// <summary>
        /// 风险评估标准
        /// </summary>
        public string FmeaStandardName
        {
            // Gives the name of the FmeaStandard that the range plan refers to, labelled as the
            // risk assessment standard.
            get { return this.GetProperty(FmeaStandardNameProperty); }
        }

        /// <summary>
        /// 参考项目
        /// </summary>
        [Label("参考项目")]
        public static readonly Property<string> ReferencesElementNameProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.ReferencesElementName, p => p.FmeaElement.ReferencesElement.Name);
        /// <summary>
        /// 参考项目
        /// </summary>
        public string ReferencesElementName
        {
            // Goes one level further, through FmeaElement.ReferencesElement, to read the name of
            // the element used as reference.
            get { return this.GetProperty(ReferencesElementNameProperty); }
        }
        
        /// <summary>
        /// 责任人
        /// </summary>
        [Label("责任人")]
        public static readonly Property<string> ResponsiblePersonProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.ResponsiblePerson, p => p.FmeaRangePlan.ResponsiblePerson.Name);
        /// <summary>
        /// 责任人
        /// </summary>
        public string ResponsiblePerson
        {
            // Returns the responsible person's Name taken from the range plan, not the person's
            // id.
            get { return this.GetProperty(ResponsiblePersonProperty); }
        }
        

        /// <summary>
        /// 工艺路线版本
        /// </summary>
        [Label("工艺路线版本")]
        public static readonly Property<string> RoutingVersionIdProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.RoutingVersionId, p => p.FmeaRangePlan.RoutingVersionId);
        /// <summary>
        /// 工艺路线版本
        /// </summary>
        public string RoutingVersionId
        {
            // The routing version and the routing come straight from FmeaRangePlan fields, and
            // both are typed as strings.
            get { return this.GetProperty(RoutingVersionIdProperty); }
        }

        /// <summary>
        /// 工艺路线
        /// </summary>
        [Label("工艺路线")]
        public static readonly Property<string> RoutingIdProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.RoutingId, p => p.FmeaRangePlan.RoutingId);
        /// <summary>
        /// 工艺路线
        /// </summary>
        public string RoutingId
        {
            get { return this.GetProperty(RoutingIdProperty); }
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<string> PlanBeginTimeProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.PlanBeginTime, p => p.FmeaElement.ElementPlanBeginTime);
        /// <summary>
        /// 计划开始时间
        /// </summary>
        public string PlanBeginTime
        {
            // The plan begin and end values come from the FmeaElement's own plan fields and are
            // typed as strings here, not as dates.
            get { return this.GetProperty(PlanBeginTimeProperty); }
        }

        /// <summary>
        /// 计划完成时间
        /// </summary>
        [Label("计划结束时间")]
        public static readonly Property<string> PlanEndTimeProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.PlanEndTime, p => p.FmeaElement.ElementPlanEndTime);
        /// <summary>
        /// 计划完成时间
        /// </summary>
        public string PlanEndTime
        {
            get { return this.GetProperty(PlanEndTimeProperty); }
        }
        
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<FmeaRangePlans.FmeaElementStatus> ElementStatusProperty =
            P<ProcessFmeaElement>.RegisterView(e => e.ElementStatus, p => p.FmeaElement.ElementStatus);
        /// <summary>
        /// 状态
        /// </summary>
        public FmeaRangePlans.FmeaElementStatus ElementStatus
        {
            // Copies FmeaElement.ElementStatus, typed as the FmeaRangePlans.FmeaElementStatus
            // enum.
            get { return this.GetProperty(ElementStatusProperty); }
        }
        
    }
}
