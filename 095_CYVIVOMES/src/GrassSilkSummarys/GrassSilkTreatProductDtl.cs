/*
 * Defines one detail row of a pending semi-finished grass-silk output summary, as a child entity
 * whose TreatProductId is registered with ReferenceType.Parent and points to its owning
 * GrassSilkTreatProduct. Each row ties a process, work order, product and component item to stored
 * decimal quantities: twisted warehousing amount, loss, day stock count, accumulated twisting,
 * feed totals and proportion. Product code, product name and work-order state are view properties
 * read through the Product and WorkOrder references and have no setters.
 * GrassSilkTreatProductDtlConfig maps the properties to one table and indexes the work-order and
 * product ids.
 */
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.GrassSilkSummarys
{
    /// <summary>
    /// 半成品草丝待产量汇总明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("半成品草丝待产量汇总明细")]
    public class GrassSilkTreatProductDtl : DataEntity
    {
        #region TreatProduct
        /// <summary>
        /// 半成品草丝待产量Id
        /// </summary>
        [Label("半成品草丝待产量汇总")]
        public static readonly IRefIdProperty TreatProductIdProperty = P<GrassSilkTreatProductDtl>.RegisterRefId<double>(e => e.TreatProductId, ReferenceType.Parent);
        /// <summary>
        /// 半成品草丝待产量
        /// </summary>
        public static readonly RefEntityProperty<GrassSilkTreatProduct> TreatProductProperty = P<GrassSilkTreatProductDtl>.RegisterRef(e => e.TreatProduct, TreatProductIdProperty);

        /// <summary>
        /// 半成品草丝待产量Id
        /// </summary>
        public double TreatProductId
        {
            // Unboxes the stored id to a plain double, unlike the nullable reads in the criteria
            // class; the type leaves no way to express a missing parent.
            get { return (double)this.GetRefId(TreatProductIdProperty); }
            set { this.SetRefId(TreatProductIdProperty, value); }
        }
        /// <summary>
        /// 半成品草丝待产量
        /// </summary>
        public GrassSilkTreatProduct TreatProduct
        {
            // Returns the owning summary entity; RegisterRef binds it to TreatProductIdProperty,
            // so the entity and the id describe one reference.
            get { return this.GetRefEntity(TreatProductProperty); }
            set { this.SetRefEntity(TreatProductProperty, value); }
        }
        #endregion TreatProduct

        #region ProcessId
        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<GrassSilkTreatProductDtl>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Tech.Processs.Process> ProcessProperty = P<GrassSilkTreatProductDtl>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessId
        {
            // Like the parent id, the process id is read as a plain double, so a value is expected
            // here.
            get { return (double)this.GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public Tech.Processs.Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
        #endregion ProcessId

        #region WorkOrderId
        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<GrassSilkTreatProductDtl>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<MES.WorkOrders.WorkOrder> WorkOrderProperty = P<GrassSilkTreatProductDtl>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId
        {
            // The table configuration indexes this id, and the OrderState view column at the end
            // reads State through this reference.
            get { return (double)this.GetRefId(WorkOrderIdProperty); }
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public MES.WorkOrders.WorkOrder WorkOrder
        {
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion WorkOrderId

        #region OutputQty
        /// <summary>
        /// 加捻入库量
        /// </summary>
        [Label("加捻入库量")]
        public static readonly Property<decimal> OutputQtyProperty = P<GrassSilkTreatProductDtl>.Register(e => e.OutputQty);
        /// <summary>
        /// 加捻入库量
        /// </summary>
        public decimal OutputQty
        {
            // The setter passes any decimal straight to SetProperty with no range check here, so
            // zero or negative amounts are kept as given.
            get { return this.GetProperty(OutputQtyProperty); }
            set { this.SetProperty(OutputQtyProperty, value); }
        }
        #endregion OutputQty

        #region LossRatio -->损耗比例
        /// <summary>
        /// 损耗比例
        /// </summary>
        [Label("损耗数量")]
        public static readonly Property<decimal> LossRatioProperty = P<GrassSilkTreatProductDtl>.Register(e => e.LossRatio);
        /// <summary>
        /// 损耗比例
        /// </summary>
        public decimal LossRatio
        {
            // The name and summary say ratio while the label says loss quantity; the code stores a
            // plain decimal and does not fix it as a fraction or an amount.
            get { return this.GetProperty(LossRatioProperty); }
            set { this.SetProperty(LossRatioProperty, value); }
        }
        #endregion LossRatio -->损耗比例

        #region OnQty --> 当日成品盘点
        /// <summary>
        /// 当日成品盘点
        /// </summary>
        [Label("当日成品盘点")]
        public static readonly Property<decimal> OnQtyProperty = P<GrassSilkTreatProductDtl>.Register(e => e.OnQty);
        /// <summary>
        /// 当日成品盘点
        /// </summary>
        public decimal OnQty
        {
            // Stores the day's finished-goods count named by its label; nothing in this entity
            // computes it.
            get { return this.GetProperty(OnQtyProperty); }
            set { this.SetProperty(OnQtyProperty, value); }
        }
        #endregion

        #region AccumulateQty -->累计已加捻量
        /// <summary>
        /// 累计已加捻量
        /// </summary>
        [Label("累计已加捻量")]
        public static readonly Property<decimal> AccumulateQtyProperty = P<GrassSilkTreatProductDtl>.Register(e => e.AccumulateQty);
        /// <summary>
        /// 累计已加捻量
        /// </summary>
        public decimal AccumulateQty
        {
            // Holds a running twisted total by its label, but this entity only stores the value
            // and never adds to it itself.
            get { return this.GetProperty(AccumulateQtyProperty); }
            set { this.SetProperty(AccumulateQtyProperty, value); }
        }
        #endregion AccumulateQty -->累计已加捻量

        #region MistakeQty
        /// <summary>
        /// 半成品投料误差数量
        /// </summary>
        [Label("非半成品投料总量")]
        public static readonly Property<decimal> MistakeQtyProperty = P<GrassSilkTreatProductDtl>.Register(e => e.MistakeQty);
        /// <summary>
        /// 半成品投料误差数量
        /// </summary>
        public decimal MistakeQty
        {
            // Documented as a feed error quantity while its label reads total non-semi-finished
            // feed; the property itself is a stored decimal.
            get { return this.GetProperty(MistakeQtyProperty); }
            set { this.SetProperty(MistakeQtyProperty, value); }
        }
        #endregion MistakeQty

        #region ProductId
        /// <summary>
        /// 产品Id
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<GrassSilkTreatProductDtl>.RegisterRefId<double>(e => e.ProductId);
        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ProductProperty = P<GrassSilkTreatProductDtl>.RegisterRef(e => e.Product, ProductIdProperty);

        /// <summary>
        /// 产品Id
        /// </summary>
        public double ProductId
        {
            // The table configuration indexes this id, and the ProductCode and ProductName view
            // columns below read through this reference.
            get { return (double)this.GetRefId(ProductIdProperty); }
            set { this.SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        public Items.Item Product
        {
            get { return this.GetRefEntity(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }
        #endregion ProductId

        #region SectionItemId
        /// <summary>
        /// SectionItem uses Item, the same type as Product, so a component is an item record just
        /// like the product.
        /// </summary>
        [Label("组件Id")]
        public static readonly IRefIdProperty SectionItemIdProperty = P<GrassSilkTreatProductDtl>.RegisterRefId<double>(p => p.SectionItemId);
        public static readonly RefEntityProperty<Item> SectionItemProperty = P<GrassSilkTreatProductDtl>.RegisterRef(p => p.SectionItem, SectionItemIdProperty);

        /// <summary>
        /// 组件Id
        /// </summary>
        public double SectionItemId
        {
            // A plain double like the other reference ids; the configuration stores this column
            // but does not index it.
            get { return (double)this.GetRefId(SectionItemIdProperty); }
            set { this.SetRefId(SectionItemIdProperty, value); }
        }
        /// <summary>
        /// 组件
        /// </summary>
        public Item SectionItem
        {
            get { return this.GetRefEntity(SectionItemProperty); }
            set { this.SetRefEntity(SectionItemProperty, value); }
        }
        #endregion

        #region SectionItemCode
        /// <summary>
        /// SectionCode and SectionName are registered with Register, not RegisterView, so they are
        /// stored values held apart from SectionItem rather than read through it.
        /// </summary>
        [Label("组件编码")]
        public static readonly Property<string> SectionCodeProperty = P<GrassSilkTreatProductDtl>.Register(p => p.SectionCode);
        /// <summary>
        /// 组件编码
        /// </summary>
        public string SectionCode
        {
            get { return this.GetProperty(SectionCodeProperty); }
            set { this.SetProperty(SectionCodeProperty, value); }
        }
        #endregion SectionItemCode

        #region SectionItemName
        [Label("组件名称")]
        public static readonly Property<string> SectionNameProperty = P<GrassSilkTreatProductDtl>.Register(p => p.SectionName);
        /// <summary>
        /// 组件名称
        /// </summary>
        public string SectionName
        {
            get { return this.GetProperty(SectionNameProperty); }
            set { this.SetProperty(SectionNameProperty, value); }
        }
        #endregion SectionItemName

        #region FeedingWeight
        /// <summary>
        /// 投料重量
        /// </summary>
        [Label("加捻上料采集量(含水)")]
        public static readonly Property<decimal> FeedingTotalProperty = P<GrassSilkTreatProductDtl>.Register(p => p.FeedingTotal);
        /// <summary>
        /// 投料重量
        /// </summary>
        public decimal FeedingTotal
        {
            // By its label, this is the collected twisting feed amount including water.
            get { return this.GetProperty(FeedingTotalProperty); }
            set { this.SetProperty(FeedingTotalProperty, value); }
        }
        #endregion FeedingWeight

        #region Moisture
        /// <summary>
        /// 半成品投料量(含水)
        /// </summary>
        [Label("半成品投料量(含水)")]
        public static readonly Property<decimal> MoistureProperty = P<GrassSilkTreatProductDtl>.Register(p => p.Moisture);
        /// <summary>
        /// 半成品投料量(含水)
        /// </summary>
        public decimal Moisture
        {
            // Despite the name Moisture, the label marks this as the semi-finished feed amount
            // including water, not an amount of water alone.
            get { return this.GetProperty(MoistureProperty); }
            set { this.SetProperty(MoistureProperty, value); }
        }
        #endregion Moisture

        #region Proportion
        /// <summary>
        /// 占比
        /// </summary>
        [Label("投料比例")]
        public static readonly Property<decimal> ProportionProperty = P<GrassSilkTreatProductDtl>.Register(p => p.Proportion);
        /// <summary>
        /// 占比
        /// </summary>
        public decimal Proportion
        {
            // Proportion keeps the number while ProportionView keeps a separate string; nothing
            // here keeps the two in step, so callers must set both.
            get { return this.GetProperty(ProportionProperty); }
            set { this.SetProperty(ProportionProperty, value); }
        }
        #endregion Proportion

        #region ProportionView
        /// <summary>
        /// 占比显示
        /// </summary>
        [Label("投料比例")]
        public static readonly Property<string> ProportionViewProperty = P<GrassSilkTreatProductDtl>.Register(p => p.ProportionView);
        /// <summary>
        /// 占比显示
        /// </summary>
        public string ProportionView
        {
            // Uses the same label as Proportion, so both columns show one caption.
            get { return this.GetProperty(ProportionViewProperty); }
            set { this.SetProperty(ProportionViewProperty, value); }
        }
        #endregion ProportionView

        #region 展示列
        #region ProductCode
        /// <summary>
        /// 展示列 编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<GrassSilkTreatProductDtl>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string ProductCode
        {
            // Read-only: RegisterView over p.Product.Code takes the value from the referenced
            // product, so there is no setter to assign.
            get { return this.GetProperty(ProductCodeProperty); }
        }
        #endregion ProductCode

        #region ProductName
        /// <summary>
        /// 展示列 名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<GrassSilkTreatProductDtl>.RegisterView(e => e.ProductName, p => p.Product.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string ProductName
        {
            // Follows the ProductCode pattern but reads the product's Name.
            get { return this.GetProperty(ProductNameProperty); }
        }
        #endregion ProductName
        #region OrderState
        /// <summary>
        /// 展示列 工单状态
        /// </summary>
        [Label("工单状态")]
        public static readonly Property<WorkOrderState> OrderStateProperty = P<GrassSilkTreatProductDtl>.RegisterView(e => e.OrderState, p => p.WorkOrder.State);
        /// <summary>
        /// 工单状态
        /// </summary>
        public WorkOrderState OrderState
        {
            // Reflects the State of the referenced work order, typed as WorkOrderState from
            // CYVIVO.Core.WorkOrders.
            get { return this.GetProperty(OrderStateProperty); }
        }
        #endregion OrderState
        #endregion
    }

    /// <summary>
    /// Framework metadata for GrassSilkTreatProductDtl, declared by deriving from
    /// EntityConfig&lt;GrassSilkTreatProductDtl&gt;.
    /// </summary>
    class GrassSilkTreatProductDtlConfig : EntityConfig<GrassSilkTreatProductDtl>
    {
        protected override void ConfigMeta()
        {
            // MapTable names the table ZENNOTIA_GRASSSILK_TREAT_DTL, and MapAllProperties maps the
            // entity's properties to it in one call rather than one by one.
            Meta.MapTable("ZENNOTIA_GRASSSILK_TREAT_DTL").MapAllProperties();
            // Only WorkOrderId and ProductId get indexes; TreatProductId, ProcessId and
            // SectionItemId get none.
            Meta.Property(GrassSilkTreatProductDtl.WorkOrderIdProperty).ColumnMeta.HasIndex();
            Meta.Property(GrassSilkTreatProductDtl.ProductIdProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
        }
    }
}
