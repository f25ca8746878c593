/*
 * Links one lawn work order to one production note, with an optional production design and an
 * optional second note reference labelled as the factory-plan note. Each reference is a pair: an
 * id property held on the row and an entity property registered against that id, which resolves
 * the referenced object. The view properties read through those references, mostly through
 * LawnWorkOrder and its Product. Blank work-order IPN children hang off the link as a lazily
 * loaded list.
 */
using CYVIVO;
using CYVIVO.Domain;
using System;
using CYVIVO.Core.WorkOrders;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// 生产工单与生产通知单关联表 
    /// </summary>
    [Serializable, RootEntity]
    [Label("草坪生产通知单")]
    public class LawnWOProdNote : DataEntity
    {
        #region 属性
        /// <summary>
        /// Nullable: a link can exist without a production design, and the getter then returns
        /// null.
        /// </summary>
        [Label("生产设计")]
        public static readonly IRefIdProperty ProductionDesignIdProperty = P<LawnWOProdNote>.RegisterRefId(e => e.ProductionDesignId);
        public double? ProductionDesignId
        {
           get { return (double?)GetRefNullableId(ProductionDesignIdProperty); }
           set { this.SetRefNullableId(ProductionDesignIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionDesign> ProductionDesignProperty = P<LawnWOProdNote>.RegisterRef(e => e.ProductionDesign, ProductionDesignIdProperty);
        public ProductionDesign ProductionDesign
        {
            get { return GetRefEntity(ProductionDesignProperty); }
            set { SetRefEntity(ProductionDesignProperty, value); }
        }
        
        /// <summary>
        /// Non-nullable, unlike the other ids here. The getter casts GetRefId's result straight to
        /// double, so each link is meant to name a work order.
        /// </summary>
        [Label("草坪工单")]
        public static readonly IRefIdProperty LawnWorkOrderIdProperty = P<LawnWOProdNote>.RegisterRefId(e => e.LawnWorkOrderId);
        public double LawnWorkOrderId
        {
           get { return (double)GetRefId(LawnWorkOrderIdProperty); }
           set { this.SetRefId(LawnWorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<LawnWorkOrder> LawnWorkOrderProperty = P<LawnWOProdNote>.RegisterRef(e => e.LawnWorkOrder, LawnWorkOrderIdProperty);
        public LawnWorkOrder LawnWorkOrder
        {
            get { return GetRefEntity(LawnWorkOrderProperty); }
            set { SetRefEntity(LawnWorkOrderProperty, value); }
        }
        
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<LawnWOProdNote>.RegisterRefId(e => e.ProductionNoteId);
        /// <summary>
        /// Exposed as a plain double though held as a nullable reference. When no note id is set,
        /// the getter yields 0 instead of null, so test for 0 to detect a missing note. Assigning a
        /// value stores it as a nullable id.
        /// </summary>
        public double ProductionNoteId
        {
           get { return (double)(GetRefNullableId(ProductionNoteIdProperty) ?? 0d); }
           set { this.SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<LawnWOProdNote>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// A second ProductionNote reference, separate from ProductionNote above. It is nullable
        /// and can point to a different note than the one linked there.
        /// </summary>
        [Label("工厂计划生产通知单")]
        public static readonly IRefIdProperty FacProdNodeIdProperty = P<LawnWOProdNote>.RegisterRefId(e => e.FacProdNodeId);
        public double? FacProdNodeId
        {
           get { return (double?)GetRefNullableId(FacProdNodeIdProperty); }
           set { this.SetRefNullableId(FacProdNodeIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionNote> FacProdNodeProperty = P<LawnWOProdNote>.RegisterRef(e => e.FacProdNode, FacProdNodeIdProperty);
        public ProductionNote FacProdNode
        {
            get { return GetRefEntity(FacProdNodeProperty); }
            set { SetRefEntity(FacProdNodeProperty, value); }
        }

        /// <summary>
        /// View properties are read-only and resolved along the given path. This one takes the
        /// number of the linked LawnWorkOrder.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoViewProperty = P<LawnWOProdNote>.RegisterView<string>(e => e.WorkOrderNoView, p => p.LawnWorkOrder.No);
        public string WorkOrderNoView
        {
            get { return GetProperty(WorkOrderNoViewProperty); }
        }

        /// <summary>
        /// The product views go two references deep, first LawnWorkOrder and then its Product, so
        /// their values depend on the work order having a product.
        /// </summary>
        [Label("工单产品编码")]
        public static readonly Property<string> ProductCodeViewProperty = P<LawnWOProdNote>.RegisterView<string>(e => e.ProductCodeView, p => p.LawnWorkOrder.Product.Code);
        public string ProductCodeView
        {
            get { return GetProperty(ProductCodeViewProperty); }
        }

        [Label("工单产品名称")]
        public static readonly Property<string> ProductNameViewProperty = P<LawnWOProdNote>.RegisterView<string>(e => e.ProductNameView, p => p.LawnWorkOrder.Product.Name);
        public string ProductNameView
        {
            get { return GetProperty(ProductNameViewProperty); }
        }

        [Label("工单产品行距")]
        public static readonly Property<string> ProductGaugeViewProperty = P<LawnWOProdNote>.RegisterView<string>(e => e.ProductGaugeView, p => p.LawnWorkOrder.Product.Gauge);
        public string ProductGaugeView
        {
            get { return GetProperty(ProductGaugeViewProperty); }
        }

        [Label("工单产品织距")]
        public static readonly Property<string> ProductStitchRateViewProperty = P<LawnWOProdNote>.RegisterView<string>(e => e.ProductStitchRateView, p => p.LawnWorkOrder.Product.StitchRate);
        public string ProductStitchRateView
        {
            get { return GetProperty(ProductStitchRateViewProperty); }
        }

        [Label("产品型号")]
        public static readonly Property<string> ProductModelViewProperty = P<LawnWOProdNote>.RegisterView<string>(e => e.ProductModelView, p => p.LawnWorkOrder.Product.SpecificationModel);
        public string ProductModelView
        {
            get { return GetProperty(ProductModelViewProperty); }
        }

        /// <summary>
        /// Unlike the other product views, this one reads the work order's ProductId rather than
        /// going through Product, and it is typed double.
        /// </summary>
        [Label("产品Id")]
        public static readonly Property<double> ProductIdViewProperty = P<LawnWOProdNote>.RegisterView(e => e.ProductIdView, p => p.LawnWorkOrder.ProductId);
        public double ProductIdView
        {
            get { return GetProperty(ProductIdViewProperty); }
        }

        /// <summary>
        /// The only view that goes through ProductionNote rather than LawnWorkOrder. FacProdNode
        /// has no view of its own.
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProdNoteNoViewProperty = P<LawnWOProdNote>.RegisterView<string>(e => e.ProdNoteNoView, p => p.ProductionNote.No);
        public string ProdNoteNoView
        {
            get { return GetProperty(ProdNoteNoViewProperty); }
        }

        /// <summary>
        /// Typed as the WorkOrderState enum itself rather than a string, so it carries the linked
        /// order's state value directly.
        /// </summary>
        [Label("工单状态")]
        public static readonly Property<WorkOrderState> WorkStateViewProperty = P<LawnWOProdNote>.RegisterView<WorkOrderState>(e => e.WorkStateView, p => p.LawnWorkOrder.State);
        public WorkOrderState WorkStateView
        {
            get { return GetProperty(WorkStateViewProperty); }
        }

        /// <summary>
        /// Child list of BlankWOIpn rows. GetLazyList defers loading until the getter is first
        /// read. There is no setter, so the list is changed through its contents rather than
        /// replaced.
        /// </summary>
        [Label("干坯工单IPN")]
        public static readonly ListProperty<EntityList<BlankWOIpn>> BlankWOIpnsProperty = P<LawnWOProdNote>.RegisterList(e => e.BlankWOIpns);
        public EntityList<BlankWOIpn> BlankWOIpns
        {
            get { return GetLazyList(BlankWOIpnsProperty); }
        }

        #endregion




    }
}
