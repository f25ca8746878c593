/*
 * IsAsnGeneration is an AsnDetail subtype with no members of its own; its ConditionQueryType
 * attribute names IsAsnGenerationCriteria as the query type for it. That criteria class holds the
 * filter inputs in registered managed properties: ASN number, related order number, lot code, item
 * and warehouse references, order type and a creation date range. When the criteria is run, Fetch
 * resolves AsnService from AppRuntime.Service and hands the whole criteria object to
 * GetAsnDetails. How each filter value is applied, and what an unset one means, is therefore
 * decided by that service, not here.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    /// <summary>
    /// [有ASN生成]
    /// </summary>
    [RootEntity]
    [System.Serializable]
    [ConditionQueryType(typeof(IsAsnGenerationCriteria))]
    public class IsAsnGeneration : AsnDetail
    {
    }


    /// <summary>
    /// [有ASN生成]查询条件
    /// <para>本类型代码由生成工具自动生成。</para>
    /// </summary>
    [CYVIVO.RootEntityAttribute]
    [System.Serializable]
    public class IsAsnGenerationCriteria : CYVIVO.Domain.Criteria
    {
        /// <summary>
        /// ASN单号
        /// <para>表格视图模型中对应的属性名：AsnNo。</para>
        /// </summary>
        public string AsnNo
        {
            // AsnNo is a plain string filter kept in the criteria's property store.
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// ASN单号 依赖属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("ASN单号")]
        public static readonly CYVIVO.Domain.Property<string> AsnNoProperty = CYVIVO.Domain.P<IsAsnGenerationCriteria>.Register(e => e.AsnNo);

        /// <summary>
        /// 接收关联单号到WMS任何形式的关联单号：如采购单号、调拨单号、任务单号、工序单号（入库工序、QC工序）、外协单号（外协入库、外协回库）、领料单号（生产退料、纠错退回）
        /// <para>表格视图模型中对应的属性名：OrderNo。</para>
        /// </summary>
        public string OrderNo
        {
            // OrderNo is a plain string; per its summary, it may hold any related document number,
            // such as a purchase, transfer or task order number.
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 相关单号 依赖属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("相关单号")]
        public static readonly CYVIVO.Domain.Property<string> OrderNoProperty = CYVIVO.Domain.P<IsAsnGenerationCriteria>.Register(e => e.OrderNo);

        /// <summary>
        /// 批次号如没有，根据收货单生成规则自动生成一个批次号；根据批次属性定义，自动生成批次属性。
        /// <para>表格视图模型中对应的属性名：LotCode。</para>
        /// </summary>
        public string LotCode
        {
            // LotCode is a plain string filter; its descriptor is labelled 批次.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 批次 依赖属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("批次")]
        public static readonly CYVIVO.Domain.Property<string> LotCodeProperty = CYVIVO.Domain.P<IsAsnGenerationCriteria>.Register(e => e.LotCode);

        /// <summary>
        /// ItemId
        /// <para>表格视图模型中对应的属性名：ItemId。</para>
        /// </summary>
        public double? ItemId
        {
            // The item id is stored as a nullable reference id and cast to double? on read.
            // ItemProperty is registered with RegisterRef over ItemIdProperty, which ties the Item
            // entity to this same id.
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料 依赖属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("物料")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = CYVIVO.Domain.P<IsAsnGenerationCriteria>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// [数据]物料
        /// <para>表格视图模型中对应的属性名：Item。</para>
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            // The Item entity is read and written through GetRefEntity and SetRefEntity on a
            // descriptor registered against ItemIdProperty, so it and ItemId describe one
            // reference.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = CYVIVO.Domain.P<IsAsnGenerationCriteria>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// WarehouseId
        /// <para>表格视图模型中对应的属性名：WarehouseId。</para>
        /// </summary>
        public double? WarehouseId
        {
            // WarehouseId follows the same pattern as ItemId: a nullable reference id that
            // WarehouseProperty is registered over.
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库 依赖属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("仓库")]
        public static readonly CYVIVO.Domain.IRefIdProperty WarehouseIdProperty = CYVIVO.Domain.P<IsAsnGenerationCriteria>.RegisterRefId(e => e.WarehouseId);

        /// <summary>
        /// [数据]仓库
        /// <para>表格视图模型中对应的属性名：Warehouse。</para>
        /// </summary>
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            // The Warehouse entity is tied to WarehouseIdProperty by RegisterRef, as Item is tied
            // to ItemIdProperty.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 仓库 依赖属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = CYVIVO.Domain.P<IsAsnGenerationCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// OrderType
        /// <para>表格视图模型中对应的属性名：OrderType。</para>
        /// <para>订单类型的属性信息</para>
        /// </summary>
        public Nullable<global::CYVIVO.Core.Enums.OrderType> OrderType
        {
            // OrderType is a nullable enum, so a null order type is kept apart from every defined
            // enum value.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 订单类型 依赖属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("订单类型")]
        public static readonly CYVIVO.Domain.Property<Nullable<global::CYVIVO.Core.Enums.OrderType>> OrderTypeProperty = CYVIVO.Domain.P<IsAsnGenerationCriteria>.Register(e => e.OrderType);

        /// <summary>
        /// 用户体验： 显示为 创建时间（yyyy-MM-dd HH:mm:ss）
        /// <para>用于显示的模板： #{CreateDate:yyyy-MM-dd HH:mm:ss}。</para>
        /// <para>表格视图模型中对应的属性名：CreateDate。</para>
        /// </summary>
        public global::CYVIVO.ObjectModel.DateRange CreateDate
        {
            // CreateDate holds a DateRange, not a single date. Its descriptor is registered with
            // PropertyMetadata whose DateTimePart is Month.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 创建时间 依赖属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("创建时间")]
        public static readonly CYVIVO.Domain.Property<global::CYVIVO.ObjectModel.DateRange> CreateDateProperty = CYVIVO.Domain.P<IsAsnGenerationCriteria>.Register(e => e.CreateDate, new CYVIVO.Domain.PropertyMetadata<CYVIVO.ObjectModel.DateRange>() { DateTimePart = CYVIVO.ObjectModel.DateTimePart.Month });

        /// <summary>
        /// 构造函数。
        /// </summary>
        public IsAsnGenerationCriteria()
        {
        }

        /// <summary>
        /// 实现将查询条件解释为 IQueryable实体查询的方式。
        /// </summary>
        /// <returns>实体列表。</returns>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            // AppRuntime.Service is cast to IServiceResolver before Resolve<AsnService>. If the
            // runtime service object does not implement that interface, the cast throws
            // InvalidCastException before any query is made.
            var service = ((CYVIVO.Services.IServiceResolver)AppRuntime.Service).Resolve<AsnService>();
            // The criteria passes itself, so GetAsnDetails sees every filter property set above.
            // Its returned EntityList becomes the result of Fetch unchanged.
            return service.GetAsnDetails(this);
        }
    }
}
