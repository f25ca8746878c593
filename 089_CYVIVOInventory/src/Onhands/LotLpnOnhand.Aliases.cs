/*
 * Adds alternate names, as the picking side calls them, for fields LotLpnOnhand already holds. Two
 * kinds appear. Read-only views follow a reference path for location code and name, lot maker and
 * lot date, and their getters read the view value. Read-write aliases (QtyState, OnhandQty,
 * OutAllocateQty, SupplierOnhandCode) forward their getters and setters to State, Qty, AllottedQty
 * and StorerCode, so writing an alias changes the underlying field. QCNo is the one property here
 * with its own storage.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 批次LPN库存的别名属性：拣货接口对同一字段的叫法（查询时按所指的列翻译）
    /// </summary>
    public partial class LotLpnOnhand
    {
        /// <summary>
        /// Same path as StorageLocationCodeProperty in the main partial file; both read
        /// StorageLocation.Code.
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> LocationCodeProperty = P<LotLpnOnhand>.RegisterView(e => e.LocationCode, p => p.StorageLocation.Code);
        /// <summary>库位编码（同 StorageLocationCode）</summary>
        public string LocationCode
        {
            get { return GetProperty(LocationCodeProperty); }
        }

        [Label("库位名称")]
        public static readonly Property<string> LocationNameProperty = P<LotLpnOnhand>.RegisterView(e => e.LocationName, p => p.StorageLocation.Name);
        /// <summary>库位名称</summary>
        public string LocationName
        {
            get { return GetProperty(LocationNameProperty); }
        }

        /// <summary>
        /// The view expression and the getter both point at State, so a query on QtyStateProperty
        /// and an in-memory read see the same value.
        /// </summary>
        [Label("质量状态")]
        public static readonly Property<OnhandState> QtyStateProperty = P<LotLpnOnhand>.RegisterView(e => e.QtyState, p => p.State);
        /// <summary>质量状态（即库存状态 State）</summary>
        public OnhandState QtyState
        {
            get { return this.State; }
            set { this.State = value; }
        }

        /// <summary>
        /// OnhandQty has no value of its own; reading or writing it reads or writes the inherited
        /// Qty.
        /// </summary>
        [Label("现有量")]
        public static readonly Property<decimal> OnhandQtyProperty = P<LotLpnOnhand>.RegisterView(e => e.OnhandQty, p => p.Qty);
        /// <summary>现有量（即 Qty）</summary>
        public decimal OnhandQty
        {
            get { return this.Qty; }
            set { this.Qty = value; }
        }

        [Label("出库分配量")]
        public static readonly Property<decimal> OutAllocateQtyProperty = P<LotLpnOnhand>.RegisterView(e => e.OutAllocateQty, p => p.AllottedQty);
        /// <summary>出库分配量（即 AllottedQty）</summary>
        public decimal OutAllocateQty
        {
            get { return this.AllottedQty; }
            set { this.AllottedQty = value; }
        }

        /// <summary>
        /// Despite the supplier wording, this reads and writes StorerCode, the owner of the stock.
        /// </summary>
        [Label("供应商库存编码")]
        public static readonly Property<string> SupplierOnhandCodeProperty = P<LotLpnOnhand>.RegisterView(e => e.SupplierOnhandCode, p => p.StorerCode);
        /// <summary>供应商（货主）库存编码：库存所属货主编码（即 StorerCode）</summary>
        public string SupplierOnhandCode
        {
            get { return this.StorerCode; }
            set { this.StorerCode = value; }
        }

        /// <summary>
        /// Follows two references, Lot and then the lot's Supplier, to reach the supplier's Name.
        /// </summary>
        [Label("批次制造商")]
        public static readonly Property<string> LotMakerProperty = P<LotLpnOnhand>.RegisterView(e => e.LotMaker, p => p.Lot.Supplier.Name);
        /// <summary>批次制造商：批次的供应商名称</summary>
        public string LotMaker
        {
            get { return GetProperty(LotMakerProperty); }
        }

        /// <summary>
        /// Same source as LotAtt01Property in the main partial file, exposed under a second name.
        /// </summary>
        [Label("批次日期")]
        public static readonly Property<DateTime?> LotDateProperty = P<LotLpnOnhand>.RegisterView(e => e.LotDate, p => p.Lot.LotAtt01);
        /// <summary>批次日期：批次的生产日期（LotAtt01）</summary>
        public DateTime? LotDate
        {
            get { return GetProperty(LotDateProperty); }
        }

        /// <summary>
        /// Registered with Register, not RegisterView, so it is a stored column of its own rather
        /// than a name for another field.
        /// </summary>
        [Label("质检单号")]
        public static readonly Property<string> QCNoProperty = P<LotLpnOnhand>.Register(e => e.QCNo);
        /// <summary>质检单号</summary>
        public string QCNo
        {
            get { return GetProperty(QCNoProperty); }
            set { SetProperty(QCNoProperty, value); }
        }
    }
}
