/*
 * Describes one selectable row that pairs an ASN delivery with outsourced material issue and
 * return data, and carries no logic of its own. Each public property is a thin wrapper over a
 * static descriptor registered through P<AsnDeliverySelectReturnViewModel>, and the values live in
 * the base ViewModel's store, reached through GetProperty and SetProperty. Three references (the
 * outsourced item bill, its detail line and the item) are each split into an id property from
 * RegisterRefId and an entity property from RegisterRef that is bound to that id descriptor. The
 * ConditionQueryType attribute names AsnDeliverySelectReturnViewModelCriteria as the criteria type
 * for querying these rows. Nothing here needs a particular order of calls.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.OutSourceReturnBills;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.Items;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    ///  ASN送货明细选择委外领退数据表
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(AsnDeliverySelectReturnViewModelCriteria))]
    [Label("ASN送货明细选择委外领退数据表视图")]
	[Serializable]
    public class AsnDeliverySelectReturnViewModel : ViewModel
    {
        /// <summary>
        /// 送货Id
        /// </summary>
        public static readonly Property<double> DeliveryIdProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.DeliveryId);
        /// <summary>
        /// Every id in this class is typed double, including the reference ids handled by GetRefId
        /// and SetRefId below, so callers mapping keys into it must supply doubles.
        /// </summary>
        public double DeliveryId
        {
            // Values are not kept in fields of this class; the getter and setter hand the static
            // descriptor to the base class, which holds the value for this instance.
            get { return GetProperty(DeliveryIdProperty); }
            set { this.SetProperty(DeliveryIdProperty, value); }
        }

        /// <summary>
        /// 是否编辑状态
        /// </summary>
        public static readonly Property<bool> IsEditProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.IsEdit);
        /// <summary>
        /// Like DeliveryId, IsEdit carries no Label attribute. Nothing in this class reads or sets
        /// it, so its meaning comes entirely from the code that fills the view model.
        /// </summary>
        public bool IsEdit
        {
            get { return GetProperty(IsEditProperty); }
            set { this.SetProperty(IsEditProperty, value); }
        }

        /// <summary>
        /// 委外领退数据表Id
        /// </summary>
        [Label("委外领退数据表Id")]
        public static readonly Property<double> OutSourceReturnBillIdProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.OutSourceReturnBillId);
        /// <summary>
        /// OutSourceReturnBillId is registered with Register rather than RegisterRefId, so it is a
        /// plain number with no companion entity property, unlike the three references that follow.
        /// </summary>
        public double OutSourceReturnBillId
        {
            get { return GetProperty(OutSourceReturnBillIdProperty); }
            set { this.SetProperty(OutSourceReturnBillIdProperty, value); }
        }

        /// <summary>
        /// 委外用料清单
        /// </summary>
        [Label("委外用料清单")]
        public static readonly IRefIdProperty OutSourceItemBillIdProperty = P<AsnDeliverySelectReturnViewModel>.RegisterRefId(e => e.OutSourceItemBillId);
        /// <summary>
        /// This is the id half of the outsourced item bill reference. It goes through GetRefId and
        /// SetRefId instead of GetProperty because its descriptor came from RegisterRefId.
        /// </summary>
        public double OutSourceItemBillId
        {
            get { return GetRefId(OutSourceItemBillIdProperty); }
            set { SetRefId(OutSourceItemBillIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef receives OutSourceItemBillIdProperty, binding this entity property to that
        /// id descriptor so both describe the same reference; GetRefEntity and SetRefEntity in the
        /// base class work on that pair.
        /// </summary>
        public static readonly RefEntityProperty<OutSourceItemBill> OutSourceItemBillProperty = P<AsnDeliverySelectReturnViewModel>.RegisterRef(e => e.OutSourceItemBill, OutSourceItemBillIdProperty);
        public OutSourceItemBill OutSourceItemBill
        {
            get { return GetRefEntity<OutSourceItemBill>(OutSourceItemBillProperty); }
            set { this.SetRefEntity(OutSourceItemBillProperty, value); }
        }

        /// <summary>
        /// 委外用料清单明细
        /// </summary>
        [Label("委外用料清单明细")]
        public static readonly IRefIdProperty OutSourceItemBillDtlIdProperty = P<AsnDeliverySelectReturnViewModel>.RegisterRefId(e => e.OutSourceItemBillDtlId);
        /// <summary>
        /// This uses the same id and entity split as the item bill reference above, here for a
        /// single detail line.
        /// </summary>
        public double OutSourceItemBillDtlId
        {
            get { return GetRefId(OutSourceItemBillDtlIdProperty); }
            set { SetRefId(OutSourceItemBillDtlIdProperty, value); }
        }

        /// <summary>
        /// This is bound to OutSourceItemBillDtlIdProperty. The detail line and the bill are
        /// separate references, and this class does not check that the detail belongs to the bill.
        /// </summary>
        public static readonly RefEntityProperty<OutSourceItemBillDtl> OutSourceItemBillDtlProperty = P<AsnDeliverySelectReturnViewModel>.RegisterRef(e => e.OutSourceItemBillDtl, OutSourceItemBillDtlIdProperty);
        public OutSourceItemBillDtl OutSourceItemBillDtl
        {
            get { return GetRefEntity<OutSourceItemBillDtl>(OutSourceItemBillDtlProperty); }
            set { this.SetRefEntity(OutSourceItemBillDtlProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<AsnDeliverySelectReturnViewModel>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// This is the item reference id. ItemCode, ItemName and SpecificationModel further down
        /// are separate string properties and are not read from Item, so they can disagree with the
        /// referenced entity if only one side is set.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// This is the entity half of the item reference, bound to ItemIdProperty in the same way
        /// as the two references above.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<AsnDeliverySelectReturnViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 领料数量
        /// </summary>
        [Label("领料数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.ShippingQty);        
        /// <summary>
        /// ShippingQty, ReturnQty, RemainQty and CanReturnQty are independent stored decimals. No
        /// getter here derives one from another, so any balance among them must be computed by the
        /// code that fills the view model.
        /// </summary>
        public decimal ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
            set { this.SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// 已退数量
        /// </summary>
        [Label("已退数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { this.SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// 批次剩余数量
        /// </summary>
        [Label("批次剩余数量")]
        public static readonly Property<decimal> RemainQtyProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.RemainQty);       
        public decimal RemainQty
        {
            get { return GetProperty(RemainQtyProperty); }
            set { this.SetProperty(RemainQtyProperty, value); }
        }

        /// <summary>
        /// 物料可退数量
        /// </summary>
        [Label("物料可退数量")]
        public static readonly Property<decimal> CanReturnQtyProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.CanReturnQty);
        public decimal CanReturnQty
        {
            get { return GetProperty(CanReturnQtyProperty); }
            set { this.SetProperty(CanReturnQtyProperty, value); }
        }
       
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 物料状态
        /// </summary>
        [Label("物料状态")]
        public static readonly Property<OutItemState> OutItemStateProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.OutItemState);
        /// <summary>
        /// OutItemState is stored as its enum type through the same GetProperty and SetProperty
        /// pair as the scalar values, so no conversion happens in this class.
        /// </summary>
        public OutItemState OutItemState
        {
            get { return GetProperty(OutItemStateProperty); }
            set { this.SetProperty(OutItemStateProperty, value); }
        }

        /// <summary>
        /// 委外用料清单明细来源主键
        /// </summary>
        [Label("委外用料清单明细来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.SourceKey);
        /// <summary>
        /// SourceKey is a string kept alongside the numeric OutSourceItemBillDtlId. The class does
        /// not relate the two, so keeping them consistent is the caller's job.
        /// </summary>
        public string SourceKey
        {
            get { return GetProperty(SourceKeyProperty); }
            set { this.SetProperty(SourceKeyProperty, value); }
        }
        
        /// <summary>
        /// 委外订单号
        /// </summary>
        [Label("委外订单号")]
        public static readonly Property<string> BillFullNoProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.BillFullNo);
        /// <summary>
        /// BillFullNo, like PoFullNo below, is an order number held as text rather than as a
        /// reference, so no entity is loaded for it.
        /// </summary>
        public string BillFullNo
        {
            get { return GetProperty(BillFullNoProperty); }
            set { this.SetProperty(BillFullNoProperty, value); }
        }

        /// <summary>
        ///委外用料清单号
        /// </summary>
        [Label("委外用料清单号")]
        public static readonly Property<string> OutSourceItemBillNoProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.OutSourceItemBillNo);
        public string OutSourceItemBillNo
        {
            get { return GetProperty(OutSourceItemBillNoProperty); }
            set { this.SetProperty(OutSourceItemBillNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// These three material descriptors are plain copies set by the query. Changing Item does
        /// not update them.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]
        public static readonly Property<string> PoFullNoProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.PoFullNo);
        public string PoFullNo
        {
            get { return GetProperty(PoFullNoProperty); }
            set { this.SetProperty(PoFullNoProperty, value); }
        }

        /// <summary>
        /// 委外产品编码（产品物料编码）
        /// </summary>
        [Label("委外产品编码")]
        public static readonly Property<string> OutItemCodeProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.OutItemCode);
        /// <summary>
        /// The three OutItem properties describe the outsourced product, while ItemCode, ItemName
        /// and SpecificationModel above describe the material. Keep the two groups apart when
        /// mapping query results into this row.
        /// </summary>
        public string OutItemCode
        {
            get { return GetProperty(OutItemCodeProperty); }
            set { this.SetProperty(OutItemCodeProperty, value); }
        }

        /// <summary>
        /// 委外产品名称（产品物料名称）
        /// </summary>
        [Label("委外产品名称")]
        public static readonly Property<string> OutItemNameProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.OutItemName);
        public string OutItemName
        {
            get { return GetProperty(OutItemNameProperty); }
            set { this.SetProperty(OutItemNameProperty, value); }
        }

        /// <summary>
        /// 委外产品规格型号（产品物料规格型号）
        /// </summary>
        [Label("委外产品规格型号")]
        public static readonly Property<string> OutSpecificationModelProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.OutSpecificationModel);
        public string OutSpecificationModel
        {
            get { return GetProperty(OutSpecificationModelProperty); }
            set { this.SetProperty(OutSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 采购数量
        /// </summary>
        [Label("采购数量")]
        public static readonly Property<decimal> QuantityProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.Quantity);
        /// <summary>
        /// Quantity, UnDeliveredQty, SingleQty and NotReturnQty are non-nullable decimals, so
        /// unlike ExceptQty they cannot mark a value as absent.
        /// </summary>
        public decimal Quantity
        {
            get { return GetProperty(QuantityProperty); }
            set { this.SetProperty(QuantityProperty, value); }
        }

        /// <summary>
        /// 未建单未收数
        /// </summary>
        [Label("未建单未收数")]
        public static readonly Property<decimal> UnDeliveredQtyProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.UnDeliveredQty);
        public decimal UnDeliveredQty
        {
            get { return GetProperty(UnDeliveredQtyProperty); }
            set { this.SetProperty(UnDeliveredQtyProperty, value); }
        }

        /// <summary>
        /// 单机定额
        /// </summary>
        [Label("单机定额")]
        public static readonly Property<decimal> SingleQtyProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.SingleQty);
        public decimal SingleQty
        {
            get { return GetProperty(SingleQtyProperty); }
            set { this.SetProperty(SingleQtyProperty, value); }
        }

        /// <summary>
        /// 订单不可退(总)
        /// </summary>
        [Label("订单不可退(总)")]
        public static readonly Property<decimal> NotReturnQtyProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.NotReturnQty);
        public decimal NotReturnQty
        {
            get { return GetProperty(NotReturnQtyProperty); }
            set { this.SetProperty(NotReturnQtyProperty, value); }
        }

        /// <summary>
        /// 预期数量
        /// </summary>
        [Label("预期数量")]
        public static readonly Property<decimal?> ExceptQtyProperty = P<AsnDeliverySelectReturnViewModel>.Register(e => e.ExceptQty);
        /// <summary>
        /// ExceptQty is the only nullable quantity in this class, so null stays distinct from 0.
        /// Lifted arithmetic on it yields null whenever it is null, so callers should check
        /// HasValue before summing it with the other quantities.
        /// </summary>
        public decimal? ExceptQty
        {
            get { return GetProperty(ExceptQtyProperty); }
            set { this.SetProperty(ExceptQtyProperty, value); }
        }     
    }
}
