/*
 * Defines the stored production-advice record: a required, non-duplicate code, a demand quantity,
 * customer and factory delivery dates, order-chain codes, and references to a customer, an item
 * and an optional product BOM. Each value lives in a static registered property and is reached
 * only through GetProperty/SetProperty or the reference helpers, so every static field and its CLR
 * property must stay paired. The customer and item name, code and type are read-only views
 * computed from the referenced entities. RawMaterialDate is filled in later by
 * ProductAdviceService, and ReportId is the indexed column that ProductAdviceCriteria also
 * carries.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.ProductAdvices.Configs;
using CYVIVO.CSM.Customers;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.Kitting.ProductAdvices
{
    /// <summary>
    /// Root entity listed by Code, queried through ProductAdviceCriteria and tied to
    /// ProductAdviceNoConfig for its code numbering.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产建议")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(ProductAdviceCriteria))]
    [EntityWithConfig(typeof(ProductAdviceNoConfig))]
    public class ProductAdvice : DataEntity
    {
        #region property

        [Label("方案类型")]
        public static readonly Property<ProjectType> ProjectTypeProperty = P<ProductAdvice>.Register(e => e.ProjectType);

        /// <summary>
        /// Code is both Required and NotDuplicate, so an advice without a code, or with a code
        /// already used by another advice, fails the framework's validation.
        /// </summary>
        [Label("编号")]
        [NotDuplicate]
        [Required]
        public static readonly Property<String> CodeProperty = P<ProductAdvice>.Register(e => e.Code);

        [Label("销售订单")]
        public static readonly Property<String> SaleOrderProperty = P<ProductAdvice>.Register(e => e.SaleOrder);

        [Label("扩展属性")]
        public static readonly Property<String> ItemExtPropProperty = P<ProductAdvice>.Register(e => e.ItemExtProp);

        [Label("扩展属性值")]
        public static readonly Property<String> ItemExtPropNameProperty = P<ProductAdvice>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// Required, but nothing here checks the range, so zero or negative quantities are not
        /// rejected by this class.
        /// </summary>
        [Label("需求数量")]
        [Required]
        public static readonly Property<decimal> DemandQtyProperty = P<ProductAdvice>.Register(e => e.DemandQty);

        /// <summary>
        /// Nullable because the kitting date is not known when the advice is created;
        /// ProductAdviceCallBackListener passes demand results to
        /// ProductAdviceService.UpdateRawMaterialDate, which is where it gets set.
        /// </summary>
        [Label("齐套日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<ProductAdvice>.Register(e => e.RawMaterialDate);

        /// <summary>
        /// The customer date is required and non-nullable, while the factory date below is nullable
        /// and may stay empty.
        /// </summary>
        [Label("客户交期")]
        [Required]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<ProductAdvice>.Register(e => e.RequireDelivery);

        [Label("工厂交期")]
        public static readonly Property<DateTime?> PromiseDeliveryProperty = P<ProductAdvice>.Register(e => e.PromiseDelivery);

        [Label("生产提前期")]
        public static readonly Property<int?> ProduceLeadTimeProperty = P<ProductAdvice>.Register(e => e.ProduceLeadTime);

        [Label("需求类型")]
        public static readonly Property<DemandSourceType> DemandTypeProperty = P<ProductAdvice>.Register(e => e.DemandType);

        /// <summary>
        /// Registered as a nullable id (see CustomerId), so an advice may have no customer; the
        /// name and code views then have no customer to read from.
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<ProductAdvice>.RegisterRefId(e => e.CustomerId, ReferenceType.Precise);
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ProductAdvice>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// A view property: its value is read through the Customer reference and it has no setter,
        /// so changing the shown name means changing CustomerId, not this field.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<String> CustomerNameProperty = P<ProductAdvice>.RegisterView(e => e.CustomerName, p => p.Customer.Name);

        /// <summary>
        /// Unlike the customer and BOM ids, ItemId is read with GetRefId as a non-nullable double,
        /// so every advice is expected to point at an item.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ProductAdvice>.RegisterRefId(e => e.ItemId, ReferenceType.Precise);
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductAdvice>.RegisterRef(e => e.Item, ItemIdProperty);

        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<ProductAdvice>.RegisterView(e => e.ItemName, p => p.Item.Name);

        [Label("物料基本属性")]
        public static readonly Property<ItemType> ItemTypeProperty = P<ProductAdvice>.RegisterView(e => e.ItemType, p => p.Item.Type);

        /// <summary>
        /// The three order codes are plain strings with no reference to an order entity, so nothing
        /// here checks that they exist.
        /// </summary>
        [Label("顶层订单号")]
        public static readonly Property<String> TopOrderCodeProperty = P<ProductAdvice>.Register(e => e.TopOrderCode);

        [Label("上层订单号")]
        public static readonly Property<String> UpperOrderCodeProperty = P<ProductAdvice>.Register(e => e.UpperOrderCode);

        [Label("下层订单号")]
        public static readonly Property<String> LowerOrderCodeProperty = P<ProductAdvice>.Register(e => e.LowerOrderCode);

        [Label("订单区分")]
        public static readonly Property<CreateType> CreateTypeProperty = P<ProductAdvice>.Register(e => e.CreateType);

        /// <summary>
        /// The label sits on the id property; the id is nullable, so a specific product BOM is
        /// optional.
        /// </summary>
        [Label("指定产品BOM")]
        public static readonly IRefIdProperty ProductBomIdProperty = P<ProductAdvice>.RegisterRefId(e => e.ProductBomId, ReferenceType.Precise);
        public static readonly RefEntityProperty<ProductBom> ProductBomProperty = P<ProductAdvice>.RegisterRef(e => e.ProductBom, ProductBomIdProperty);

        /// <summary>
        /// Stored as a double, set to zero by the constructor and given a column index in
        /// ProductAdviceConfig.
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<ProductAdvice>.Register(e => e.ReportId);

        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<ProductAdvice>.RegisterView(e => e.ItemCode, p => p.Item.Code);


        [Label("客户编码")]
        public static readonly Property<String> CustomerCodeProperty = P<ProductAdvice>.RegisterView(e => e.CustomerCode, p => p.Customer.Code);

        #endregion

        /// <summary>
        /// Setting ReportId explicitly makes a newly created advice start at zero until it is
        /// assigned to a report.
        /// </summary>
        public ProductAdvice() : base()
        {
            this.ReportId = 0;
        }


        public ProjectType ProjectType
        {
            get => GetProperty(ProjectTypeProperty);
            set => SetProperty(ProjectTypeProperty, value);
        }

        public String Code
        {
            get => GetProperty(CodeProperty);
            set => SetProperty(CodeProperty, value);
        }

        public String SaleOrder
        {
            get => GetProperty(SaleOrderProperty);
            set => SetProperty(SaleOrderProperty, value);
        }
        public String ItemExtProp
        {
            get => GetProperty(ItemExtPropProperty);
            set => SetProperty(ItemExtPropProperty, value);
        }
        public String ItemExtPropName
        {
            get => GetProperty(ItemExtPropNameProperty);
            set => SetProperty(ItemExtPropNameProperty, value);
        }

        public decimal DemandQty
        {
            get => GetProperty(DemandQtyProperty);
            set => SetProperty(DemandQtyProperty, value);
        }
        public DateTime? RawMaterialDate
        {
            get => GetProperty(RawMaterialDateProperty);
            set => SetProperty(RawMaterialDateProperty, value);
        }

        public DateTime RequireDelivery
        {
            get => GetProperty(RequireDeliveryProperty);
            set => SetProperty(RequireDeliveryProperty, value);
        }


        public DateTime? PromiseDelivery
        {
            get => GetProperty(PromiseDeliveryProperty);
            set => SetProperty(PromiseDeliveryProperty, value);
        }


        public int? ProduceLeadTime
        {
            get => GetProperty(ProduceLeadTimeProperty);
            set => SetProperty(ProduceLeadTimeProperty, value);
        }

        public DemandSourceType DemandType
        {
            get => GetProperty(DemandTypeProperty);
            set => SetProperty(DemandTypeProperty, value);
        }

   
        public double? CustomerId
        {
            get => GetRefNullableId(CustomerIdProperty);
            set => SetRefNullableId(CustomerIdProperty, value);
        }

        public Customer Customer
        {
            get => GetRefEntity(CustomerProperty);
            set => SetRefEntity(CustomerProperty, value);
        }

        public String CustomerName
        {
            get => GetProperty(CustomerNameProperty);
        }
        public double ItemId
        {
            get => GetRefId(ItemIdProperty);
            set => SetRefId(ItemIdProperty, value);
        }
        public Item Item
        {
            get => GetRefEntity(ItemProperty);
            set => SetRefEntity(ItemProperty, value);
        }

        public String ItemName
        {
            get => GetProperty(ItemNameProperty);
        }

        public ItemType ItemType
        {
            get => GetProperty(ItemTypeProperty);
        }

        public String TopOrderCode
        {
            get => GetProperty(TopOrderCodeProperty);
            set => SetProperty(TopOrderCodeProperty, value);
        }
        public String UpperOrderCode
        {
            get => GetProperty(UpperOrderCodeProperty);
            set => SetProperty(UpperOrderCodeProperty, value);
        }
        public String LowerOrderCode
        {
            get => GetProperty(LowerOrderCodeProperty);
            set => SetProperty(LowerOrderCodeProperty, value);
        }
        public CreateType CreateType
        {
            get => GetProperty(CreateTypeProperty);
            set => SetProperty(CreateTypeProperty, value);
        }


        public double? ProductBomId
        {
            get => GetRefNullableId(ProductBomIdProperty);
            set => SetRefNullableId(ProductBomIdProperty, value);
        }
        public ProductBom ProductBom
        {
            get => GetRefEntity(ProductBomProperty);
            set => SetRefEntity(ProductBomProperty, value);
        }


        public double ReportId
        {
            get => GetProperty(ReportIdProperty);
            set => SetProperty(ReportIdProperty, value);
        }

        /// <summary>
        /// Getter-only views over Item.Code and Customer.Code, matching the registrations above.
        /// </summary>
        public string ItemCode { get => GetProperty(ItemCodeProperty); }
        public string CustomerCode { get => GetProperty(CustomerCodeProperty); }
    }
}
