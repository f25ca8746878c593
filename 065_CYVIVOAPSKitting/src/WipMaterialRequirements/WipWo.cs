/*
 * Root entity for a work-in-progress work order. It holds the order number, process technology
 * order code, planned quantity and dates, special and plan detail numbers, extension property
 * strings and completed quantity, plus references to a product Item, factory, customer and
 * production resource. Values live in static Property descriptors registered with P<WipWo>, and
 * the instance properties get or set through them. The ConditionQueryType attribute names
 * WipWoCriteria, whose Fetch goes through WipWoService. Material rows come as
 * WipMaterialRequirement entities from WipMaterialRequirementList, and ProductCode and ProductName
 * are read-only views through Product.
 */
using System;
using CYVIVO.APS.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Kitting.WipMaterialRequirements
{
    /// <summary>
    /// 在制工单
    /// </summary>
    [RootEntity]
    [Serializable]
    [ConditionQueryType(typeof(WipWoCriteria))]
    [Label("在制工单")]
    public class WipWo : DataEntity
    {
        /// <summary>
        /// 工单编号
        /// <para>生产任务单编码</para>
        /// <para>Lot No</para>
        /// </summary>
        [Label("工单编号")][MaxLength(220)]
        public static readonly Property<string> WoNoProperty =
            P<WipWo>.Register(e => e.WoNo);

        /// <summary>
        /// 工单编号
        /// <para>生产任务单编码</para>
        /// <para>Lot No</para>
        /// </summary>
        public string WoNo
        {
            // The 220 limit is declared on WoNoProperty; nothing in this accessor trims or checks
            // the string.
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        /// <summary>
        /// 工艺单编码
        /// <para>编码规则：产品型号+制程Seq+系统工艺版本/客户工艺版本+工艺版本的版本号1-99</para>
        /// </summary>
        [Label("制程工艺单")][MaxLength(220)]
        public static readonly Property<string> ProcessTechOrderCodeProperty =
            P<WipWo>.Register(e => e.ProcessTechOrderCode);

        /// <summary>
        /// 工艺单编码
        /// <para>编码规则：产品型号+制程Seq+系统工艺版本/客户工艺版本+工艺版本的版本号1-99</para>
        /// </summary>
        public string ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 计划数量
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> QuantityProperty =
            P<WipWo>.Register(e => e.Quantity);
        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal Quantity
        {
            // Planned quantity is a non-nullable decimal while CompletedQty is nullable; the class
            // computes no remaining quantity from the two.
            get { return GetProperty(QuantityProperty); }
            set { SetProperty(QuantityProperty, value); }
        }


        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime> PlanStartProperty =
            P<WipWo>.Register(e => e.PlanStart);
        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime PlanStart
        {
            // PlanStart and PlanEnd are non-nullable DateTime values, and nothing in this class
            // checks that PlanEnd falls after PlanStart.
            get { return GetProperty(PlanStartProperty); }
            set { SetProperty(PlanStartProperty, value); }
        }
       

        /// <summary>
        /// 专用号
        /// </summary>
        [Label("专用号")]
        public static readonly Property<string> SpecialNoProperty =
            P<WipWo>.Register(e => e.SpecialNo);
        /// <summary>
        /// 专用号
        /// </summary>
        public string SpecialNo
        {
            get { return GetProperty(SpecialNoProperty); }
            set { SetProperty(SpecialNoProperty, value); }
        }

        /// <summary>
        /// 计划明细号
        /// </summary>
        [Label("计划明细号")]
        public static readonly Property<string> PlanTaskDetailIdProperty =
            P<WipWo>.Register(e => e.PlanTaskDetailId);
        /// <summary>
        /// 计划明细号
        /// </summary>
        public string PlanTaskDetailId
        {
            // Held as a plain string, not a reference id, so no related entity is resolved from
            // it.
            get { return GetProperty(PlanTaskDetailIdProperty); }
            set { SetProperty(PlanTaskDetailIdProperty, value); }
        }


        /// <summary>
        /// 产品
        /// </summary>
        public static readonly IRefIdProperty ProductIdProperty =
            P<WipWo>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Strong);
        /// <summary>
        /// 产品
        /// </summary>
        public double ProductId
        {
            // Non-nullable id behind Product. The (double) unbox needs GetRefId to return a boxed
            // double, unlike the nullable factory, customer and resource ids below.
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ProductProperty =
            P<WipWo>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public CYVIVO.Items.Item Product
        {
            // Resolves the product Item identified by ProductId; ProductCode and ProductName read
            // through this same reference.
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty =
            P<WipWo>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // Held independently of the ItemExtProp on each WipMaterialRequirement row; nothing in
            // this class copies one to the other.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label(" 扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty =
            P<WipWo>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 工单物料清单
        /// </summary>
        public static readonly ListProperty<EntityList<WipMaterialRequirement>> WipMaterialRequirementListProperty =
            P<WipWo>.RegisterList(e => e.WipMaterialRequirementList);
        /// <summary>
        /// 工单物料清单
        /// </summary>
        public EntityList<WipMaterialRequirement> WipMaterialRequirementList
        {
            // No setter: callers change the rows through the returned EntityList, which comes from
            // GetLazyList rather than from a field of this class.
            get { return GetLazyList(WipMaterialRequirementListProperty); }
        }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label("计划结束时间")]
        public static readonly Property<DateTime> PlanEndProperty =
           P<WipWo>.Register(e => e.PlanEnd);
        /// <summary>
        /// 计划结束时间
        /// </summary>
        public DateTime PlanEnd
        {
            get { return GetProperty(PlanEndProperty); }
            set { SetProperty(PlanEndProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty =
            P<WipWo>.RegisterRefId<double>(e => e.FactoryId, ReferenceType.Strong);
        /// <summary>
        /// 工厂
        /// </summary>
        public double? FactoryId
        {
            // Read through GetRefNullableId and cast to double?, so an absent factory gives null.
            // A boxed value of any type other than double would throw InvalidCastException.
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> FactoryProperty =
            P<WipWo>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// 工厂
        /// </summary>
        public CYVIVO.Resources.Enterprises.Enterprise Factory
        {
            // Resolves the Enterprise identified by FactoryId.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty =
            P<WipWo>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Strong);
        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId
        {
            // Same nullable id pattern as FactoryId: null when no customer is linked.
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty =
            P<WipWo>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            // Resolves the Customer identified by CustomerId.
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 生产资源
        /// </summary>
        [Label("生产资源")]
        public static readonly IRefIdProperty ResourceIdProperty =
            P<WipWo>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Strong);
        /// <summary>
        /// 生产资源
        /// </summary>
        public double? ResourceId
        {
            // Same nullable id pattern: null when no production resource is linked.
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// 生产资源
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty =
            P<WipWo>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// 生产资源
        /// </summary>
        public WipResource Resource
        {
            // Resolves the WipResource identified by ResourceId.
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 完工数量
        /// </summary>
        [Label("完工数量")]
        public static readonly Property<decimal?> CompletedQtyProperty =
            P<WipWo>.Register(e => e.CompletedQty);
        /// <summary>
        /// 完工数量
        /// </summary>
        public decimal? CompletedQty
        {
            // Nullable, so no recorded completion (null) stays distinct from zero completed.
            get { return GetProperty(CompletedQtyProperty); }
            set { SetProperty(CompletedQtyProperty, value); }
        }

        #region View Property
        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty =
            P<WipWo>.RegisterView(e => e.ProductCode,
                                                    p => p.Product.Code);
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode
        {
            // Getter only, read through the Product reference; the code is not stored on the work
            // order itself.
            get { return GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty =
            P<WipWo>.RegisterView(e => e.ProductName,
                                                      p => p.Product.Name);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            // Getter only, like ProductCode, following Product.Name.
            get { return GetProperty(ProductNameProperty); }
        }
        #endregion

    }
}
