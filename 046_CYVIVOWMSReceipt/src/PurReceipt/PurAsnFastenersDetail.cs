/*
 * Records, for one ASN detail line, the deduction against one purchase-order outsourcing line. The
 * actual deducted quantity, lot code and read-only flag are stored here. The line number, item
 * data, quantities and ASN state are view values read through the two references. The ASN detail
 * reference is strong and the outsourcing reference is weak. TheoryQty scales the outsourcing
 * line's payable quantity by the share of the order quantity actually received.
 * PurAsnDetailController's sync methods create these rows with only the two ids set.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Core;
using CYVIVO.Core.Lib.Extent;

namespace CYVIVO.WMS.Receipt.PurReceipt
{
    /// <summary>
    /// ASN委外扣料明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("委外扣料明细")]
    public class PurAsnFastenersDetail : DataEntity
    {
        /// <summary>
        /// 收货明细Id
        /// </summary>
        [Label("收货明细")]
		public static readonly IRefIdProperty PurAsnDetailIdProperty = P<PurAsnFastenersDetail>
			.RegisterRefId<double>(e => e.PurAsnDetailId, ReferenceType.Strong);

		/// <summary>
		/// Casts the stored reference id to double. This id is the strong reference.
		/// </summary>
		public double PurAsnDetailId
		{
			get { return (double)GetRefId(PurAsnDetailIdProperty); }
			set { this.SetRefId(PurAsnDetailIdProperty, value); }
		}

		public static readonly RefEntityProperty<PurAsnDetail> PurAsnDetailProperty = P<PurAsnFastenersDetail>.RegisterRef<PurAsnDetail>(e => e.PurAsnDetail, PurAsnDetailIdProperty);

		/// <summary>
		/// 收货明细
		/// </summary>
		public PurAsnDetail PurAsnDetail
		{
			// Resolved through PurAsnDetailIdProperty, which backs this entity reference.
			get { return GetRefEntity<PurAsnDetail>(PurAsnDetailProperty); }
			set { this.SetRefEntity(PurAsnDetailProperty, value); }
		}

        /// <summary>
        /// 委外明细Id
        /// </summary>
        [Label("委外明细")]
		public static readonly IRefIdProperty PurchaseOutsourcingDetailIdProperty = P<PurAsnFastenersDetail>
			.RegisterRefId<double>(e => e.PurchaseOutsourcingDetailId, ReferenceType.Weak);

		/// <summary>
		/// Weak-reference id of the outsourcing line, which the sync methods set from the order
		/// line's PurchaseOutsourcingDetailList.
		/// </summary>
		public double PurchaseOutsourcingDetailId
		{
			get { return (double)GetRefId(PurchaseOutsourcingDetailIdProperty); }
			set { this.SetRefId(PurchaseOutsourcingDetailIdProperty, value); }
		}

		public static readonly RefEntityProperty<PurchaseOutsourcingDetail> PurchaseOutsourcingDetailProperty = P<PurAsnFastenersDetail>.RegisterRef<PurchaseOutsourcingDetail>(e => e.PurchaseOutsourcingDetail, PurchaseOutsourcingDetailIdProperty);

		/// <summary>
		/// 委外明细
		/// </summary>
		public PurchaseOutsourcingDetail PurchaseOutsourcingDetail
		{
			get { return GetRefEntity<PurchaseOutsourcingDetail>(PurchaseOutsourcingDetailProperty); }
			set { this.SetRefEntity(PurchaseOutsourcingDetailProperty, value); }
		}

        /// <summary>
        /// 实际扣料数量
        /// </summary>
        [Label("实际扣料量")]
		public static readonly Property<decimal> ActualQtyProperty = P<PurAsnFastenersDetail>.Register(e => e.ActualQty);
		/// <summary>
		/// Stored, user-set deduction quantity, unlike TheoryQty, which is read-only and computed
		/// from view values.
		/// </summary>
		public decimal ActualQty
		{
			get { return this.GetProperty(ActualQtyProperty); }
			set { this.SetProperty(ActualQtyProperty, value); }
		}

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
		public static readonly Property<string> LotCodeProperty = P<PurAsnFastenersDetail>.Register(e => e.LotCode);

		public string LotCode
		{
			get { return this.GetProperty(LotCodeProperty); }
			set { this.SetProperty(LotCodeProperty, value); }
		}

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<PurAsnFastenersDetail>.RegisterView(e => e.LineNo, inputStream: p => p.PurchaseOutsourcingDetail.LineNo );
		
		/// <summary>
		/// View value read through PurchaseOutsourcingDetail. Like the other view properties below,
		/// it has no setter.
		/// </summary>
		public string LineNo
		{
			get { return this.GetProperty(LineNoProperty); }
		}	

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PurAsnFastenersDetail>.RegisterView(e => e.ItemCode, inputStream: p => p.PurchaseOutsourcingDetail.Item.Code );
		
		public string ItemCode
		{
			get { return this.GetProperty(ItemCodeProperty); }
		}	

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PurAsnFastenersDetail>.RegisterView(e => e.ItemName, inputStream: p => p.PurchaseOutsourcingDetail.Item.Name );
		
		public string ItemName
		{
			get { return this.GetProperty(ItemNameProperty); }
		}	

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<PurAsnFastenersDetail>.RegisterView(e => e.Unit, inputStream: p => p.PurchaseOutsourcingDetail.Item.Unit.Name);
		
		/// <summary>
		/// Reads the unit name through the outsourcing line's item.
		/// </summary>
		public string Unit
		{
			get { return this.GetProperty(UnitProperty); }
		}	

        /// <summary>
        /// 已发数量
        /// </summary>
        [Label("已发数量")]
        public static readonly Property<decimal?> SendQtyProperty = P<PurAsnFastenersDetail>.RegisterView(e => e.SendQty, inputStream: p => p.PurchaseOutsourcingDetail.SendQty);
		
		public decimal? SendQty
		{
			get { return this.GetProperty(SendQtyProperty); }
		}	

        /// <summary>
        /// 采购数量
        /// </summary>
        [Label("采购数量")]
        public static readonly Property<decimal> QuantityProperty = P<PurAsnFastenersDetail>.RegisterView(e => e.Quantity, inputStream: p => p.PurchaseOutsourcingDetail.PurchaseOrderDetail.Quantity);
		
		/// <summary>
		/// Order quantity of the purchase order detail that owns the outsourcing line. GetTheoryQty
		/// divides by this value.
		/// </summary>
		public decimal Quantity
		{
			get { return this.GetProperty(QuantityProperty); }
		}	

        /// <summary>
        /// 应发数量
        /// </summary>
        [Label("应发数量")]
        public static readonly Property<decimal?> PayableQtyProperty = P<PurAsnFastenersDetail>.RegisterView(e => e.PayableQty, inputStream: p => p.PurchaseOutsourcingDetail.PayableQty);
		
		public decimal? PayableQty
		{
			get { return this.GetProperty(PayableQtyProperty); }
		}	

        /// <summary>
        /// 实际到货数量
        /// </summary>
        [Label("实到数量")]
        public static readonly Property<decimal> PurActualQtyProperty = P<PurAsnFastenersDetail>.RegisterView(e => e.PurActualQty, inputStream: p => p.PurAsnDetail.ActualQty);
		
		/// <summary>
		/// Actual received quantity of the linked ASN detail, used as the multiplier in
		/// GetTheoryQty.
		/// </summary>
		public decimal PurActualQty
		{
			get { return this.GetProperty(PurActualQtyProperty); }
		}	

        /// <summary>
        /// 理论扣料数量
        /// </summary>
        [Label("理论扣料量")]
        public static readonly Property<decimal> TheoryQtyProperty = P<PurAsnFastenersDetail>.RegisterReadOnly(e => e.TheoryQty, e => e.GetTheoryQty());
        
        /// <summary>
        /// 获取理论扣料量
        /// </summary>
        /// <returns>理论扣料量</returns>
        private decimal GetTheoryQty()
        {
		    // A zero order quantity or a missing PayableQty gives 0, avoiding both a division by
		    // zero and a null result; e.g. PayableQty 50, Quantity 100 and PurActualQty 30 give
		    // 50/100*30 = 15 before ToDecimal(3).
		    return (Quantity == decimal.Zero || PayableQty == null) ? decimal.Zero : (PayableQty / Quantity * PurActualQty).ToDecimal(3); 
        }

		/// <summary>
		/// Has no setter. Each value comes from GetTheoryQty, as registered with RegisterReadOnly.
		/// </summary>
		public decimal TheoryQty
		{
			get { return this.GetProperty(TheoryQtyProperty); }
		}	

        /// <summary>
        /// ASN状态
        /// </summary>
        [Label("ASN状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<PurAsnFastenersDetail>.RegisterView(e => e.AsnState, inputStream: p => p.PurAsnDetail.AsnState);

        /// <summary>
        /// Asn状态
        /// </summary>
        public AsnState AsnState
        {
            // Mirrors the state of the linked ASN detail.
            get
            {
                return this.GetProperty(AsnStateProperty);
            }
        }

        /// <summary>
        /// 只读
        /// </summary>
        [Label("是否只读")]
        public static readonly Property<bool> IsReadProperty
            = P<PurAsnFastenersDetail>.Register(e => e.IsRead);

        /// <summary>
        /// 只读
        /// </summary>
        public bool IsRead
        {
            // Plain stored flag that nothing in this class sets.
            get { return this.GetProperty(IsReadProperty); }
            set { this.SetProperty(IsReadProperty, value); }
        }
	}
}
