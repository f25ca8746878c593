/*
 * Defines a stored root entity for a wire-drawing changeover output confirmation (per its label).
 * It holds a bill number, a required work order and product, an optional machine and production
 * notice, decimal quantities, two dates, a moisture text, a changeover flag and remark, and a list
 * of feeding detail rows. Each property is a static descriptor registered through
 * P<GrassSilkTreatProduct>, and its accessor only reads or writes through that descriptor, so no
 * backing fields exist. Reference pairs split into an id descriptor and an entity descriptor
 * registered against it, and read-only view properties read codes, names and order state through
 * those references. No quantity is computed here; each holds what was assigned.
 */
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;


namespace CYVIVO.MES.GrassSilkSummarys
{
    /// <summary>
    /// 拉丝换产量确认表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(GrassSilkTreatProductCriteria))]
    [EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig))]
    [Label("拉丝换产量确认表")]
    public class GrassSilkTreatProduct : DataEntity
    {
        #region Property
        /// <summary>
        ///单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<GrassSilkTreatProduct>.Register(e => e.No);

        /// <summary>
        ///单号
        /// </summary>
        public string No
        {
            // Nothing in this class assigns the bill number; it holds whatever a caller or the
            // data layer set.
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        ///工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<GrassSilkTreatProduct>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);

        /// <summary>
        ///工单
        /// </summary>
        public double WorkOrderId
        {
            // Non-nullable, unlike MachineId and ProductionNoteId, so the design expects every
            // record to carry a work order id.
            get { return (double)this.GetRefId(WorkOrderIdProperty); }
            // Writes through WorkOrderIdProperty, the same descriptor WorkOrderProperty is
            // registered against, so the id and the WorkOrder reference share one source.
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        ///工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<GrassSilkTreatProduct>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        ///工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            // The referenced work order here is also the source that OrderState reads its State
            // from.
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        ///机台号
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<GrassSilkTreatProduct>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Normal);

        /// <summary>
        ///机台号
        /// </summary>
        public double? MachineId
        {
            // Uses the nullable id accessors, so a record may exist with no machine, although the
            // descriptor was registered with RegisterRefId<double> like the required ids.
            get { return (double?)this.GetRefNullableId(MachineIdProperty); }
            set { this.SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        ///机台号
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<GrassSilkTreatProduct>.RegisterRef<WipResource>(e => e.Machine, MachineIdProperty);

        /// <summary>
        ///机台号
        /// </summary>
        public WipResource Machine
        {
            // MachineCodeView and MachineNameView read Code and Name through this reference.
            get { return this.GetRefEntity(MachineProperty); }
            set { this.SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        ///产品
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<GrassSilkTreatProduct>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Normal);

        /// <summary>
        ///产品
        /// </summary>
        public double ProductId
        {
            // Non-nullable like WorkOrderId; its column is also indexed in the table mapping.
            get { return (double)this.GetRefId(ProductIdProperty); }
            set { this.SetRefId(ProductIdProperty, value); }
        }

        /// <summary>
        ///产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<GrassSilkTreatProduct>.RegisterRef<Item>(e => e.Product, ProductIdProperty);

        /// <summary>
        ///产品
        /// </summary>
        public Item Product
        {
            // This item supplies the ProductCode and ProductName view values below.
            get { return this.GetRefEntity(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        ///计划数量
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> FeedingWeightProperty = P<GrassSilkTreatProduct>.Register(e => e.FeedingWeight);

        /// <summary>
        ///计划数量
        /// </summary>
        public decimal FeedingWeight
        {
            // Stored under the planned-quantity label; the detail list does not feed into it here.
            get { return this.GetProperty(FeedingWeightProperty); }
            set { this.SetProperty(FeedingWeightProperty, value); }
        }

        /// <summary>
        ///当日半成品盘点
        /// </summary>
        [Label("当日半成品盘点")]
        public static readonly Property<decimal> OutputQtyProperty = P<GrassSilkTreatProduct>.Register(e => e.OutputQty);

        /// <summary>
        ///当日半成品盘点
        /// </summary>
        public decimal OutputQty
        {
            // Holds the same-day semi-finished stocktake figure, kept separate from InvQty, the
            // same-day inventory figure, with no link between the two in code.
            get { return this.GetProperty(OutputQtyProperty); }
            set { this.SetProperty(OutputQtyProperty, value); }
        }

        /// <summary>
        ///拉丝半成品产出量(含水)
        /// </summary>
        [Label("拉丝半成品产出量(含水)")]
        public static readonly Property<decimal> OutputWeightProperty = P<GrassSilkTreatProduct>.Register(e => e.OutputWeight);

        /// <summary>
        ///拉丝半成品产出量(含水)
        /// </summary>
        public decimal OutputWeight
        {
            // Drawing output weight including moisture; Moisture is only text, so no dry-weight
            // conversion happens in this class.
            get { return this.GetProperty(OutputWeightProperty); }
            set { this.SetProperty(OutputWeightProperty, value); }
        }

        /// <summary>
        ///已加捻成品量
        /// </summary>
        [Label("已加捻成品量")]
        public static readonly Property<decimal> WireDrawingProperty = P<GrassSilkTreatProduct>.Register(e => e.WireDrawing);

        /// <summary>
        ///已加捻成品量
        /// </summary>
        public decimal WireDrawing
        {
            // Despite the name, the label marks this as the quantity of finished goods already
            // twisted.
            get { return this.GetProperty(WireDrawingProperty); }
            set { this.SetProperty(WireDrawingProperty, value); }
        }

        /// <summary>
        ///加捻领用半成品量(含水)
        /// </summary>
        [Label("加捻领用半成品量(含水)")]
        public static readonly Property<decimal> SemiProductQtyProperty = P<GrassSilkTreatProduct>.Register(e => e.SemiProductQty);

        /// <summary>
        ///加捻领用半成品量(含水)
        /// </summary>
        public decimal SemiProductQty
        {
            // Semi-finished quantity taken for twisting, moisture included, like OutputWeight and
            // RealtimeQty.
            get { return this.GetProperty(SemiProductQtyProperty); }
            set { this.SetProperty(SemiProductQtyProperty, value); }
        }

        /// <summary>
        ///当日半成品库存量
        /// </summary>
        [Label("当日半成品库存量")]
        public static readonly Property<decimal> InvQtyProperty = P<GrassSilkTreatProduct>.Register(e => e.InvQty);

        /// <summary>
        ///当日半成品库存量
        /// </summary>
        public decimal InvQty
        {
            // Stored inventory figure, not derived from output minus consumption.
            get { return this.GetProperty(InvQtyProperty); }
            set { this.SetProperty(InvQtyProperty, value); }
        }

        /// <summary>
        ///实时半成品入库总量(含水)
        /// </summary>
        [Label("实时半成品入库总量(含水)")]
        public static readonly Property<decimal> RealtimeQtyProperty = P<GrassSilkTreatProduct>.Register(e => e.RealtimeQty);

        /// <summary>
        ///实时半成品入库总量(含水)
        /// </summary>
        public decimal RealtimeQty
        {
            // Realtime total of semi-finished goods received into stock, moisture included.
            get { return this.GetProperty(RealtimeQtyProperty); }
            set { this.SetProperty(RealtimeQtyProperty, value); }
        }

        /// <summary>
        ///待产数量(含水)
        /// </summary>
        [Label("待产数量(含水)")]
        public static readonly Property<decimal> DeliveredQtyProperty = P<GrassSilkTreatProduct>.Register(e => e.DeliveredQty);

        /// <summary>
        ///待产数量(含水)
        /// </summary>
        public decimal DeliveredQty
        {
            // Despite the Delivered name, the label marks this as the pending production quantity,
            // moisture included.
            get { return this.GetProperty(DeliveredQtyProperty); }
            set { this.SetProperty(DeliveredQtyProperty, value); }
        }

        /// <summary>
        ///修正待产数量
        /// </summary>
        [Label("修正待产数量")]
        public static readonly Property<decimal> CorrectQtyProperty = P<GrassSilkTreatProduct>.Register(e => e.CorrectQty);

        /// <summary>
        ///修正待产数量
        /// </summary>
        public decimal CorrectQty
        {
            // The setter only touches CorrectQty, so setting a corrected pending quantity leaves
            // DeliveredQty as it was and both stay available.
            get { return this.GetProperty(CorrectQtyProperty); }
            set { this.SetProperty(CorrectQtyProperty, value); }
        }

        /// <summary>
        ///换产时间
        /// </summary>
        [Label("换产时间")]
        public static readonly Property<DateTime?> ProductionDateProperty = P<GrassSilkTreatProduct>.Register(e => e.ProductionDate);

        /// <summary>
        ///换产时间
        /// </summary>
        public DateTime? ProductionDate
        {
            // Nullable, so the changeover time may be absent, unlike BillDate.
            get { return this.GetProperty(ProductionDateProperty); }
            set { this.SetProperty(ProductionDateProperty, value); }
        }

        /// <summary>
        ///制单日期
        /// </summary>
        [Label("制单日期")]
        public static readonly Property<DateTime> BillDateProperty = P<GrassSilkTreatProduct>.Register(e => e.BillDate);

        /// <summary>
        ///制单日期
        /// </summary>
        public DateTime BillDate
        {
            // Non-nullable DateTime, so this property cannot express a missing bill date.
            get { return this.GetProperty(BillDateProperty); }
            set { this.SetProperty(BillDateProperty, value); }
        }

        /// <summary>
        ///含水率
        /// </summary>
        [Label("含水率")]
        public static readonly Property<string> MoistureProperty = P<GrassSilkTreatProduct>.Register(e => e.Moisture);

        /// <summary>
        ///含水率
        /// </summary>
        public string Moisture
        {
            // The moisture rate is free text, not a number; any arithmetic on it needs parsing by
            // the caller.
            get { return this.GetProperty(MoistureProperty); }
            set { this.SetProperty(MoistureProperty, value); }
        }

        /// <summary>
        ///差异调整量
        /// </summary>
        [Label("差异调整量")]
        public static readonly Property<decimal> DifferenceQtyProperty = P<GrassSilkTreatProduct>.Register(e => e.DifferenceQty);

        /// <summary>
        ///差异调整量
        /// </summary>
        public decimal DifferenceQty
        {
            // No range or sign check is applied here; negative and positive adjustments are both
            // stored as given.
            get { return this.GetProperty(DifferenceQtyProperty); }
            set { this.SetProperty(DifferenceQtyProperty, value); }
        }

        /// <summary>
        ///实际投料明细
        /// </summary>
        [Label("实际投料明细")]
        public static readonly ListProperty<EntityList<GrassSilkTreatProductDtl>> GrassSilkTreatProductDtlListProperty = P<GrassSilkTreatProduct>.RegisterList(e => e.GrassSilkTreatProductDtlList);

        /// <summary>
        ///实际投料明细
        /// </summary>
        public EntityList<GrassSilkTreatProductDtl> GrassSilkTreatProductDtlList
        {
            // No setter: feeding detail rows are added or removed through the returned EntityList,
            // never by replacing the list.
            get { return this.GetLazyList(GrassSilkTreatProductDtlListProperty); }
        }

        /// <summary>
        ///换产标识
        /// </summary>
        [Label("换产标识")]
        public static readonly Property<YesNo?> ProductIdentifyProperty = P<GrassSilkTreatProduct>.Register(e => e.ProductIdentify);

        /// <summary>
        ///换产标识
        /// </summary>
        public YesNo? ProductIdentify
        {
            // Nullable, so besides the YesNo values the changeover flag can also be unset.
            get { return this.GetProperty(ProductIdentifyProperty); }
            set { this.SetProperty(ProductIdentifyProperty, value); }
        }

        /// <summary>
        ///换产备注
        /// </summary>
        [Label("换产备注")]
        public static readonly Property<string> WireTreatRemarkProperty = P<GrassSilkTreatProduct>.Register(e => e.WireTreatRemark);

        /// <summary>
        ///换产备注
        /// </summary>
        public string WireTreatRemark
        {
            // Free-text changeover remark with no length or content check in this class.
            get { return this.GetProperty(WireTreatRemarkProperty); }
            set { this.SetProperty(WireTreatRemarkProperty, value); }
        }
        /// <summary>
        ///生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<GrassSilkTreatProduct>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Normal);

        /// <summary>
        ///生产通知单
        /// </summary>
        public double? ProductionNoteId
        {
            // Optional like MachineId: the nullable accessors let a record exist without a
            // production notice.
            get { return (double?)this.GetRefNullableId(ProductionNoteIdProperty); }
            set { this.SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        ///生产通知单
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<GrassSilkTreatProduct>.RegisterRef<ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);

        /// <summary>
        ///生产通知单
        /// </summary>
        public ProductionNote ProductionNote
        {
            // Reads the notice through ProductionNoteProperty, which is registered against
            // ProductionNoteIdProperty above.
            get { return this.GetRefEntity(ProductionNoteProperty); }
            set { this.SetRefEntity(ProductionNoteProperty, value); }
        }
        /// <summary>
        ///产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<GrassSilkTreatProduct>.RegisterView(e => e.ProductCode, p => p.Product.Code);

        /// <summary>
        ///产品编码
        /// </summary>
        public string ProductCode
        {
            // View property: RegisterView maps it to Product.Code, so it has no setter and its
            // value comes from the product reference.
            get { return this.GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        ///产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<GrassSilkTreatProduct>.RegisterView(e => e.ProductName, p => p.Product.Name);

        /// <summary>
        ///产品名称
        /// </summary>
        public string ProductName
        {
            // Same view mechanism as ProductCode, reading Product.Name instead.
            get { return this.GetProperty(ProductNameProperty); }
        }

        /// <summary>
        ///机台号编码
        /// </summary>
        [Label("机台号编码")]
        public static readonly Property<string> MachineCodeViewProperty = P<GrassSilkTreatProduct>.RegisterView(e => e.MachineCodeView, p => p.Machine.Code);

        /// <summary>
        ///机台号编码
        /// </summary>
        public string MachineCodeView
        {
            // Reads Machine.Code; because MachineId is nullable, there may be no machine behind
            // this view.
            get { return this.GetProperty(MachineCodeViewProperty); }
        }

        /// <summary>
        ///机台号名称
        /// </summary>
        [Label("机台号名称")]
        public static readonly Property<string> MachineNameViewProperty = P<GrassSilkTreatProduct>.RegisterView(e => e.MachineNameView, p => p.Machine.Name);

        /// <summary>
        ///机台号名称
        /// </summary>
        public string MachineNameView
        {
            // Counterpart of MachineCodeView for Machine.Name.
            get { return this.GetProperty(MachineNameViewProperty); }
        }

        /// <summary>
        ///工单状态
        /// </summary>
        [Label("工单状态")]
        public static readonly Property<WorkOrderState> OrderStateProperty = P<GrassSilkTreatProduct>.RegisterView(e => e.OrderState, p => p.WorkOrder.State);

        /// <summary>
        ///工单状态
        /// </summary>
        public WorkOrderState OrderState
        {
            // Exposes the referenced work order's State as a non-nullable WorkOrderState, so
            // callers read order state from this record directly.
            get { return this.GetProperty(OrderStateProperty); }
        }
        #endregion 
    }

}
