/*
 * Defines the production order BOM root entity and its table mapping. The entity stores only a
 * reference to a production order. Every other scalar here is a read-only view property that
 * RegisterView derives from a path through that order, such as its quantity, code or item fields.
 * The detail rows come from a lazily loaded list. ProductionOrderBomConfig maps the entity to
 * table APS_PRO_ORDER_BOM with all registered properties and enables phantoms for it.
 */
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.APS.ProductionOrderBoms
{
    /// <summary>
    /// 生产订单BOM
    /// </summary>
    [Serializable]
    [ConditionQueryType(typeof(ProductionOrderBomCriteria))]
    [RootEntity]
    [Label("生产订单BOM")]
    public class ProductionOrderBom : DataEntity
    {
        /// <summary>
        /// ProductionOrderId
        /// </summary>
        [Label("生产订单编号")]
        public static readonly IRefIdProperty ProductionOrderIdProperty = P<ProductionOrderBom>.RegisterRefId(getExpression: e => e.ProductionOrderId, referenceType: ReferenceType.Reference);
        /// <summary>
        /// Stored id of the owning production order. The ProductionOrder reference below is
        /// registered against this id property, so both describe the same link.
        /// </summary>
        public double ProductionOrderId
        {
            get { return GetRefId<double>(ProductionOrderIdProperty); }
            set { SetRefId(ProductionOrderIdProperty, value); }
        }
        /// <summary>
        /// Entity reference paired with ProductionOrderIdProperty. The view properties below all
        /// start their paths from this reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> ProductionOrderProperty = P<ProductionOrderBom>.RegisterRef(e => e.ProductionOrder, ProductionOrderIdProperty);
        public ProductOrder ProductionOrder
        {
            get { return GetRefEntity(ProductionOrderProperty); }
            set { SetRefEntity(ProductionOrderProperty, value); }
        }

        /// <summary>
        /// 需求量
        /// </summary>
        [Required]
        [Label("需求量")]
        public static readonly Property<decimal> QtyProperty = P<ProductionOrderBom>.RegisterView(e => e.Qty, p => p.ProductionOrder.Qty);
        /// <summary>
        /// There is no setter. The value comes from the view path ProductionOrder.Qty, so it
        /// changes only when the order's quantity does.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProductionOrderBom>.RegisterView(e => e.ItemCode, p => p.ProductionOrder.Item.Code);
        /// <summary>
        /// Read through two references, ProductionOrder.Item.Code. MainItemCode below uses the same
        /// path and so always shows the same value.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductionOrderBom>.RegisterView(e => e.ItemName, p => p.ProductionOrder.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly Property<string> ProductModelProperty = P<ProductionOrderBom>.RegisterView(e => e.ProductModel, p => p.ProductionOrder.Item.Model.Name);
        /// <summary>
        /// This path goes three references deep (order, item, model). It gives the model's Name,
        /// not a code.
        /// </summary>
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
        }

        /// <summary>
        /// 生产订单BOM明细集合
        /// </summary>
        public static readonly ListProperty<EntityList<ProductionOrderBomDetail>> ProductionOrderBomDetailListProperty = P<ProductionOrderBom>.RegisterList<EntityList<ProductionOrderBomDetail>>(e => e.ProductionOrderBomDetailList);
        /// <summary>
        /// GetLazyList loads the detail rows only on first access. The controller's criteria query
        /// avoids that per-row load by listing this property in its eager-load options.
        /// </summary>
        public EntityList<ProductionOrderBomDetail> ProductionOrderBomDetailList
        {
            get { return GetLazyList(ProductionOrderBomDetailListProperty); }
        }


        /// <summary>
        /// 序列
        /// </summary>
        [Label("序列")]
        public static readonly Property<string> SeqProperty = P<ProductionOrderBom>.RegisterView(e => e.Seq, p => p.ProductionOrder.Code);
        /// <summary>
        /// Reads the order's Code. ReplateItemType, ElementNumber, ProcessSegmentCode and
        /// ProcessSegmentName below are registered with the same ProductionOrder.Code path.
        /// </summary>
        public string Seq
        {
            get { return GetProperty(SeqProperty); }
        }

        /// <summary>
        /// 替代料值
        /// </summary>
        [Label("替代料值")]
        public static readonly Property<string> ReplateItemTypeProperty = P<ProductionOrderBom>.RegisterView(e => e.ReplateItemType, p => p.ProductionOrder.Code);
        public string ReplateItemType
        {
            get { return GetProperty(ReplateItemTypeProperty); }
        }

        //主物料编码
        [Label("主物料编码")]
        public static readonly Property<string> MainItemCodeProperty = P<ProductionOrderBom>.RegisterView(e => e.MainItemCode, p => p.ProductionOrder.Item.Code);
        public string MainItemCode
        {
            get { return GetProperty(MainItemCodeProperty); }
        }

        //元件位号
        [Label("元件位号")]
        public static readonly Property<string> ElementNumberProperty = P<ProductionOrderBom>.RegisterView(e => e.ElementNumber, p => p.ProductionOrder.Code);
        public string ElementNumber
        {
            get { return GetProperty(ElementNumberProperty); }
        }

        //需求数量
        [Label("需求数量")]
        public static readonly Property<string> DemandQtyProperty = P<ProductionOrderBom>.RegisterView(e => e.DemandQty, p => p.ProductionOrder.Qty);
        public string DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
        }

        //工段编码
        [Label("工段编码")]
        public static readonly Property<string> ProcessSegmentCodeProperty = P<ProductionOrderBom>.RegisterView(e => e.ProcessSegmentCode, p => p.ProductionOrder.Code);
        public string ProcessSegmentCode
        {
            get { return GetProperty(ProcessSegmentCodeProperty); }
        }

        //工段名称
        [Label("工段名称")]
        public static readonly Property<string> ProcessSegmentNameProperty = P<ProductionOrderBom>.RegisterView(e => e.ProcessSegmentName, p => p.ProductionOrder.Code);
        public string ProcessSegmentName
        {
            get { return GetProperty(ProcessSegmentNameProperty); }
        }

    }
    /// <summary>
    /// Metadata configuration picked up for ProductionOrderBom through
    /// EntityConfig&lt;ProductionOrderBom&gt;.
    /// </summary>
    internal class ProductionOrderBomConfig : EntityConfig<ProductionOrderBom>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to table APS_PRO_ORDER_BOM and maps every registered property in
            // one call instead of naming columns one by one.
            this.Meta.MapTable("APS_PRO_ORDER_BOM")
                .MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }

}
