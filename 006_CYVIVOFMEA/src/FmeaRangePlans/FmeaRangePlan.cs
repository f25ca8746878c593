/*
 * Declares FmeaRangePlan, a root entity whose fields are registered managed properties read and
 * written through GetProperty and SetProperty rather than backing fields. Product, product BOM,
 * responsible person, risk standard, routing and routing version are each held as a weak id
 * property paired with a reference property built on that id. Read-only view properties expose
 * names and codes taken through those references, and the child FmeaElement list is reached
 * through ElementList. The two EntityWithConfig attributes register the code rule config and
 * sender config that FmeaElementStagePlanService reads with typeof(FmeaRangePlan).
 * FmeaPlanElementCriteria carries element filters and hands itself to FmeaElementService to fetch
 * matching elements.
 */
using System;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Standards;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Routings;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Resources;
using CYVIVO.FMEA.FmeaRangePlans.Configs;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// <summary xml:space="preserve">
    /// FMEA范围及计划
    /// </summary>
    /// </summary>
    [RootEntity, Serializable, CriteriaQuery]

    [EntityWithConfig(typeof(NoConfig), "聚焦元素编码配置项", "聚焦元素编码配置规则")]
    [EntityWithConfig(typeof(FmeaRangePlanSenderConfig))]
    [Label("FMEA范围及计划")]
    public class FmeaRangePlan : DataEntity
    {
        /// <summary>
        /// Child FmeaElement rows belong to the plan through this list property. It has no setter,
        /// so callers work with the list it returns.
        /// </summary>
        public static readonly ListProperty<EntityList<FmeaElement>> ElementListProperty = P<FmeaRangePlan>.RegisterList(e => e.ElementList);
        /// <summary>
        /// Obtained through GetLazyList rather than through a field stored on the plan.
        /// </summary>
        public EntityList<FmeaElement> ElementList { get { return GetLazyList(ElementListProperty); } }


        /// <summary>
        /// <summary xml:space="preserve">
        /// 保密级别
        /// </summary>
        /// </summary>
        [Label("保密级别")]
        public static readonly Property<SecurityLevel> SecurityLevelProperty = P<FmeaRangePlan>.Register(e => e.SecurityLevel);
        /// <summary>
        /// A non-nullable value stored through SecurityLevelProperty, with no default assigned in
        /// this class.
        /// </summary>
        public SecurityLevel SecurityLevel
        {
            get { return GetProperty(SecurityLevelProperty); }
            set { SetProperty(SecurityLevelProperty, value); }
        }


        /// <summary>
        /// <summary xml:space="preserve">
        /// 产品编号
        /// </summary>
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<FmeaRangePlan>.RegisterRefId(e => e.ItemId, ReferenceType.Weak);
        /// <summary>
        /// The product id is stored as a double, and Item below resolves the product entity from
        /// this same id.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Built on ItemIdProperty, so Item and ItemId describe one reference, with the entity
        /// resolved from the id.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<FmeaRangePlan>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 产品Bom Id
        /// </summary>
        [Label("产品Bom")]
        public static readonly IRefIdProperty ProductBomIdProperty = P<FmeaRangePlan>.RegisterRefId(e => e.ProductBomId, ReferenceType.Weak);
        /// <summary>
        /// The id is nullable, so a plan may have no BOM. It uses the same GetRefId and SetRefId
        /// pair as the non-nullable ids.
        /// </summary>
        public double? ProductBomId
        {
            get { return (double?)GetRefId(ProductBomIdProperty); }
            set { SetRefId(ProductBomIdProperty, value); }
        }

        /// <summary>
        /// Resolves the BOM from ProductBomId, and BomName below reads through this reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductBom> ProductBomProperty = P<FmeaRangePlan>.RegisterRef(e => e.ProductBom, ProductBomIdProperty);
        public ProductBom ProductBom
        {
            get { return GetRefEntity(ProductBomProperty); }
            set { SetRefEntity(ProductBomProperty, value); }
        }


        /// <summary>
        /// 责任人
        /// </summary>
        [Label("责任人")]
        public static readonly IRefIdProperty ResponsiblePersonIdProperty = P<FmeaRangePlan>.RegisterRefId(e => e.ResponsiblePersonId, ReferenceType.Weak);
        /// <summary>
        /// The responsible employee's id, from which ResponsiblePerson below resolves the record.
        /// </summary>
        public double ResponsiblePersonId
        {
            get { return (double)GetRefId(ResponsiblePersonIdProperty); }
            set { SetRefId(ResponsiblePersonIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> ResponsiblePersonProperty = P<FmeaRangePlan>.RegisterRef(e => e.ResponsiblePerson, ResponsiblePersonIdProperty);
        public CYVIVO.Resources.Employees.Employee ResponsiblePerson
        {
            get { return GetRefEntity(ResponsiblePersonProperty); }
            set { SetRefEntity(ResponsiblePersonProperty, value); }
        }


        /// <summary>
        /// 风险评估标准
        /// </summary>
        [Label("风险评估标准")]
        public static readonly IRefIdProperty FmeaStandardIdProperty = P<FmeaRangePlan>.RegisterRefId(e => e.FmeaStandardId, ReferenceType.Weak);
        /// <summary>
        /// Id of the risk assessment standard, on which FmeaStandard below is built.
        /// </summary>
        public double FmeaStandardId
        {
            get { return (double)GetRefId(FmeaStandardIdProperty); }
            set { SetRefId(FmeaStandardIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.FMEA.Standards.FmeaStandard> FmeaStandardProperty = P<FmeaRangePlan>.RegisterRef(e => e.FmeaStandard, FmeaStandardIdProperty);
        public CYVIVO.FMEA.Standards.FmeaStandard FmeaStandard
        {
            get { return GetRefEntity(FmeaStandardProperty); }
            set { SetRefEntity(FmeaStandardProperty, value); }
        }


        /// <summary>
        /// 产品工艺路线Id
        /// </summary>
        [Label("产品工艺路线")]
        public static readonly IRefIdProperty RoutingIdProperty = P<FmeaRangePlan>.RegisterRefId(e => e.RoutingId, ReferenceType.Weak);
        /// <summary>
        /// Nullable routing id, read and written with the nullable accessor pair GetRefNullableId
        /// and SetRefNullableId.
        /// </summary>
        public double? RoutingId
        {
            get { return (double?)GetRefNullableId(RoutingIdProperty); }
            set { SetRefNullableId(RoutingIdProperty, value); }
        }

        public static readonly RefEntityProperty<Routing> RoutingProperty = P<FmeaRangePlan>.RegisterRef(e => e.Routing, RoutingIdProperty);
        public Routing Routing
        {
            get { return GetRefEntity(RoutingProperty); }
            set { SetRefEntity(RoutingProperty, value); }
        }


        /// <summary>
        /// 工艺路线版本
        /// </summary>
        [Label("工艺路线版本")]
        public static readonly IRefIdProperty RoutingVersionIdProperty = P<FmeaRangePlan>.RegisterRefId(e => e.RoutingVersionId, ReferenceType.Weak);
        /// <summary>
        /// The version id is kept apart from RoutingId, and nothing in this class requires the
        /// version to belong to the chosen routing.
        /// </summary>
        public double? RoutingVersionId
        {
            get { return (double?)GetRefNullableId(RoutingVersionIdProperty); }
            set { SetRefNullableId(RoutingVersionIdProperty, value); }
        }

        public static readonly RefEntityProperty<RoutingVersion> RoutingVersionProperty = P<FmeaRangePlan>.RegisterRef(e => e.RoutingVersion, RoutingVersionIdProperty);
        public RoutingVersion RoutingVersion
        {
            get { return GetRefEntity(RoutingVersionProperty); }
            set { SetRefEntity(RoutingVersionProperty, value); }
        }


        /// <summary>
        /// FMEA类别
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType?> FmeaTypeProperty = P<FmeaRangePlan>.Register(e => e.FmeaType);
        /// <summary>
        /// Nullable, so a plan can exist before its FMEA category is chosen.
        /// </summary>
        public FmeaType? FmeaType
        {
            get { return GetProperty(FmeaTypeProperty); }
            set { SetProperty(FmeaTypeProperty, value); }
        }

        /// <summary>
        /// RegisterView maps this view property to Item.Name through the Item reference. It has
        /// only a getter, and its value follows plan.Item.Name.
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty =
            P<FmeaRangePlan>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName => GetProperty(ItemNameProperty);

        /// <summary>
        /// Same pattern for Item.Code. FmeaElementStagePlanService reads the code through
        /// FmeaRangePlan.Item rather than through this view.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<FmeaRangePlan>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode => GetProperty(ItemCodeProperty);

        /// <summary>
        /// Follows ProductBom.Name through the ProductBomId reference.
        /// </summary>
        [Label("Bom名称")]
        public static readonly Property<string> BomNameProperty =
            P<FmeaRangePlan>.RegisterView(e => e.BomName, p => p.ProductBom.Name);
        public string BomName => GetProperty(BomNameProperty);

        /// <summary>
        /// Follows Routing.Name, and this class has no matching view for RoutingVersion.
        /// </summary>
        [Label("工艺路线")]
        public static readonly Property<string> RoutingNameProperty =
            P<FmeaRangePlan>.RegisterView(e => e.RoutingName, p => p.Routing.Name);
        public string RoutingName => GetProperty(RoutingNameProperty);
    }




    /// <summary>
    /// Query object for FMEA elements, not for plans: its properties are filters, and Fetch hands
    /// the whole object to the element service.
    /// </summary>
    [Serializable, QueryEntity, Label("FMEA聚焦元素查询实体")]
    public class FmeaPlanElementCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<FmeaPlanElementCriteria>.Register(e => e.Code);
        /// <summary>
        /// Code filter text. How it is matched is decided by GetFmeaPlanElementList.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("项目")]
        public static readonly Property<string> NameProperty = P<FmeaPlanElementCriteria>.Register(e => e.Name);
        /// <summary>
        /// Name filter text, passed along with the other properties in this criteria object.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// FMEA计划ID 。
        /// </summary>
        [Label("FMEA计划ID")]
        public static readonly Property<double?> FmeaRangePlanIdProperty = P<FmeaPlanElementCriteria>.Register(e => e.FmeaRangePlanId);
        /// <summary>
        /// Nullable, so the criteria can be built without a plan id. How an empty value is treated
        /// is left to GetFmeaPlanElementList.
        /// </summary>
        public double? FmeaRangePlanId
        {
            get { return GetProperty(FmeaRangePlanIdProperty); }
            set { SetProperty(FmeaRangePlanIdProperty, value); }
        }

        /// <summary>
        /// Resolves FmeaElementService from AppRuntime on every fetch and passes this criteria
        /// object whole, so each filter set above reaches the query.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<FmeaElementService>().GetFmeaPlanElementList(this);
        }
    }
}
