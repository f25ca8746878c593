/*
 * Maps the flat receipt fields onto the nested members of InvCollectData. ItemId and ToLotId load
 * the item and the lot by id, location, box code and quantity go into stockTrans, and the ASN,
 * supplier, site and project fields go into baseTransactionData. Both nested objects are created
 * on first access, and the bill is created as an InvTransactionData; an existing
 * baseTransactionData of another type is kept as is. TransactionTypeId and InventoryCodeName also
 * set bill fields as side effects, while the remaining properties are stored only here.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 按收货单据逐项填写的采集字段：有对应的读写 item/lot/stockTrans/baseTransactionData，其余为附带数据
    /// </summary>
    public partial class InvCollectData
    {
        /// <summary>交易类型编号：收货入库</summary>
        public const int ReceiptTransactionTypeId = 506;

        /// <summary>
        /// The StockTrans is created on the first read or write, so the flat accessors never meet a
        /// null stockTrans. Even a getter such as BeginQty leaves a new StockTrans behind.
        /// </summary>
        private StockTrans Trans => stockTrans ??= new StockTrans();

        // 收货的交易数据需为 InvTransactionData（收货交易保存可选字段时按它读取）
        private BaseTransactionData Bill => baseTransactionData ??= new InvTransactionData();

        /// <summary>物料</summary>
        public double ItemId
        {
            // When no item is loaded, ItemId reads as 0.
            get => item?.Id ?? 0;
            // The item is reloaded only when the id differs from the loaded one, so setting the
            // same id again makes no lookup. With no item loaded, even 0 is passed to RF.GetById.
            set { if (item == null || item.Id != value) item = RF.GetById<Item>(value); }
        }

        /// <summary>目标批次</summary>
        public double ToLotId
        {
            get => lot?.Id ?? 0;
            // This follows the same rule as ItemId: the lot is fetched through RF.GetById only
            // when none is loaded or its id differs.
            set { if (lot == null || lot.Id != value) lot = RF.GetById<Lot>(value); }
        }

        /// <summary>目标库位</summary>
        public double ToStorageLocationId
        {
            // A null ToLocationId reads as 0, but the setter writes the value as given, so setting
            // 0 stores 0 rather than null.
            get => Trans.ToLocationId ?? 0;
            set => Trans.ToLocationId = value;
        }

        /// <summary>箱号（目标LPN）</summary>
        public string BoxCode
        {
            get => Trans.ToLpn;
            set => Trans.ToLpn = value;
        }

        /// <summary>数量</summary>
        public decimal BeginQty
        {
            get => Trans.Qty;
            set => Trans.Qty = value;
        }

        /// <summary>单据号（ASN单号）</summary>
        public string AsnNo
        {
            // Writing any bill field through these properties creates an InvTransactionData if
            // baseTransactionData is still null.
            get => Bill.BillNo;
            set => Bill.BillNo = value;
        }

        /// <summary>单据明细ID（ASN明细）</summary>
        public double AsnLineId
        {
            get => Bill.BillDetailId;
            set => Bill.BillDetailId = value;
        }

        /// <summary>单据行号（ASN行号）</summary>
        public string AsnLineNo
        {
            get => Bill.BillDetailNo;
            set => Bill.BillDetailNo = value;
        }

        /// <summary>供应商</summary>
        public double? SupplierId
        {
            get => Bill.SupplierId;
            set => Bill.SupplierId = value;
        }

        /// <summary>组织</summary>
        public double? SiteId
        {
            // SiteId and EnterpriseId are one value under two names.
            get => Bill.EnterpriseId;
            set => Bill.EnterpriseId = value;
        }

        /// <summary>项目号</summary>
        public string ProjectCode
        {
            // ProjectCode is stored as the bill's ProjectNo.
            get => Bill.ProjectNo;
            set => Bill.ProjectNo = value;
        }

        private int _transactionTypeId;
        /// <summary>
        /// 交易类型编号；506（收货入库）为入库交易，只有目标没有来源
        /// </summary>
        public int TransactionTypeId
        {
            get => _transactionTypeId;
            set
            {
                // The raw id is kept for every value, not only for the receipt one.
                _transactionTypeId = value;
                // Only 506 has side effects, and nothing undoes them. For example, setting 506 and
                // then 100 leaves TransactionType at StockIn and isReceive true, while the getter
                // returns 100.
                if (value == ReceiptTransactionTypeId)
                {
                    Bill.TransactionType = TransactionType.StockIn;
                    isReceive = true;
                }
            }
        }

        private string _inventoryCodeName;
        /// <summary>单据类别名称（如 ASN），与单据类型同名时一并设置单据类型</summary>
        public string InventoryCodeName
        {
            get => _inventoryCodeName;
            set
            {
                _inventoryCodeName = value;
                // Enum.TryParse matches member names case-sensitively and also accepts numeric
                // text, so "3" sets OrderType to 3 whether or not a member has that value. A null
                // or unmatched name leaves OrderType unchanged, though the name itself is still
                // stored.
                if (Enum.TryParse<OrderType>(value, out var orderType)) Bill.OrderType = orderType;
            }
        }

        /// <summary>批次号</summary>
        public LotHelp LotHelp { get; set; } = new LotHelp();

        /// <summary>来源批次号</summary>
        public LotHelp ReageLotHelp { get; set; } = new LotHelp();

        /// <summary>父箱号</summary>
        public string ParentBoxCode { get; set; }

        /// <summary>箱规</summary>
        public string BoxSpec { get; set; }

        /// <summary>仓库</summary>
        public double WarehouseId { get; set; }

        /// <summary>目标库区</summary>
        public double ToAreaId { get; set; }

        /// <summary>物流单</summary>
        public double? RefLogisticNo { get; set; }

        /// <summary>ASN条码</summary>
        public string AsnBarcode { get; set; }

        /// <summary>厂商</summary>
        public double VendorId { get; set; }

        /// <summary>厂商名称</summary>
        public string VendorName { get; set; }

        /// <summary>PIN码</summary>
        public string PinCode { get; set; }

        /// <summary>项目名称</summary>
        public string ProjectName { get; set; }

        /// <summary>供应商名称</summary>
        public string SupplierName { get; set; }

        /// <summary>确认时间</summary>
        public DateTime? ConfirmedDate { get; set; }

        /// <summary>创建时间</summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>创建人</summary>
        public string CreatedBy { get; set; }

        /// <summary>创建程序</summary>
        public string CreatedProgram { get; set; }

        /// <summary>是否主采集</summary>
        public bool IsMainCollect { get; set; }

        /// <summary>参考产线</summary>
        public string ReferenceProductionLine { get; set; }

        /// <summary>参考工作中心</summary>
        public string ReferenceWorkCenter { get; set; }

        /// <summary>条码收货策略已处理</summary>
        public bool BarcodeReceiveStrategyProcessed { get; set; }

        /// <summary>收货策略已处理</summary>
        public bool ReceiveStrategyProcessed { get; set; }
    }
}
