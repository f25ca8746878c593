/*
 * Defines the persisted record of material issued to and returned from an outsourced job. Rows are
 * shown by BillFullNo and queried through OutSourceReturnBillCriteria. Each field is a static
 * managed-property registration paired with an instance accessor that reads and writes through
 * GetProperty/SetProperty or the reference helpers. Three id/reference pairs point at the
 * outsourced material list, its detail line and the material item, and stored fields hold
 * quantities, batch, state, source key and order number. Read-only view properties pull codes,
 * names and quantities from those referenced entities, and CanReturnQty stays in memory only
 * because the config class leaves it unmapped.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.MES.OutSourceReturnBills
{
    /// <summary>
    /// 委外领退数据表 数据实体
    /// </summary>
    [Serializable, RootEntity(), Label("委外领退数据表")]
    [DisplayMember(nameof(BillFullNo))]
    [ConditionQueryType(typeof(OutSourceReturnBillCriteria))]
    public class OutSourceReturnBill : DataEntity
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public OutSourceReturnBill() { }
        #endregion

        #region 方法
        #endregion

        #region 属性
        #region OutSourceItemBillId : double - 委外用料清单ID。
        /// <summary>
        /// 委外用料清单ID。
        ///</summary>
        [Label("委外用料清单")]
        public static readonly IRefIdProperty OutSourceItemBillIdProperty = P<OutSourceReturnBill>.RegisterRefId(e => e.OutSourceItemBillId);

        /// <summary>
        /// 委外用料清单ID。
        ///</summary>
        public double OutSourceItemBillId
        {
            // Reads the key side of the pair formed with OutSourceItemBillProperty below, which is
            // registered against this id property; the result is cast to double, the key type used
            // for every reference in this class.
            get { return (double)GetRefId(OutSourceItemBillIdProperty); }
            // Writes the key through SetRefId; the class keeps no separate field for the bill, so
            // the id and entity accessors both go through the same registered pair.
            set { SetRefId(OutSourceItemBillIdProperty, value); }
        }

        /// <summary>
        /// 委外用料清单。
        ///</summary>
        public static readonly RefEntityProperty<OutSourceItemBill> OutSourceItemBillProperty = P<OutSourceReturnBill>.RegisterRef(e => e.OutSourceItemBill, OutSourceItemBillIdProperty);

        /// <summary>
        /// 委外用料清单。
        ///</summary>
        public OutSourceItemBill OutSourceItemBill
        {
            // Resolves the bill through the reference registered on OutSourceItemBillIdProperty;
            // OutSourceItemBillNo, PoFullNo, OutItemCode, OutItemName, OutSpecificationModel,
            // SupplierCode, SupplierName, Quantity and UnDeliveredQty all read through this
            // reference.
            get { return GetRefEntity<OutSourceItemBill>(OutSourceItemBillProperty); }
            // Assigns the bill entity through SetRefEntity, the entity-side counterpart of the id
            // setter above.
            set { SetRefEntity(OutSourceItemBillProperty, value); }
        }
        #endregion

        #region OutSourceItemBillDtlId : double - 委外用料清单明细ID。
        /// <summary>
        /// 委外用料清单明细ID。
        ///</summary>
        [Label("委外用料清单明细")]
        public static readonly IRefIdProperty OutSourceItemBillDtlIdProperty = P<OutSourceReturnBill>.RegisterRefId(e => e.OutSourceItemBillDtlId);

        /// <summary>
        /// 委外用料清单明细ID。
        ///</summary>
        public double OutSourceItemBillDtlId
        {
            // Key of the detail line, paired with OutSourceItemBillDtlProperty the same way the
            // bill id is paired with its reference; nothing here ties this line to the bill named
            // by OutSourceItemBillId.
            get { return (double)GetRefId(OutSourceItemBillDtlIdProperty); }
            set { SetRefId(OutSourceItemBillDtlIdProperty, value); }
        }

        /// <summary>
        /// 委外用料清单明细。
        ///</summary>
        public static readonly RefEntityProperty<OutSourceItemBillDtl> OutSourceItemBillDtlProperty = P<OutSourceReturnBill>.RegisterRef(e => e.OutSourceItemBillDtl, OutSourceItemBillDtlIdProperty);

        /// <summary>
        /// 委外用料清单明细。
        ///</summary>
        public OutSourceItemBillDtl OutSourceItemBillDtl
        {
            // SingleQty is the only view property that reads through this reference, so the
            // per-unit quota comes from the detail line rather than from the header bill.
            get { return GetRefEntity<OutSourceItemBillDtl>(OutSourceItemBillDtlProperty); }
            set { SetRefEntity(OutSourceItemBillDtlProperty, value); }
        }
        #endregion

        #region ItemId : double - 物料ID。
        /// <summary>
        /// 物料ID。
        ///</summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<OutSourceReturnBill>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// 物料ID。
        ///</summary>
        public double ItemId
        {
            // Key of the material this row issues or returns, which is separate from the
            // outsourced product reached through OutSourceItemBill.Item.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料。
        ///</summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<OutSourceReturnBill>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料。
        ///</summary>
        public Item Item
        {
            // ItemCode, ItemName and SpecificationModel read through this reference and so
            // describe this row's material, while OutItemCode, OutItemName and
            // OutSpecificationModel describe the header bill's item.
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        #region ShippingQty:decimal-领料数量。

        /// <summary>
        /// ShippingQty:decimal-领料数量。(无备注信息)
        /// </summary>
        [Label("领料数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<OutSourceReturnBill>.Register(e => e.ShippingQty);

        /// <summary>
        /// ShippingQty:decimal-领料数量。(无备注信息)
        /// </summary>
        public decimal ShippingQty
        {
            // ShippingQty, ReturnQty and RemainQty are plain stored decimals; this class computes
            // none of them from the others and sets no bounds on them, so any relation between
            // them is kept by the code that fills them.
            get { return GetProperty(ShippingQtyProperty); }
            set { this.SetProperty(ShippingQtyProperty, value); }
        }
        #endregion

        #region ReturnQty:decimal-已退数量。

        /// <summary>
        /// ReturnQty:decimal-已退数量。(无备注信息)
        /// </summary>
        [Label("已退数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<OutSourceReturnBill>.Register(e => e.ReturnQty);

        /// <summary>
        /// ReturnQty:decimal-已退数量。(无备注信息)
        /// </summary>
        public decimal ReturnQty
        {
            // Returns the stored amount as last set; it is not summed from other rows here.
            get { return GetProperty(ReturnQtyProperty); }
            // Stores the value as given, with no comparison against ShippingQty or RemainQty in
            // this class.
            set { this.SetProperty(ReturnQtyProperty, value); }
        }
        #endregion

        #region RemainQty:decimal-批次剩余数量。

        /// <summary>
        /// RemainQty:decimal-批次剩余数量。(无备注信息)
        /// </summary>
        [Label("批次剩余数量")]
        public static readonly Property<decimal> RemainQtyProperty = P<OutSourceReturnBill>.Register(e => e.RemainQty);

        /// <summary>
        /// RemainQty:decimal-批次剩余数量。(无备注信息)
        /// </summary>
        public decimal RemainQty
        {
            // Labelled as a per-batch remainder and sits beside ProductBatch, but the only link
            // between the two is that they live on the same row.
            get { return GetProperty(RemainQtyProperty); }
            set { this.SetProperty(RemainQtyProperty, value); }
        }
        #endregion

        #region ProductBatch:string-生产批次

        /// <summary>
        /// ProductBatch:string-生产批次。
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<OutSourceReturnBill>.Register(e => e.ProductBatch);



        /// <summary>
        /// ProductBatch:string-生产批次。
        /// </summary>
        public string ProductBatch
        {
            // Stored as a free string; nothing here checks it against the material or the bill.
            get { return GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }
        #endregion

        #region OutItemState:OutItemState-物料状态

        /// <summary>
        /// OutItemState:OutItemState-物料状态。
        /// </summary>
        [Label("物料状态")]
        public static readonly Property<OutItemState> OutItemStateProperty = P<OutSourceReturnBill>.Register(e => e.OutItemState);



        /// <summary>
        /// OutItemState:OutItemState-物料状态。
        /// </summary>
        public OutItemState OutItemState
        {
            // Holds an OutItemState value set by callers; this entity defines no rules on moving
            // from one state to another.
            get { return GetProperty(OutItemStateProperty); }
            set { this.SetProperty(OutItemStateProperty, value); }
        }
        #endregion



        #region SourceKey : string - 委外用料清单明细来源主键字符串拼接

        /// <summary>
        /// 委外用料清单明细来源主键字符串拼接。
        ///</summary>            
        [Label("委外用料清单明细来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<OutSourceReturnBill>.Register(e => e.SourceKey);


        /// <summary>
        /// 委外用料清单明细来源主键字符串拼接。
        ///</summary>
        public string SourceKey
        {
            // Per its label, holds the detail line's source keys joined into one string; this
            // class only stores it and neither builds nor splits it.
            get { return GetProperty(SourceKeyProperty); }
            set { this.SetProperty(SourceKeyProperty, value); }
        }
        #endregion

        #region BillFullNo : string - 委外订单号
        /// <summary>
        /// 委外订单号
        ///</summary>            
        [Label("委外订单号")]
        public static readonly Property<string> BillFullNoProperty = P<OutSourceReturnBill>.Register(e => e.BillFullNo);


        /// <summary>
        /// 委外订单号
        ///</summary>
        public string BillFullNo
        {
            // BillFullNo is the DisplayMember, so this stored string is what names a row wherever
            // the entity is shown by its display member; unlike OutSourceItemBillNo it is not
            // derived from a reference.
            get { return GetProperty(BillFullNoProperty); }
            set { this.SetProperty(BillFullNoProperty, value); }
        }
        #endregion


        #region OutSourceItemBillNo : string - 委外用料清单号
        /// <summary>
        /// 委外用料清单号
        ///</summary>            
        [Label("委外用料清单号")]
        public static readonly Property<string> OutSourceItemBillNoProperty = P<OutSourceReturnBill>.RegisterView(e => e.OutSourceItemBillNo, p => p.OutSourceItemBill.No);


        /// <summary>
        /// 委外用料清单号
        ///</summary>
        public string OutSourceItemBillNo
        {
            // View property with no setter; its value follows the path given to RegisterView,
            // OutSourceItemBill then No, one hop from this row.
            get { return GetProperty(OutSourceItemBillNoProperty); }
        }
        #endregion

        #region ItemCode : string - 物料编码

        /// <summary>
        /// 物料编码。
        ///</summary>            
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OutSourceReturnBill>.RegisterView(e => e.ItemCode, p => p.Item.Code);


        /// <summary>
        /// 物料编码。
        ///</summary>
        public string ItemCode
        {
            // Read-only, following Item then Code on this row's own material.
            get { return GetProperty(ItemCodeProperty); }
        }
        #endregion

        #region ItemName : string - 物料名称

        /// <summary>
        /// 物料名称。
        ///</summary>            
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OutSourceReturnBill>.RegisterView(e => e.ItemName, p => p.Item.Name);


        /// <summary>
        /// 物料名称。
        ///</summary>
        public string ItemName
        {
            // Same path shape as ItemCode, ending at Item.Name.
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion

        #region SpecificationModel : string - 规格型号

        /// <summary>
        /// 规格型号。
        ///</summary>            
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<OutSourceReturnBill>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);


        /// <summary>
        /// 规格型号。
        ///</summary>
        public string SpecificationModel
        {
            // Ends at SpecificationModel of the row's material, not of the outsourced product.
            get { return GetProperty(SpecificationModelProperty); }
        }
        #endregion        

        #region PoFullNo : string - 采购订单
        /// <summary>
        /// 采购订单
        ///</summary>            
        [Label("采购订单")]
        public static readonly Property<string> PoFullNoProperty = P<OutSourceReturnBill>.RegisterView(e => e.PoFullNo, p => p.OutSourceItemBill.PoFullNo);


        /// <summary>
        /// 采购订单
        ///</summary>
        public string PoFullNo
        {
            // Follows OutSourceItemBill.PoFullNo, a value held on the header bill rather than on
            // this row.
            get { return GetProperty(PoFullNoProperty); }
        }
        #endregion

        #region OutItemCode : string - 委外产品编码
        /// <summary>
        /// 委外产品编码
        ///</summary>            
        [Label("委外产品编码")]
        public static readonly Property<string> OutItemCodeProperty = P<OutSourceReturnBill>.RegisterView(e => e.OutItemCode, p => p.OutSourceItemBill.Item.Code);


        /// <summary>
        /// 委外产品编码
        ///</summary>
        public string OutItemCode
        {
            // Two hops, OutSourceItemBill then its Item then Code, so this is the product of the
            // outsourced bill, not the material shown in ItemCode.
            get { return GetProperty(OutItemCodeProperty); }
        }
        #endregion

        #region OutItemName : string - 委外产品名称

        /// <summary>
        /// 委外产品名称。
        ///</summary>            
        [Label("委外产品名称")]
        public static readonly Property<string> OutItemNameProperty = P<OutSourceReturnBill>.RegisterView(e => e.OutItemName, p => p.OutSourceItemBill.Item.Name);


        /// <summary>
        /// 委外产品名称。
        ///</summary>
        public string OutItemName
        {
            // Same two-hop path as OutItemCode, ending at the product's Name.
            get { return GetProperty(OutItemNameProperty); }
        }
        #endregion

        #region OutSpecificationModel : string - 委外产品规格型号
        /// <summary>
        /// 委外产品规格型号
        ///</summary>            
        [Label("委外产品规格型号")]
        public static readonly Property<string> OutSpecificationModelProperty = P<OutSourceReturnBill>.RegisterView(e => e.OutSpecificationModel, p => p.OutSourceItemBill.Item.SpecificationModel);


        /// <summary>
        /// 委外产品规格型号
        ///</summary>
        public string OutSpecificationModel
        {
            // Same two-hop path as OutItemCode, ending at the product's SpecificationModel.
            get { return GetProperty(OutSpecificationModelProperty); }
        }
        #endregion

        #region SupplierCode : string - 供应商编码
        /// <summary>
        /// 供应商编码
        ///</summary>            
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<OutSourceReturnBill>.RegisterView(e => e.SupplierCode, p => p.OutSourceItemBill.Supplier.Code);


        /// <summary>
        /// 供应商编码
        ///</summary>
        public string SupplierCode
        {
            // Goes through OutSourceItemBill.Supplier, so the supplier belongs to the header bill
            // and is not stored on this row.
            get { return GetProperty(SupplierCodeProperty); }
        }
        #endregion

        #region SupplierName : string - 供应商名称

        /// <summary>
        /// 供应商名称。
        ///</summary>            
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<OutSourceReturnBill>.RegisterView(e => e.SupplierName, p => p.OutSourceItemBill.Supplier.Name);


        /// <summary>
        /// 供应商名称。
        ///</summary>
        public string SupplierName
        {
            // Same path as SupplierCode, ending at the supplier's Name.
            get { return GetProperty(SupplierNameProperty); }
        }
        #endregion

        #region Quantity : decimal - 采购数量
        /// <summary>
        /// 采购数量
        ///</summary>            
        [Label("采购数量")]
        public static readonly Property<decimal> QuantityProperty = P<OutSourceReturnBill>.RegisterView(e => e.Quantity, p => p.OutSourceItemBill.PurchaseOrderDetail.Quantity);


        /// <summary>
        /// 采购数量
        ///</summary>
        public decimal Quantity
        {
            // Three hops, OutSourceItemBill then its PurchaseOrderDetail then Quantity, so the
            // order quantity comes from the purchase order line and is independent of ShippingQty.
            get { return GetProperty(QuantityProperty); }
        }
        #endregion

        #region UnDeliveredQty : decimal - 未建单未收数
        /// <summary>
        /// 未建单未收数
        ///</summary>            
        [Label("未建单未收数")]
        public static readonly Property<decimal> UnDeliveredQtyProperty = P<OutSourceReturnBill>.RegisterView(e => e.UnDeliveredQty, p => p.OutSourceItemBill.PurchaseOrderDetail.UnDeliveredQty);


        /// <summary>
        /// 未建单未收数
        ///</summary>
        public decimal UnDeliveredQty
        {
            // Same path as Quantity, ending at the purchase order line's UnDeliveredQty.
            get { return GetProperty(UnDeliveredQtyProperty); }
        }
        #endregion

        #region SingleQty : decimal - 单机定额
        /// <summary>
        /// 单机定额
        ///</summary>            
        [Label("单机定额")]
        public static readonly Property<decimal> SingleQtyProperty = P<OutSourceReturnBill>.RegisterView(e => e.SingleQty, p => p.OutSourceItemBillDtl.SingleQty);


        /// <summary>
        /// 单机定额
        ///</summary>
        public decimal SingleQty
        {
            // Read from OutSourceItemBillDtl.SingleQty through the detail-line reference.
            get { return GetProperty(SingleQtyProperty); }
        }
        #endregion

        #region CanReturnQty - 物料可退数量。
        /// <summary>
        /// CanReturnQty - 物料可退数量。
        ///</summary>
        [Label("物料可退数量")]
        public static readonly Property<decimal> CanReturnQtyProperty = P<OutSourceReturnBill>.Register(e => e.CanReturnQty);


        /// <summary>
        /// CanReturnQty - 物料可退数量。
        ///</summary>
        public decimal CanReturnQty
        {
            // Registered with Register like a stored field, but OutSourceReturnBillConfig marks it
            // DontMapColumn, so the value lives only on the in-memory object and has to be set by
            // whoever loads the row.
            get { return GetProperty(CanReturnQtyProperty); }
            // Assigning it changes only the object; the value is not written to an OS_RETURN_BILL
            // column.
            set { this.SetProperty(CanReturnQtyProperty, value); }
        }
        #endregion
        #endregion
    }
}
