/*
 * Holds the work order record stored in table WO. It covers a unique required number, the current
 * and previous state, references to product, factory, workshop, resource and customer, planned and
 * actual dates, ERP and order numbers, quantity counters, turf usage fields, maker and release
 * staff, and a lazily read BOM list. Each stored value is a static registered property that the
 * accessors pass to GetProperty/SetProperty or to the reference-id and reference-entity helpers.
 * An entity property is registered over its id property. Read-only views follow a path such as
 * Product.Code from a reference. WorkOrderConfig maps everything to WO except two in-memory task
 * flags.
 */
using System;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.CSM.Customers;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Core.WorkOrders
{
    /// <summary>
    /// 工单（表 WO）：各模块共用的工单数据
    /// MES、QMS 的工单由此派生，映射同一张表。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单")]
    [DisplayMember(nameof(No))]
    [ConditionQueryType(typeof(WorkOrderCriteria))]
    public class WorkOrder : DataEntity
    {
        #region 基础

        /// <summary>
        /// 工单号
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("工单号")]
        public static readonly Property<string> NoProperty = P<WorkOrder>.Register(e => e.No);
        /// <summary>
        /// Required, at most 80 characters and marked NotDuplicate, so two work orders may not
        /// share a number. It is also the display member named on the class.
        /// </summary>
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<WorkOrderState> StateProperty = P<WorkOrder>.Register(e => e.State);
        /// <summary>
        /// Nothing in this class copies State into OldState when State changes, so both are written
        /// only by the code that sets them.
        /// </summary>
        public WorkOrderState State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 原状态
        /// </summary>
        [Label("原状态")]
        public static readonly Property<WorkOrderState> OldStateProperty = P<WorkOrder>.Register(e => e.OldState);
        /// <summary>
        /// Shares the WorkOrderState type with State, so any state value can be kept here for
        /// comparison or restoring.
        /// </summary>
        public WorkOrderState OldState
        {
            get { return this.GetProperty(OldStateProperty); }
            set { this.SetProperty(OldStateProperty, value); }
        }

        /// <summary>
        /// 工单类型
        /// </summary>
        [Label("工单类型")]
        public static readonly Property<WorkOrderType> TypeProperty = P<WorkOrder>.Register(e => e.Type);
        public WorkOrderType Type
        {
            get { return this.GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 是否暂停
        /// </summary>
        [Label("是否暂停")]
        public static readonly Property<YesNo> IsPauseProperty = P<WorkOrder>.Register(e => e.IsPause);
        /// <summary>
        /// YesNo rather than bool, as is IsCreatedNote. Every other flag in this class is a bool,
        /// so compare this one against YesNo members, not true or false.
        /// </summary>
        public YesNo IsPause
        {
            get { return this.GetProperty(IsPauseProperty); }
            set { this.SetProperty(IsPauseProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<WorkOrder>.Register(e => e.Remark);
        /// <summary>
        /// No MaxLength attribute is declared, and WorkOrderConfig sets no length for it.
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region 产品

        /// <summary>
        /// 产品
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<WorkOrder>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        /// <summary>
        /// The only reference id here typed as non-nullable double; every other id is double?. The
        /// getter casts GetRefId's result to double. The Product entity and all the Product* views
        /// hang off this id.
        /// </summary>
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ProductProperty = P<WorkOrder>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// Registered over ProductIdProperty: the id is what is stored, and this property resolves
        /// the Item it names.
        /// </summary>
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<WorkOrder>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        /// <summary>
        /// Read-only view registered with RegisterView over Product.Code. It has no setter and
        /// follows whichever product ProductId names, so changing the product is the way to change
        /// it.
        /// </summary>
        public string ProductCode
        {
            get { return this.GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<WorkOrder>.RegisterView(e => e.ProductName, p => p.Product.Name);
        /// <summary>
        /// Same pattern as ProductCode, over Product.Name.
        /// </summary>
        public string ProductName
        {
            get { return this.GetProperty(ProductNameProperty); }
        }

        /// <summary>
        /// 产品型号编码
        /// </summary>
        [Label("产品型号编码")]
        public static readonly Property<string> ProductModelCodeProperty = P<WorkOrder>.RegisterView(e => e.ProductModelCode, p => p.Product.Model.Code);
        /// <summary>
        /// Follows two steps, Product and then its Model, so the value depends on both the product
        /// and the product's model.
        /// </summary>
        public string ProductModelCode
        {
            get { return this.GetProperty(ProductModelCodeProperty); }
        }

        /// <summary>
        /// 产品型号名称
        /// </summary>
        [Label("产品型号名称")]
        public static readonly Property<string> ProductModelNameProperty = P<WorkOrder>.RegisterView(e => e.ProductModelName, p => p.Product.Model.Name);
        /// <summary>
        /// Paired with ProductModelCode over the same Product.Model path, reading Name instead of
        /// Code.
        /// </summary>
        public string ProductModelName
        {
            get { return this.GetProperty(ProductModelNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<WorkOrder>.RegisterView(e => e.SpecificationModel, p => p.Product.SpecificationModel);
        /// <summary>
        /// Reads Product.SpecificationModel, the exact path ProductSpecModel below reads. The two
        /// differ only in name and label, so a change to one path should be mirrored in the other.
        /// </summary>
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// 产品规格型号
        /// </summary>
        [Label("产品规格型号")]
        public static readonly Property<string> ProductSpecModelProperty = P<WorkOrder>.RegisterView(e => e.ProductSpecModel, p => p.Product.SpecificationModel);
        /// <summary>
        /// Same source as SpecificationModel, exposed under a second name and label.
        /// </summary>
        public string ProductSpecModel
        {
            get { return this.GetProperty(ProductSpecModelProperty); }
        }

        /// <summary>
        /// 产品MRP控制者
        /// </summary>
        [Label("产品MRP控制者")]
        public static readonly Property<string> ProductMrpViewProperty = P<WorkOrder>.RegisterView(e => e.ProductMrpView, p => p.Product.MrpPerson);
        /// <summary>
        /// A view of the product's MrpPerson. The stored MRP field in the ERP region is a separate
        /// value on the order and is not derived from this.
        /// </summary>
        public string ProductMrpView
        {
            get { return this.GetProperty(ProductMrpViewProperty); }
        }

        /// <summary>
        /// 外部编码
        /// </summary>
        [Label("外部编码")]
        public static readonly Property<string> ExternalCodeViewProperty = P<WorkOrder>.RegisterView(e => e.ExternalCodeView, p => p.Product.ExternalCode);
        /// <summary>
        /// The product's ExternalCode, read through the reference. The View suffix separates it
        /// from the field of the same name on the item.
        /// </summary>
        public string ExternalCodeView
        {
            get { return this.GetProperty(ExternalCodeViewProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<WorkOrder>.RegisterView(e => e.Unit, p => p.Product.UnitName);
        /// <summary>
        /// Named Unit but reads the product's UnitName, so it holds the unit's display name.
        /// </summary>
        public string Unit
        {
            get { return this.GetProperty(UnitProperty); }
        }
        #endregion

        #region 工厂、车间、资源、客户

        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<WorkOrder>.RegisterRefId(e => e.FactoryId, ReferenceType.Normal);
        /// <summary>
        /// Factory and WorkShop both reference Enterprise through separate nullable ids. This class
        /// does not check that the workshop belongs to the factory.
        /// </summary>
        public double? FactoryId
        {
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<WorkOrder>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// Resolves FactoryId. No code or name view is declared for the factory, unlike the
        /// workshop.
        /// </summary>
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<WorkOrder>.RegisterRefId(e => e.WorkShopId, ReferenceType.Normal);
        public double? WorkShopId
        {
            get { return (double?)GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<WorkOrder>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        /// <summary>
        /// Resolves WorkShopId to an Enterprise. WorkShopCode and WorkShopName below read from this
        /// reference.
        /// </summary>
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        /// <summary>
        /// 车间编码
        /// </summary>
        [Label("车间编码")]
        public static readonly Property<string> WorkShopCodeProperty = P<WorkOrder>.RegisterView(e => e.WorkShopCode, p => p.WorkShop.Code);
        /// <summary>
        /// View over WorkShop.Code. WorkShopName below follows the same reference to Name.
        /// </summary>
        public string WorkShopCode
        {
            get { return this.GetProperty(WorkShopCodeProperty); }
        }

        /// <summary>
        /// 车间名称
        /// </summary>
        [Label("车间名称")]
        public static readonly Property<string> WorkShopNameProperty = P<WorkOrder>.RegisterView(e => e.WorkShopName, p => p.WorkShop.Name);
        public string WorkShopName
        {
            get { return this.GetProperty(WorkShopNameProperty); }
        }

        /// <summary>
        /// 资源
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<WorkOrder>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// Nullable reference to a WipResource. ResourceName below reads its Name.
        /// </summary>
        public double? ResourceId
        {
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<WorkOrder>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<WorkOrder>.RegisterView(e => e.ResourceName, p => p.Resource.Name);
        public string ResourceName
        {
            get { return this.GetProperty(ResourceNameProperty); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<WorkOrder>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// Nullable reference to a Customer. CustomerName is the only view declared over it.
        /// </summary>
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<WorkOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<WorkOrder>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<WorkOrder>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// An id only: no entity property or view is paired with it here, so supplier details have
        /// to be looked up by this id.
        /// </summary>
        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        #endregion

        #region 计划

        /// <summary>
        /// 计划数量
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<WorkOrder>.Register(e => e.PlanQty);
        /// <summary>
        /// Quantities and ratios here are decimal, so fractional values such as 12.5 are kept
        /// exactly rather than rounded as binary floating point would.
        /// </summary>
        public decimal PlanQty
        {
            get { return this.GetProperty(PlanQtyProperty); }
            set { this.SetProperty(PlanQtyProperty, value); }
        }

        /// <summary>
        /// 计划开始日期
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime> PlanBeginDateProperty = P<WorkOrder>.Register(e => e.PlanBeginDate);
        /// <summary>
        /// Planned dates are non-nullable DateTime, so they can never be null. The actual dates
        /// below are DateTime? and stay null until set.
        /// </summary>
        public DateTime PlanBeginDate
        {
            get { return this.GetProperty(PlanBeginDateProperty); }
            set { this.SetProperty(PlanBeginDateProperty, value); }
        }

        /// <summary>
        /// 计划完成日期
        /// </summary>
        [Label("计划完成日期")]
        public static readonly Property<DateTime> PlanEndDateProperty = P<WorkOrder>.Register(e => e.PlanEndDate);
        /// <summary>
        /// Has no rule in this class tying it to PlanBeginDate, so an end before the start is not
        /// rejected here.
        /// </summary>
        public DateTime PlanEndDate
        {
            get { return this.GetProperty(PlanEndDateProperty); }
            set { this.SetProperty(PlanEndDateProperty, value); }
        }

        /// <summary>
        /// 实际开始日期
        /// </summary>
        [Label("实际开始日期")]
        public static readonly Property<DateTime?> ActuStartDateProperty = P<WorkOrder>.Register(e => e.ActuStartDate);
        /// <summary>
        /// Null means no actual start has been recorded; ActuFinishDate follows the same rule.
        /// </summary>
        public DateTime? ActuStartDate
        {
            get { return this.GetProperty(ActuStartDateProperty); }
            set { this.SetProperty(ActuStartDateProperty, value); }
        }

        /// <summary>
        /// 实际完成日期
        /// </summary>
        [Label("实际完成日期")]
        public static readonly Property<DateTime?> ActuFinishDateProperty = P<WorkOrder>.Register(e => e.ActuFinishDate);
        public DateTime? ActuFinishDate
        {
            get { return this.GetProperty(ActuFinishDateProperty); }
            set { this.SetProperty(ActuFinishDateProperty, value); }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<WorkOrder>.Register(e => e.SaleOrderNo);
        /// <summary>
        /// Sales order number and line are free text with no MaxLength. The customer order, plan,
        /// tech order, previous tech order and production order codes below are the same.
        /// </summary>
        public string SaleOrderNo
        {
            get { return this.GetProperty(SaleOrderNoProperty); }
            set { this.SetProperty(SaleOrderNoProperty, value); }
        }

        /// <summary>
        /// 销售订单行号
        /// </summary>
        [Label("销售订单行号")]
        public static readonly Property<string> SaleOrderLineNoProperty = P<WorkOrder>.Register(e => e.SaleOrderLineNo);
        public string SaleOrderLineNo
        {
            get { return this.GetProperty(SaleOrderLineNoProperty); }
            set { this.SetProperty(SaleOrderLineNoProperty, value); }
        }

        /// <summary>
        /// 客户订单号
        /// </summary>
        [Label("客户订单号")]
        public static readonly Property<string> CustomerOrderNoProperty = P<WorkOrder>.Register(e => e.CustomerOrderNo);
        public string CustomerOrderNo
        {
            get { return this.GetProperty(CustomerOrderNoProperty); }
            set { this.SetProperty(CustomerOrderNoProperty, value); }
        }

        /// <summary>
        /// 计划单号
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> PlanNoProperty = P<WorkOrder>.Register(e => e.PlanNo);
        public string PlanNo
        {
            get { return this.GetProperty(PlanNoProperty); }
            set { this.SetProperty(PlanNoProperty, value); }
        }

        /// <summary>
        /// 工艺单编号
        /// </summary>
        [Label("工艺单编号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<WorkOrder>.Register(e => e.ProcessTechOrderCode);
        public string ProcessTechOrderCode
        {
            get { return this.GetProperty(ProcessTechOrderCodeProperty); }
            set { this.SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 前工序加工单
        /// </summary>
        [Label("前工序加工单")]
        public static readonly Property<string> BeforeTechOrderCodeProperty = P<WorkOrder>.Register(e => e.BeforeTechOrderCode);
        /// <summary>
        /// Code of the processing order for the preceding step, held as text rather than as a
        /// reference to another work order.
        /// </summary>
        public string BeforeTechOrderCode
        {
            get { return this.GetProperty(BeforeTechOrderCodeProperty); }
            set { this.SetProperty(BeforeTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductionOrderCodeProperty = P<WorkOrder>.Register(e => e.ProductionOrderCode);
        public string ProductionOrderCode
        {
            get { return this.GetProperty(ProductionOrderCodeProperty); }
            set { this.SetProperty(ProductionOrderCodeProperty, value); }
        }

        /// <summary>
        /// 比例
        /// </summary>
        [Label("比例")]
        public static readonly Property<decimal> ProportionProperty = P<WorkOrder>.Register(e => e.Proportion);
        /// <summary>
        /// No range check is made here; any decimal, including 0 or a negative value, is stored as
        /// set.
        /// </summary>
        public decimal Proportion
        {
            get { return this.GetProperty(ProportionProperty); }
            set { this.SetProperty(ProportionProperty, value); }
        }

        /// <summary>
        /// 同模
        /// </summary>
        [Label("同模")]
        public static readonly Property<bool> IsCommonModeProperty = P<WorkOrder>.Register(e => e.IsCommonMode);
        /// <summary>
        /// Plain bool flag with no link to other fields in this class; IsMainMaterial below is the
        /// same kind.
        /// </summary>
        public bool IsCommonMode
        {
            get { return this.GetProperty(IsCommonModeProperty); }
            set { this.SetProperty(IsCommonModeProperty, value); }
        }

        /// <summary>
        /// 主料
        /// </summary>
        [Label("主料")]
        public static readonly Property<bool> IsMainMaterialProperty = P<WorkOrder>.Register(e => e.IsMainMaterial);
        public bool IsMainMaterial
        {
            get { return this.GetProperty(IsMainMaterialProperty); }
            set { this.SetProperty(IsMainMaterialProperty, value); }
        }

        /// <summary>
        /// 拼版工单
        /// </summary>
        [Label("拼版工单")]
        public static readonly Property<bool> IsPanelWorkOrderProperty = P<WorkOrder>.Register(e => e.IsPanelWorkOrder);
        /// <summary>
        /// Flag for panel orders. PanelWorkOrderId and PanelQty below carry the related order and
        /// the count, and the flag is not derived from them.
        /// </summary>
        public bool IsPanelWorkOrder
        {
            get { return this.GetProperty(IsPanelWorkOrderProperty); }
            set { this.SetProperty(IsPanelWorkOrderProperty, value); }
        }

        /// <summary>
        /// 拼版工单
        /// </summary>
        [Label("拼版工单")]
        public static readonly IRefIdProperty PanelWorkOrderIdProperty = P<WorkOrder>.RegisterRefId(e => e.PanelWorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Reference back into this same entity type and table, so one work order can point at
        /// another work order.
        /// </summary>
        public double? PanelWorkOrderId
        {
            get { return (double?)GetRefNullableId(PanelWorkOrderIdProperty); }
            set { SetRefNullableId(PanelWorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> PanelWorkOrderProperty = P<WorkOrder>.RegisterRef(e => e.PanelWorkOrder, PanelWorkOrderIdProperty);
        /// <summary>
        /// Resolves PanelWorkOrderId to a full WorkOrder, which carries its own PanelWorkOrder
        /// reference in turn.
        /// </summary>
        public WorkOrder PanelWorkOrder
        {
            get { return GetRefEntity(PanelWorkOrderProperty); }
            set { SetRefEntity(PanelWorkOrderProperty, value); }
        }

        /// <summary>
        /// 拼版数
        /// </summary>
        [Label("拼版数")]
        public static readonly Property<int> PanelQtyProperty = P<WorkOrder>.Register(e => e.PanelQty);
        /// <summary>
        /// An int count, unlike the decimal quantities, so panel counts are whole numbers.
        /// </summary>
        public int PanelQty
        {
            get { return this.GetProperty(PanelQtyProperty); }
            set { this.SetProperty(PanelQtyProperty, value); }
        }

        /// <summary>
        /// 工艺路线版本
        /// </summary>
        [Label("工艺路线版本")]
        public static readonly IRefIdProperty VersionIdProperty = P<WorkOrder>.RegisterRefId(e => e.VersionId, ReferenceType.Normal);
        /// <summary>
        /// Version, routing, process segment, tech and template are each a nullable id only. No
        /// entity property is declared for any of them in this class.
        /// </summary>
        public double? VersionId
        {
            get { return (double?)GetRefNullableId(VersionIdProperty); }
            set { SetRefNullableId(VersionIdProperty, value); }
        }

        /// <summary>
        /// 工艺路线
        /// </summary>
        [Label("工艺路线")]
        public static readonly IRefIdProperty RoutingIdProperty = P<WorkOrder>.RegisterRefId(e => e.RoutingId, ReferenceType.Normal);
        public double? RoutingId
        {
            get { return (double?)GetRefNullableId(RoutingIdProperty); }
            set { SetRefNullableId(RoutingIdProperty, value); }
        }

        /// <summary>
        /// 工序段
        /// </summary>
        [Label("工序段")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<WorkOrder>.RegisterRefId(e => e.ProcessSegmentId, ReferenceType.Normal);
        public double? ProcessSegmentId
        {
            get { return (double?)GetRefNullableId(ProcessSegmentIdProperty); }
            set { SetRefNullableId(ProcessSegmentIdProperty, value); }
        }

        /// <summary>
        /// 工艺
        /// </summary>
        [Label("工艺")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<WorkOrder>.RegisterRefId(e => e.ProcessTechId, ReferenceType.Normal);
        public double? ProcessTechId
        {
            get { return (double?)GetRefNullableId(ProcessTechIdProperty); }
            set { SetRefNullableId(ProcessTechIdProperty, value); }
        }

        /// <summary>
        /// 打印模板
        /// </summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty TemplateIdProperty = P<WorkOrder>.RegisterRefId(e => e.TemplateId, ReferenceType.Normal);
        /// <summary>
        /// Held on the order itself; no entity property resolves it here.
        /// </summary>
        public double? TemplateId
        {
            get { return (double?)GetRefNullableId(TemplateIdProperty); }
            set { SetRefNullableId(TemplateIdProperty, value); }
        }
        #endregion

        #region ERP

        /// <summary>
        /// ERP工单号
        /// </summary>
        [Label("ERP工单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<WorkOrder>.Register(e => e.ErpWorkOrderNo);
        /// <summary>
        /// ERP order number and line are text; ErpWorkOrderId below holds the numeric ERP key.
        /// </summary>
        public string ErpWorkOrderNo
        {
            get { return this.GetProperty(ErpWorkOrderNoProperty); }
            set { this.SetProperty(ErpWorkOrderNoProperty, value); }
        }

        /// <summary>
        /// ERP工单行号
        /// </summary>
        [Label("ERP工单行号")]
        public static readonly Property<string> ErpWorkOrderLineNoProperty = P<WorkOrder>.Register(e => e.ErpWorkOrderLineNo);
        public string ErpWorkOrderLineNo
        {
            get { return this.GetProperty(ErpWorkOrderLineNoProperty); }
            set { this.SetProperty(ErpWorkOrderLineNoProperty, value); }
        }

        /// <summary>
        /// ERP工单Id
        /// </summary>
        [Label("ERP工单Id")]
        public static readonly IRefIdProperty ErpWorkOrderIdProperty = P<WorkOrder>.RegisterRefId(e => e.ErpWorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Registered as a nullable reference id, though no entity property is paired with it. The
        /// ERP sale order id below follows the same pattern.
        /// </summary>
        public double? ErpWorkOrderId
        {
            get { return this.GetRefNullableId(ErpWorkOrderIdProperty); }
            set { this.SetRefNullableId(ErpWorkOrderIdProperty, value); }
        }

        /// <summary>
        /// ERP销售订单Id
        /// </summary>
        [Label("ERP销售订单Id")]
        public static readonly IRefIdProperty ErpSaleOrderIdProperty = P<WorkOrder>.RegisterRefId(e => e.ErpSaleOrderId, ReferenceType.Normal);
        public double? ErpSaleOrderId
        {
            get { return this.GetRefNullableId(ErpSaleOrderIdProperty); }
            set { this.SetRefNullableId(ErpSaleOrderIdProperty, value); }
        }

        /// <summary>
        /// SAP订单类型
        /// </summary>
        [Label("SAP订单类型")]
        public static readonly Property<string> SapOrderTypeProperty = P<WorkOrder>.Register(e => e.SapOrderType);
        /// <summary>
        /// Free-text order type; no enum limits its values.
        /// </summary>
        public string SapOrderType
        {
            get { return this.GetProperty(SapOrderTypeProperty); }
            set { this.SetProperty(SapOrderTypeProperty, value); }
        }

        /// <summary>
        /// MRP控制者
        /// </summary>
        [Label("MRP控制者")]
        public static readonly Property<string> MRPProperty = P<WorkOrder>.Register(e => e.MRP);
        /// <summary>
        /// Stored MRP controller of the order, independent of the ProductMrpView read from the
        /// product.
        /// </summary>
        public string MRP
        {
            get { return this.GetProperty(MRPProperty); }
            set { this.SetProperty(MRPProperty, value); }
        }

        /// <summary>
        /// BOM版本
        /// </summary>
        [Label("BOM版本")]
        public static readonly Property<string> FBomIdProperty = P<WorkOrder>.Register(e => e.FBomId);
        /// <summary>
        /// Text despite the Id in its name. FBomIdFNumber beside it holds the BOM number.
        /// </summary>
        public string FBomId
        {
            get { return this.GetProperty(FBomIdProperty); }
            set { this.SetProperty(FBomIdProperty, value); }
        }

        /// <summary>
        /// BOM编号
        /// </summary>
        [Label("BOM编号")]
        public static readonly Property<string> FBomIdFNumberProperty = P<WorkOrder>.Register(e => e.FBomIdFNumber);
        public string FBomIdFNumber
        {
            get { return this.GetProperty(FBomIdFNumberProperty); }
            set { this.SetProperty(FBomIdFNumberProperty, value); }
        }

        /// <summary>
        /// 下达日期
        /// </summary>
        [Label("下达日期")]
        public static readonly Property<DateTime?> FConveyDateProperty = P<WorkOrder>.Register(e => e.FConveyDate);
        /// <summary>
        /// Nullable, so an order not yet released holds null here rather than a default date.
        /// </summary>
        public DateTime? FConveyDate
        {
            get { return this.GetProperty(FConveyDateProperty); }
            set { this.SetProperty(FConveyDateProperty, value); }
        }

        /// <summary>
        /// 来源单据
        /// </summary>
        [Label("来源单据")]
        public static readonly Property<string> SourceKeyProperty = P<WorkOrder>.Register(e => e.SourceKey);
        /// <summary>
        /// Free-text key of the source bill; no reference links it to another entity.
        /// </summary>
        public string SourceKey
        {
            get { return this.GetProperty(SourceKeyProperty); }
            set { this.SetProperty(SourceKeyProperty, value); }
        }
        #endregion

        #region 数量

        /// <summary>
        /// 订单数量
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<WorkOrder>.Register(e => e.OrderQty);
        /// <summary>
        /// Order quantity is kept apart from PlanQty, so the planned amount may differ from the
        /// ordered one, e.g. OrderQty 100 with PlanQty 105.
        /// </summary>
        public decimal OrderQty
        {
            get { return this.GetProperty(OrderQtyProperty); }
            set { this.SetProperty(OrderQtyProperty, value); }
        }

        /// <summary>
        /// 完成数量
        /// </summary>
        [Label("完成数量")]
        public static readonly Property<decimal> FinishQtyProperty = P<WorkOrder>.Register(e => e.FinishQty);
        /// <summary>
        /// Finish, scrap, repair and the other counters are independent decimals. This class
        /// enforces no relation among them or to PlanQty, so the code that updates them has to keep
        /// the totals consistent.
        /// </summary>
        public decimal FinishQty
        {
            get { return this.GetProperty(FinishQtyProperty); }
            set { this.SetProperty(FinishQtyProperty, value); }
        }

        /// <summary>
        /// 报废数量
        /// </summary>
        [Label("报废数量")]
        public static readonly Property<decimal> ScrapQtyProperty = P<WorkOrder>.Register(e => e.ScrapQty);
        public decimal ScrapQty
        {
            get { return this.GetProperty(ScrapQtyProperty); }
            set { this.SetProperty(ScrapQtyProperty, value); }
        }

        /// <summary>
        /// 维修数量
        /// </summary>
        [Label("维修数量")]
        public static readonly Property<decimal> RepairQtyProperty = P<WorkOrder>.Register(e => e.RepairQty);
        public decimal RepairQty
        {
            get { return this.GetProperty(RepairQtyProperty); }
            set { this.SetProperty(RepairQtyProperty, value); }
        }

        /// <summary>
        /// 报修完工数量
        /// </summary>
        [Label("报修完工数量")]
        public static readonly Property<decimal> RepairFinishQtyProperty = P<WorkOrder>.Register(e => e.RepairFinishQty);
        public decimal RepairFinishQty
        {
            get { return this.GetProperty(RepairFinishQtyProperty); }
            set { this.SetProperty(RepairFinishQtyProperty, value); }
        }

        /// <summary>
        /// 生成返修工单次数
        /// </summary>
        [Label("返修次数")]
        public static readonly Property<int> CreateRepairTimeProperty = P<WorkOrder>.Register(e => e.CreateRepairTime);
        /// <summary>
        /// An int count of generated repair orders. Nothing in this class increments it.
        /// </summary>
        public int CreateRepairTime
        {
            get { return this.GetProperty(CreateRepairTimeProperty); }
            set { this.SetProperty(CreateRepairTimeProperty, value); }
        }

        /// <summary>
        /// 上线数量
        /// </summary>
        [Label("上线数量")]
        public static readonly Property<decimal> OnlineQtyProperty = P<WorkOrder>.Register(e => e.OnlineQty);
        /// <summary>
        /// Decimal, like the other counters, and not bounded by PlanQty or OrderQty here.
        /// </summary>
        public decimal OnlineQty
        {
            get { return this.GetProperty(OnlineQtyProperty); }
            set { this.SetProperty(OnlineQtyProperty, value); }
        }

        /// <summary>
        /// 已打印数量
        /// </summary>
        [Label("已打印数量")]
        public static readonly Property<decimal> PrintedQtyProperty = P<WorkOrder>.Register(e => e.PrintedQty);
        /// <summary>
        /// Printed count as a decimal; nothing here keeps it at or below PlanQty.
        /// </summary>
        public decimal PrintedQty
        {
            get { return this.GetProperty(PrintedQtyProperty); }
            set { this.SetProperty(PrintedQtyProperty, value); }
        }

        /// <summary>
        /// 入库数量
        /// </summary>
        [Label("入库数量")]
        public static readonly Property<decimal> InStorageQtyProperty = P<WorkOrder>.Register(e => e.InStorageQty);
        public decimal InStorageQty
        {
            get { return this.GetProperty(InStorageQtyProperty); }
            set { this.SetProperty(InStorageQtyProperty, value); }
        }

        /// <summary>
        /// 已分配面积
        /// </summary>
        [Label("已分配面积")]
        public static readonly Property<decimal> AssignedAreaProperty = P<WorkOrder>.Register(e => e.AssignedArea);
        /// <summary>
        /// Area already assigned, as a decimal; this class fixes no unit for it.
        /// </summary>
        public decimal AssignedArea
        {
            get { return this.GetProperty(AssignedAreaProperty); }
            set { this.SetProperty(AssignedAreaProperty, value); }
        }
        #endregion

        #region 草丝、草坪

        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<WorkOrder>.Register(e => e.SilkName);
        /// <summary>
        /// Turf fields: yarn name and lot code are free text with no declared length limit.
        /// </summary>
        public string SilkName
        {
            get { return this.GetProperty(SilkNameProperty); }
            set { this.SetProperty(SilkNameProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<WorkOrder>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 理论纱线用量
        /// </summary>
        [Label("理论纱线用量")]
        public static readonly Property<decimal?> TheoryYarnCostProperty = P<WorkOrder>.Register(e => e.TheoryYarnCost);
        /// <summary>
        /// Nullable, so null (not calculated) is distinct from 0 (calculated as zero).
        /// TheoryGlueCost follows the same rule.
        /// </summary>
        public decimal? TheoryYarnCost
        {
            get { return this.GetProperty(TheoryYarnCostProperty); }
            set { this.SetProperty(TheoryYarnCostProperty, value); }
        }

        /// <summary>
        /// 理论纱线用量明细
        /// </summary>
        [Label("理论纱线用量明细")]
        public static readonly Property<string> TheoryYarnCostDetailProperty = P<WorkOrder>.Register(e => e.TheoryYarnCostDetail);
        /// <summary>
        /// The breakdown is kept as free text next to the decimal total, and nothing here checks
        /// that the two agree.
        /// </summary>
        public string TheoryYarnCostDetail
        {
            get { return this.GetProperty(TheoryYarnCostDetailProperty); }
            set { this.SetProperty(TheoryYarnCostDetailProperty, value); }
        }

        /// <summary>
        /// 用量
        /// </summary>
        [Label("用量")]
        public static readonly Property<string> ConsumptionProperty = P<WorkOrder>.Register(e => e.Consumption);
        /// <summary>
        /// Usage is stored as text, not as a number, so arithmetic on it needs parsing first.
        /// </summary>
        public string Consumption
        {
            get { return this.GetProperty(ConsumptionProperty); }
            set { this.SetProperty(ConsumptionProperty, value); }
        }

        /// <summary>
        /// 理论胶用量
        /// </summary>
        [Label("理论胶用量")]
        public static readonly Property<decimal?> TheoryGlueCostProperty = P<WorkOrder>.Register(e => e.TheoryGlueCost);
        public decimal? TheoryGlueCost
        {
            get { return this.GetProperty(TheoryGlueCostProperty); }
            set { this.SetProperty(TheoryGlueCostProperty, value); }
        }

        /// <summary>
        /// Mega
        /// </summary>
        [Label("Mega")]
        public static readonly Property<bool> IsMegaProperty = P<WorkOrder>.Register(e => e.IsMega);
        /// <summary>
        /// Plain bool flag; IsAustralia is another, and no relation between them is enforced here.
        /// </summary>
        public bool IsMega
        {
            get { return this.GetProperty(IsMegaProperty); }
            set { this.SetProperty(IsMegaProperty, value); }
        }

        /// <summary>
        /// 澳洲
        /// </summary>
        [Label("澳洲")]
        public static readonly Property<bool> IsAustraliaProperty = P<WorkOrder>.Register(e => e.IsAustralia);
        public bool IsAustralia
        {
            get { return this.GetProperty(IsAustraliaProperty); }
            set { this.SetProperty(IsAustraliaProperty, value); }
        }

        /// <summary>
        /// 已生成通知单
        /// </summary>
        [Label("已生成通知单")]
        public static readonly Property<YesNo> IsCreatedNoteProperty = P<WorkOrder>.Register(e => e.IsCreatedNote);
        /// <summary>
        /// YesNo flag for whether a notice has been generated; compare it with YesNo members, not
        /// true or false.
        /// </summary>
        public YesNo IsCreatedNote
        {
            get { return this.GetProperty(IsCreatedNoteProperty); }
            set { this.SetProperty(IsCreatedNoteProperty, value); }
        }
        #endregion

        #region 制单、发放、注册、任务

        /// <summary>
        /// 制单人
        /// </summary>
        [Label("制单人")]
        public static readonly IRefIdProperty MakerIdProperty = P<WorkOrder>.RegisterRefId(e => e.MakerId, ReferenceType.Normal);
        /// <summary>
        /// Maker and Release both reference Employee through separate nullable ids; only Release
        /// has a name view.
        /// </summary>
        public double? MakerId
        {
            get { return (double?)GetRefNullableId(MakerIdProperty); }
            set { SetRefNullableId(MakerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> MakerProperty = P<WorkOrder>.RegisterRef(e => e.Maker, MakerIdProperty);
        public Employee Maker
        {
            get { return GetRefEntity(MakerProperty); }
            set { SetRefEntity(MakerProperty, value); }
        }

        /// <summary>
        /// 制单时间
        /// </summary>
        [Label("制单时间")]
        public static readonly Property<DateTime> MakeDateProperty = P<WorkOrder>.Register(e => e.MakeDate);
        /// <summary>
        /// Non-nullable, unlike SecurityCreateDate and BindDate, so it always holds a DateTime
        /// value, even before one is assigned.
        /// </summary>
        public DateTime MakeDate
        {
            get { return this.GetProperty(MakeDateProperty); }
            set { this.SetProperty(MakeDateProperty, value); }
        }

        /// <summary>
        /// 发放人
        /// </summary>
        [Label("发放人")]
        public static readonly IRefIdProperty ReleaseIdProperty = P<WorkOrder>.RegisterRefId(e => e.ReleaseId, ReferenceType.Normal);
        public double? ReleaseId
        {
            get { return (double?)GetRefNullableId(ReleaseIdProperty); }
            set { SetRefNullableId(ReleaseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> ReleaseProperty = P<WorkOrder>.RegisterRef(e => e.Release, ReleaseIdProperty);
        /// <summary>
        /// Resolves ReleaseId to an Employee; ReleaseName below reads its Name.
        /// </summary>
        public Employee Release
        {
            get { return GetRefEntity(ReleaseProperty); }
            set { SetRefEntity(ReleaseProperty, value); }
        }

        /// <summary>
        /// 发放人
        /// </summary>
        [Label("发放人")]
        public static readonly Property<string> ReleaseNameProperty = P<WorkOrder>.RegisterView(e => e.ReleaseName, p => p.Release.Name);
        /// <summary>
        /// View over Release.Name. It shares the label 发放人 with ReleaseIdProperty, so both appear
        /// with the same caption.
        /// </summary>
        public string ReleaseName
        {
            get { return this.GetProperty(ReleaseNameProperty); }
        }

        /// <summary>
        /// 安全码生成时间
        /// </summary>
        [Label("安全码生成时间")]
        public static readonly Property<DateTime?> SecurityCreateDateProperty = P<WorkOrder>.Register(e => e.SecurityCreateDate);
        /// <summary>
        /// Nullable time; null means no security code time has been recorded.
        /// </summary>
        public DateTime? SecurityCreateDate
        {
            get { return this.GetProperty(SecurityCreateDateProperty); }
            set { this.SetProperty(SecurityCreateDateProperty, value); }
        }

        /// <summary>
        /// 注册证
        /// </summary>
        [Label("注册证")]
        public static readonly IRefIdProperty RegisterInfoIdProperty = P<WorkOrder>.RegisterRefId(e => e.RegisterInfoId, ReferenceType.Normal);
        /// <summary>
        /// Registration certificate id only, nullable, with no entity property declared here.
        /// </summary>
        public double? RegisterInfoId
        {
            get { return (double?)GetRefNullableId(RegisterInfoIdProperty); }
            set { SetRefNullableId(RegisterInfoIdProperty, value); }
        }

        /// <summary>
        /// 有效期
        /// </summary>
        [Label("有效期")]
        public static readonly Property<string> EffectDayProperty = P<WorkOrder>.Register(e => e.EffectDay);
        /// <summary>
        /// Validity is stored as a string, not a date or number, so its format is whatever the
        /// writer chose.
        /// </summary>
        public string EffectDay
        {
            get { return this.GetProperty(EffectDayProperty); }
            set { this.SetProperty(EffectDayProperty, value); }
        }

        /// <summary>
        /// 绑定人
        /// </summary>
        [Label("绑定人")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<WorkOrder>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        /// <summary>
        /// The binder reference is id-only and nullable. BindDate below records when the binding
        /// was made and is set independently.
        /// </summary>
        public double? EmployeeId
        {
            get { return (double?)GetRefNullableId(EmployeeIdProperty); }
            set { SetRefNullableId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// 绑定时间
        /// </summary>
        [Label("绑定时间")]
        public static readonly Property<DateTime?> BindDateProperty = P<WorkOrder>.Register(e => e.BindDate);
        public DateTime? BindDate
        {
            get { return this.GetProperty(BindDateProperty); }
            set { this.SetProperty(BindDateProperty, value); }
        }

        /// <summary>
        /// 已生成任务
        /// </summary>
        [Label("已生成任务")]
        public static readonly Property<bool> IsGeneratedTaskProperty = P<WorkOrder>.Register(e => e.IsGeneratedTask);
        /// <summary>
        /// Stored in WO, unlike the two task flags after it, which WorkOrderConfig keeps out of the
        /// table.
        /// </summary>
        public bool IsGeneratedTask
        {
            get { return this.GetProperty(IsGeneratedTaskProperty); }
            set { this.SetProperty(IsGeneratedTaskProperty, value); }
        }

        /// <summary>
        /// 重新生成任务
        /// </summary>
        [Label("重新生成任务")]
        public static readonly Property<bool> IsReGenerateTaskProperty = P<WorkOrder>.Register(e => e.IsReGenerateTask);
        /// <summary>
        /// Not mapped to a column, so the value lives only on the loaded object and is lost once
        /// the order is loaded again from the table.
        /// </summary>
        public bool IsReGenerateTask
        {
            get { return this.GetProperty(IsReGenerateTaskProperty); }
            set { this.SetProperty(IsReGenerateTaskProperty, value); }
        }

        /// <summary>
        /// 不触发提交
        /// </summary>
        [Label("不触发提交")]
        public static readonly Property<bool> IsNotTriggerSumbitProperty = P<WorkOrder>.Register(e => e.IsNotTriggerSumbit);
        /// <summary>
        /// Also unmapped, so it must be set on the in-memory order before the code that reads it
        /// runs. A fresh load never brings it back.
        /// </summary>
        public bool IsNotTriggerSumbit
        {
            get { return this.GetProperty(IsNotTriggerSumbitProperty); }
            set { this.SetProperty(IsNotTriggerSumbitProperty, value); }
        }
        #endregion

        #region 明细

        /// <summary>
        /// 工单BOM
        /// </summary>
        [NonSerialized]
        public static readonly ListProperty<EntityList<WorkOrderBom>> BomListProperty = P<WorkOrder>.RegisterList(e => e.BomList);
        /// <summary>
        /// Read through GetLazyList and exposed without a setter, so callers edit the returned list
        /// rather than replacing it.
        /// </summary>
        public EntityList<WorkOrderBom> BomList
        {
            get { return GetLazyList(BomListProperty); }
        }

        #endregion
    }

    /// <summary>
    /// 工单表映射；任务标记只在内存里用，不建列
    /// </summary>
    internal class WorkOrderConfig : EntityConfig<WorkOrder>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties first maps every registered property to WO. The two DontMapColumn
            // calls after it then drop the task flags from that mapping.
            Meta.MapTable("WO").MapAllProperties();
            Meta.Property(WorkOrder.IsReGenerateTaskProperty).DontMapColumn();
            Meta.Property(WorkOrder.IsNotTriggerSumbitProperty).DontMapColumn();
            // Phantoms are enabled here as they are for ITEM.
            Meta.EnablePhantoms();
        }
    }
}
