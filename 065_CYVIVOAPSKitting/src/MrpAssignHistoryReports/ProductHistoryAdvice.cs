/*
 * Stores a historical snapshot of a kitting report's production advice, together with the mapping
 * that persists it. Each value is declared as a static descriptor registered with
 * P<ProductHistoryAdvice>, and its accessor reads and writes through the base entity's
 * GetProperty/SetProperty rather than a field. Customer, Item and ProductBom are each stored as an
 * id property plus an entity property registered against that id. CustomerName, ItemName and
 * ItemType are view properties drawn from those references and have getters only. The config class
 * maps every registered property to APS_PRODUCT_HIS_ADVICE, indexes ReportId, and turns off data
 * sync and phantoms.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Common;
using CYVIVO.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.MrpAssignReports;

using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 齐套分析报告-生产建议实体(历史版本)
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("生产建议(历史版本)")]
    [ConditionQueryType(typeof(ProductHistoryAdviceCriteria))]
    public class ProductHistoryAdvice : DataEntity
    {
        #region RootEntity属性

        #region property Code

        /// <summary>
        /// 编号
        /// </summary>
        [Label("编号")]
        public static readonly Property<string> CodeProperty = P<ProductHistoryAdvice>.Register(e => e.Code);

        /// <summary>
        /// 编号
        /// </summary>
        public string Code
        {
            // The value is read through CodeProperty, the static descriptor registered above,
            // because the class keeps no backing field of its own.
            get { return GetProperty(CodeProperty); }
            // Writes use the same descriptor, so the stored value is the one that MapAllProperties
            // in the config class ties to a column of the table.
            set { SetProperty(CodeProperty, value); }
        }

        #endregion // property Code

        #region property SaleOrder

        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<ProductHistoryAdvice>.Register(e => e.SaleOrder);

        /// <summary>
        /// 销售订单
        /// </summary>
        public string SaleOrder
        {
            // The sales order is kept as plain text rather than as a reference to an order entity,
            // so nothing here looks it up or checks that it exists.
            get { return GetProperty(SaleOrderProperty); }
            set { SetProperty(SaleOrderProperty, value); }
        }

        #endregion // property SaleOrder

        #region property ItemExtProp

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ProductHistoryAdvice>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // ItemExtProp and ItemExtPropName are two independent strings, and nothing in this
            // class keeps them consistent with each other or with Item.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        #endregion // property ItemExtProp

        #region property ItemExtPropName

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ProductHistoryAdvice>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        #endregion // property ItemExtPropName

        #region property DemandQty

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<ProductHistoryAdvice>.Register(e => e.DemandQty);

        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal DemandQty
        {
            // The quantity is a decimal, so fractional amounts stay exact. There is no range
            // check, so a zero or negative value is stored exactly as it is given.
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }

        #endregion // property DemandQty

        #region property RawMaterialDate

        /// <summary>
        /// 齐套日期
        /// </summary>
        [Label("齐套日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<ProductHistoryAdvice>.Register(e => e.RawMaterialDate);

        /// <summary>
        /// 齐套日期
        /// </summary>
        public DateTime? RawMaterialDate
        {
            // The kitting date is nullable, so a null result means no date was recorded. Callers
            // must handle null before comparing it with RequireDelivery.
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }

        #endregion  // property RawMaterialDate

        #region property RequireDelivery

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<ProductHistoryAdvice>.Register(e => e.RequireDelivery);

        /// <summary>
        /// 客户交期
        /// </summary>
        public DateTime RequireDelivery
        {
            // Unlike PromiseDelivery and RawMaterialDate, the customer date is a non-nullable
            // DateTime, so an absent date cannot be represented as null.
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        #endregion // property RequireDelivery

        #region property PromiseDelivery

        /// <summary>
        /// 工厂交期
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime?> PromiseDeliveryProperty = P<ProductHistoryAdvice>.Register(e => e.PromiseDelivery);

        /// <summary>
        /// 工厂交期
        /// </summary>
        public DateTime? PromiseDelivery
        {
            // The factory date is nullable and can therefore be missing while the customer date is
            // set. Any comparison of the two must allow for null.
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }

        #endregion // property PromiseDelivery

        #region property ProduceLeadTime

        /// <summary>
        /// 生产提前期
        /// </summary>
        [Label("生产提前期")]
        public static readonly Property<int?> ProduceLeadTimeProperty = P<ProductHistoryAdvice>.Register(e => e.ProduceLeadTime);

        /// <summary>
        /// 生产提前期
        /// </summary>
        public int? ProduceLeadTime
        {
            // The lead time is an int?, so null keeps "not set" apart from a lead time of zero.
            get { return GetProperty(ProduceLeadTimeProperty); }
            set { SetProperty(ProduceLeadTimeProperty, value); }
        }

        #endregion // property ProduceLeadTime

        #region property TopOrderCode

        /// <summary>
        /// 顶层订单号
        /// </summary>
        [Label("顶层订单号")]
        public static readonly Property<string> TopOrderCodeProperty = P<ProductHistoryAdvice>.Register(e => e.TopOrderCode);

        /// <summary>
        /// 顶层订单号
        /// </summary>
        public string TopOrderCode
        {
            // TopOrderCode, UpperOrderCode and LowerOrderCode are free strings that describe the
            // order chain. None of them is a reference, and the config does not index any of them.
            get { return GetProperty(TopOrderCodeProperty); }
            set { SetProperty(TopOrderCodeProperty, value); }
        }

        #endregion // property TopOrderCode

        #region property UpperOrderCode

        /// <summary>
        /// 上层订单号
        /// </summary>
        [Label("上层订单号")]
        public static readonly Property<string> UpperOrderCodeProperty = P<ProductHistoryAdvice>.Register(e => e.UpperOrderCode);

        /// <summary>
        /// 上层订单号
        /// </summary>
        public string UpperOrderCode
        {
            get { return GetProperty(UpperOrderCodeProperty); }
            set { SetProperty(UpperOrderCodeProperty, value); }
        }


        /// <summary>
        /// 下层订单号
        /// </summary>
        [Label("下层订单号")]
        public static readonly Property<string> LowerOrderCodeProperty = P<ProductHistoryAdvice>.Register(e => e.LowerOrderCode);

        /// <summary>
        /// 下层订单号
        /// </summary>
        public string LowerOrderCode
        {
            // LowerOrderCode sits inside the UpperOrderCode region, but it is registered and
            // mapped like every other property.
            get { return GetProperty(LowerOrderCodeProperty); }
            set { SetProperty(LowerOrderCodeProperty, value); }
        }
        #endregion // property LowerOrderCode
        #region property ReportId

        /// <summary>
        /// 报告ID
        /// </summary>
        [Label("报告ID")]
        public static readonly Property<double> ReportIdProperty = P<ProductHistoryAdvice>.Register(e => e.ReportId);

        /// <summary>
        /// 报告ID
        /// </summary>
        public double ReportId
        {
            // ReportId is registered with Register, not RegisterRefId, so it is a bare number with
            // no navigation property. The config gives it the only column index on this table.
            get { return GetProperty(ReportIdProperty); }
            set { SetProperty(ReportIdProperty, value); }
        }

        #endregion // property ReportId

        #region property ProjectType

        /// <summary>
        /// 方案类型
        /// </summary>
        [Label("方案类型")]
        public static readonly Property<ProjectType> ProjectTypeProperty = P<ProductHistoryAdvice>.Register(e => e.ProjectType);

        /// <summary>
        /// 方案类型
        /// </summary>
        public ProjectType ProjectType
        {
            // The scheme type is stored as an enum value exactly as it is assigned, with no
            // validation in this class.
            get { return GetProperty(ProjectTypeProperty); }
            set { SetProperty(ProjectTypeProperty, value); }
        }

        #endregion

        #endregion // RootEntity属性

        #region reference
        /// <summary>
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<ProductHistoryAdvice>.Register(e => e.DemandSourceType);

        /// <summary>
        /// 需求来源类型
        /// </summary>
        public DemandSourceType DemandSourceType
        {
            // DemandSourceType is an ordinary enum property, even though it sits in the reference
            // region.
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
        }
        #region customer 客户
        /// <summary>
        /// 属性: 客户, 描述: 引用客户[Customer]的主键,用于记录客户
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<ProductHistoryAdvice>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// 属性: 客户, 描述: 引用客户[Customer]的主键,用于记录客户
        /// </summary>
        public double? CustomerId
        {
            // GetRefNullableId matches the double? type, so a null CustomerId means the advice has
            // no customer. ItemId below uses GetRefId and is a plain double.
            get { return GetRefNullableId(CustomerIdProperty); }
            // CustomerProperty is registered against CustomerIdProperty, so this id and the
            // Customer entity describe the same link.
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 属性: 客户, 描述: 引用客户[Customer]的主键,用于记录客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ProductHistoryAdvice>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 属性: 客户, 描述: 引用客户[Customer]的主键,用于记录客户
        /// </summary>
        public Customer Customer
        {
            // The customer entity is reached through the reference property bound to
            // CustomerIdProperty, not through a separately stored object.
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 属性: 客户名称, 描述: 客户名称,Customer.Name, 视图属性
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ProductHistoryAdvice>.RegisterView(e => e.CustomerName
            , p => p.Customer.Name);
        /// <summary>
        /// 属性: 客户名称, 描述: 客户名称,Customer.Name, 视图属性
        /// </summary>
        public string CustomerName
        {
            // There is only a getter, because CustomerName is a view property registered with p =>
            // p.Customer.Name. Its value comes from the referenced customer, and changing it means
            // changing CustomerId.
            get
            {
                return GetProperty(CustomerNameProperty);
            }
        }

        #endregion //customer 客户
        #region item 物料

        /// <summary>
        /// 属性: 物料, 描述: 引用物料[Item]的主键,用于记录物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ProductHistoryAdvice>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// 属性: 物料, 描述: 引用物料[Item]的主键,用于记录物料
        /// </summary>
        public double ItemId
        {
            // ItemId uses the non-nullable form, unlike CustomerId and ProductBomId, so the type
            // itself gives no null state for a missing item.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 属性: 物料, 描述: 引用物料[Item]的主键,用于记录物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductHistoryAdvice>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 属性: 物料, 描述: 引用物料[Item]的主键,用于记录物料
        /// </summary>
        public Item Item
        {
            // The Item entity is reached through ItemProperty, which is registered against
            // ItemIdProperty, so it follows whatever id is stored.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 属性: 物料名称, 描述: 物料名称,Item.Name, 视图属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductHistoryAdvice>.RegisterView(e => e.ItemName
            , p => p.Item.Name);
        /// <summary>
        /// 属性: 物料名称, 描述: 物料名称,Item.Name, 视图属性
        /// </summary>
        public string ItemName
        {
            // ItemName is a view of Item.Name with no setter. The name shown follows the
            // referenced item, not a copy kept on this row.
            get
            {
                return GetProperty(ItemNameProperty);
            }
        }

        /// <summary>
        /// 属性: 物料基本属性, 描述: 物料基本属性(反范式)，Item.Type:Inventory内部库物料/Made客制化物料/Spare备货物料
        /// </summary>
        [Label("物料基本属性")]
        public static readonly Property<ItemType> ItemTypeProperty = P<ProductHistoryAdvice>.RegisterView(e => e.ItemType
            , p => p.Item.Type);
        /// <summary>
        /// 属性: 物料基本属性, 描述: 物料基本属性(反范式)，Item.Type:Inventory内部库物料/Made客制化物料/Spare备货物料
        /// </summary>
        public ItemType ItemType
        {
            // ItemType is read from Item.Type through the view registration. The doc comment above
            // lists Inventory, Made and Spare as its kinds.
            get
            {
                return GetProperty(ItemTypeProperty);
            }
        }

        #endregion // 物料
        #region 订单区分

        /// <summary>
        /// 属性: 订单区分, 描述: 订单区分,CreateType.Inventory:库存订单/CreateType.Order:OT订单/
        ///      CreateType.StockUp:FS订单/CreateType.UNKnow:未知/
        /// </summary>
        [Label("订单区分")]
        public static readonly Property<CreateType> CreateTypeProperty = P<ProductHistoryAdvice>.Register(e => e.CreateType);
        /// <summary>
        /// 属性: 订单区分, 描述: 订单区分,CreateType.Inventory:库存订单/CreateType.Order:OT订单/
        ///      CreateType.StockUp:FS订单/CreateType.UNKnow:未知/
        /// </summary>
        public CreateType CreateType
        {
            // The order kind is stored directly as a CreateType value. The doc comment above names
            // the four values it is described as taking.
            get { return GetProperty(CreateTypeProperty); }
            set { SetProperty(CreateTypeProperty, value); }
        }

        #endregion // 订单区分
        #region 产品结构

        /// <summary>
        /// 属性: 产品结构, 描述: 引用产品结构[ProductBom]的主键,用于记录产品结构
        /// </summary>
        public static readonly IRefIdProperty ProductBomIdProperty = P<ProductHistoryAdvice>.RegisterRefId(e => e.ProductBomId);
        /// <summary>
        /// 属性: 产品结构, 描述: 引用产品结构[ProductBom]的主键,用于记录产品结构
        /// </summary>
        public double? ProductBomId
        {
            // The BOM id is nullable, like CustomerId, so an advice row can exist without a
            // product structure.
            get { return GetRefNullableId(ProductBomIdProperty); }
            set { SetRefNullableId(ProductBomIdProperty, value); }
        }

        /// <summary>
        /// 属性: 产品结构, 描述: 引用产品结构[ProductBom]的主键,用于记录产品结构
        /// </summary>
        public static readonly RefEntityProperty<ProductBom> ProductBomProperty = P<ProductHistoryAdvice>.RegisterRef(e => e.ProductBom, ProductBomIdProperty);
        /// <summary>
        /// 属性: 产品结构, 描述: 引用产品结构[ProductBom]的主键,用于记录产品结构
        /// </summary>
        public ProductBom ProductBom
        {
            // ProductBom is registered against ProductBomIdProperty, so the entity and the id
            // above stand for the same link.
            get { return GetRefEntity(ProductBomProperty); }
            set { SetRefEntity(ProductBomProperty, value); }
        }

        #endregion // 产品结构
        #endregion //reference

    }

    /// <summary>
    /// 生产建议 配置类
    /// </summary>
    internal class ProductHistoryAdviceConfig : EntityConfig<ProductHistoryAdvice>
    {
        /// <summary>
        /// 配置实体属性
        /// </summary>
        protected override void ConfigMeta()
        {
            // 映射表, 名称: APS_PRODUCT_HIS_ADVICE
            Meta.MapTable("APS_PRODUCT_HIS_ADVICE").MapAllProperties();
           
            //外键索引字段
            Meta.Property(ProductHistoryAdvice.ReportIdProperty).ColumnMeta.HasIndex();
            //配置不使用数据同步
            Meta.DisableDataSync();
            //配置不使用虚线
            Meta.DisablePhantoms();


        }
    }
}
