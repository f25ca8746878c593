/*
 * Describes one inventory transaction that is queued for, or already sent in, an ERP upload. It
 * holds a nullable reference to its Transaction, the order and transaction types, upload state,
 * batch id and date. It also keeps voucher and document numbers, item and lot, and the source and
 * target warehouse and location. The ConditionQueryType attribute ties it to
 * UploadTransactionCriteria, whose Fetch returns lists of these rows through
 * UploadTransactionController. Only the Transaction link is a registered reference; warehouse ids
 * are plain numbers stored next to their codes. UploadTransactionConfig maps every property to
 * storage.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Logs
{
    /// <summary>
    /// 上传事务：一笔待上传（或已上传）到ERP的库存事务，记录其单据、物料、批次、仓库库位、交易日期、凭证号与上传状态。
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(UploadTransactionCriteria))]
    [Label("上传事务")]
    public class UploadTransaction : DataEntity
    {
        /// <summary>
        /// Registered as ReferenceType.Normal, in contrast to the Parent reference of the child
        /// SysUploadTransLogDtl, since UploadTransaction is itself a root entity.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<UploadTransaction>.RegisterRefId(e => e.TransactionId, ReferenceType.Normal);

        /// <summary>
        /// 单据小类Id
        /// </summary>
        public double? TransactionId
        {
            // Read through GetRefNullableId, so a row may have no Transaction, and TransactionId
            // then reads null.
            get { return GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }

        /// <summary>
        /// Declared after TransactionIdProperty because static fields initialise top to bottom, and
        /// RegisterRef needs the id property already assigned.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<UploadTransaction>.RegisterRef(e => e.Transaction, TransactionIdProperty);

        /// <summary>
        /// 单据小类
        /// </summary>
        public Transaction Transaction
        {
            // Reads and writes the same reference as TransactionId, so setting the entity and
            // setting the id are two routes to one value.
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<UploadTransaction>.Register(e => e.OrderType);

        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// OrderType and TransactionType are kept as two separate enums on every row; the criteria
        /// class holds nullable versions of both.
        /// </summary>
        [Label("事务类型")]
        public static readonly Property<TransactionType> TransactionTypeProperty = P<UploadTransaction>.Register(e => e.TransactionType);

        /// <summary>
        /// 事务类型
        /// </summary>
        public TransactionType TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }

        /// <summary>
        /// Non-nullable ProcessState, so each row carries some upload state; the criteria's State
        /// is nullable instead.
        /// </summary>
        [Label("上传状态")]
        public static readonly Property<ProcessState> StateProperty = P<UploadTransaction>.Register(e => e.State);

        /// <summary>
        /// 上传状态
        /// </summary>
        public ProcessState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// A double? set with Register, not RegisterRefId, so it is a plain number with no entity
        /// behind it, and it is null until a batch id is written.
        /// </summary>
        [Label("ERP上传批次")]
        public static readonly Property<double?> ErpBatchIdProperty = P<UploadTransaction>.Register(e => e.ErpBatchId);

        /// <summary>
        /// ERP上传批次Id（同一次写入上传表的事务为一批，上传日志按它关联）
        /// </summary>
        public double? ErpBatchId
        {
            get { return GetProperty(ErpBatchIdProperty); }
            set { SetProperty(ErpBatchIdProperty, value); }
        }

        /// <summary>
        /// Non-nullable DateTime; the criteria class offers a DateRange of the same name instead of
        /// a single date.
        /// </summary>
        [Label("交易日期")]
        public static readonly Property<DateTime> TransactionDateProperty = P<UploadTransaction>.Register(e => e.TransactionDate);

        /// <summary>
        /// 交易日期
        /// </summary>
        public DateTime TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// VoucherNo, BillNo, OrderNo, PoNo and WoNo are independent strings, and any of them may
        /// stay empty for a transaction that has no such document.
        /// </summary>
        [Label("凭证号")]
        public static readonly Property<string> VoucherNoProperty = P<UploadTransaction>.Register(e => e.VoucherNo);

        /// <summary>
        /// 凭证号
        /// </summary>
        public string VoucherNo
        {
            get { return GetProperty(VoucherNoProperty); }
            set { SetProperty(VoucherNoProperty, value); }
        }

        [Label("单号")]
        public static readonly Property<string> BillNoProperty = P<UploadTransaction>.Register(e => e.BillNo);

        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        [Label("订单号")]
        public static readonly Property<string> OrderNoProperty = P<UploadTransaction>.Register(e => e.OrderNo);

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<UploadTransaction>.Register(e => e.PoNo);

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        [Label("工单号")]
        public static readonly Property<string> WoNoProperty = P<UploadTransaction>.Register(e => e.WoNo);

        /// <summary>
        /// 工单号
        /// </summary>
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        /// <summary>
        /// Item code and name are stored as text on the row rather than through a reference, so
        /// they keep whatever values were written.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<UploadTransaction>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<UploadTransaction>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// LotCode and LotAtt07 are plain strings, each matched by a string property of the same
        /// name on the criteria.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<UploadTransaction>.Register(e => e.LotCode);

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("批次属性07")]
        public static readonly Property<string> LotAtt07Property = P<UploadTransaction>.Register(e => e.LotAtt07);

        /// <summary>
        /// 批次属性07
        /// </summary>
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { SetProperty(LotAtt07Property, value); }
        }

        /// <summary>
        /// A plain double? beside FromWarehouseCode. Nothing here keeps the id and the code in
        /// step, so a writer changing one should change the other.
        /// </summary>
        [Label("来源仓库Id")]
        public static readonly Property<double?> FromWarehouseIdProperty = P<UploadTransaction>.Register(e => e.FromWarehouseId);

        /// <summary>
        /// 来源仓库Id
        /// </summary>
        public double? FromWarehouseId
        {
            get { return GetProperty(FromWarehouseIdProperty); }
            set { SetProperty(FromWarehouseIdProperty, value); }
        }

        [Label("来源仓库")]
        public static readonly Property<string> FromWarehouseCodeProperty = P<UploadTransaction>.Register(e => e.FromWarehouseCode);

        /// <summary>
        /// 来源仓库
        /// </summary>
        public string FromWarehouseCode
        {
            get { return GetProperty(FromWarehouseCodeProperty); }
            set { SetProperty(FromWarehouseCodeProperty, value); }
        }

        /// <summary>
        /// Source and target locations are stored as codes only, with no id property.
        /// </summary>
        [Label("来源库位")]
        public static readonly Property<string> FromLocationCodeProperty = P<UploadTransaction>.Register(e => e.FromLocationCode);

        /// <summary>
        /// 来源库位
        /// </summary>
        public string FromLocationCode
        {
            get { return GetProperty(FromLocationCodeProperty); }
            set { SetProperty(FromLocationCodeProperty, value); }
        }

        /// <summary>
        /// Mirrors the source pair: a numeric id and a separate code, neither checked against the
        /// other.
        /// </summary>
        [Label("目标仓库Id")]
        public static readonly Property<double?> ToWarehouseIdProperty = P<UploadTransaction>.Register(e => e.ToWarehouseId);

        /// <summary>
        /// 目标仓库Id
        /// </summary>
        public double? ToWarehouseId
        {
            get { return GetProperty(ToWarehouseIdProperty); }
            set { SetProperty(ToWarehouseIdProperty, value); }
        }

        [Label("目标仓库")]
        public static readonly Property<string> ToWarehouseCodeProperty = P<UploadTransaction>.Register(e => e.ToWarehouseCode);

        /// <summary>
        /// 目标仓库
        /// </summary>
        public string ToWarehouseCode
        {
            get { return GetProperty(ToWarehouseCodeProperty); }
            set { SetProperty(ToWarehouseCodeProperty, value); }
        }

        [Label("目标库位")]
        public static readonly Property<string> ToLocationCodeProperty = P<UploadTransaction>.Register(e => e.ToLocationCode);

        /// <summary>
        /// 目标库位
        /// </summary>
        public string ToLocationCode
        {
            get { return GetProperty(ToLocationCodeProperty); }
            set { SetProperty(ToLocationCodeProperty, value); }
        }
    }

    /// <summary>
    /// Internal configuration; MapTable followed by MapAllProperties stores every property declared
    /// above.
    /// </summary>
    internal class UploadTransactionConfig : EntityConfig<UploadTransaction>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
