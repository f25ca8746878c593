/*
 * Carries the filter values for querying UploadTransaction rows and runs the query itself. Fetch
 * resolves UploadTransactionController from AppRuntime.Service and hands it this object, so
 * GetUploadTransactions interprets every filter here. Most fields mirror same-named
 * UploadTransaction properties, with the enums made nullable and the single transaction date
 * widened to a DateRange. WoId, TransactionCode, RfcProcessName and CreateDate have no same-named
 * property on UploadTransaction. The constructor fills both date ranges.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Logs
{
    /// <summary>
    /// 上传事务查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("上传事务查询条件")]
    public class UploadTransactionCriteria : Criteria
    {
        /// <summary>
        /// Runs before any property is read, so code reading TransactionDate or CreateDate on a
        /// freshly built criteria gets a DateRange instance rather than null; assigning null later
        /// would remove that guarantee.
        /// </summary>
        public UploadTransactionCriteria()
        {
            // 两个日期范围总有值，查询时直接读取其起止值
            this.TransactionDate = new DateRange();
            // CreateDate is set the same way, and dropping either line would leave that property
            // null for readers that expect a range.
            this.CreateDate = new DateRange();
        }

        /// <summary>
        /// WoId is a string, while UploadTransaction has only WoNo; how it is matched is left to
        /// GetUploadTransactions.
        /// </summary>
        [Label("工单Id")]
        public static readonly Property<string> WoIdProperty = P<UploadTransactionCriteria>.Register(e => e.WoId);

        /// <summary>
        /// 工单Id
        /// </summary>
        public string WoId
        {
            get { return GetProperty(WoIdProperty); }
            set { SetProperty(WoIdProperty, value); }
        }

        /// <summary>
        /// Nullable, so a query can leave the order type unset, whereas the entity's OrderType is
        /// non-nullable.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<UploadTransactionCriteria>.Register(e => e.OrderType);

        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// Takes a code, while UploadTransaction links to Transaction by numeric id, so matching by
        /// code is the controller's job.
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<UploadTransactionCriteria>.Register(e => e.TransactionCode);

        /// <summary>
        /// 单据小类编码
        /// </summary>
        public string TransactionCode
        {
            get { return GetProperty(TransactionCodeProperty); }
            set { SetProperty(TransactionCodeProperty, value); }
        }

        /// <summary>
        /// RfcProcessName has no counterpart among UploadTransaction's properties.
        /// </summary>
        [Label("RFC处理名")]
        public static readonly Property<string> RfcProcessNameProperty = P<UploadTransactionCriteria>.Register(e => e.RfcProcessName);

        /// <summary>
        /// RFC处理名
        /// </summary>
        public string RfcProcessName
        {
            get { return GetProperty(RfcProcessNameProperty); }
            set { SetProperty(RfcProcessNameProperty, value); }
        }

        /// <summary>
        /// Nullable counterpart of the entity's TransactionType.
        /// </summary>
        [Label("事务类型")]
        public static readonly Property<TransactionType?> TransactionTypeProperty = P<UploadTransactionCriteria>.Register(e => e.TransactionType);

        /// <summary>
        /// 事务类型
        /// </summary>
        public TransactionType? TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }

        /// <summary>
        /// Nullable counterpart of the entity's non-nullable State, so null here differs from any
        /// real ProcessState value.
        /// </summary>
        [Label("上传状态")]
        public static readonly Property<ProcessState?> StateProperty = P<UploadTransactionCriteria>.Register(e => e.State);

        /// <summary>
        /// 上传状态
        /// </summary>
        public ProcessState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// The string filters from VoucherNo to ToLocationCode match UploadTransaction properties
        /// of the same name; the controller decides whether they compare exactly or in part.
        /// </summary>
        [Label("凭证号")]
        public static readonly Property<string> VoucherNoProperty = P<UploadTransactionCriteria>.Register(e => e.VoucherNo);

        /// <summary>
        /// 凭证号
        /// </summary>
        public string VoucherNo
        {
            get { return GetProperty(VoucherNoProperty); }
            set { SetProperty(VoucherNoProperty, value); }
        }

        [Label("单号")]
        public static readonly Property<string> BillNoProperty = P<UploadTransactionCriteria>.Register(e => e.BillNo);

        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        [Label("订单号")]
        public static readonly Property<string> OrderNoProperty = P<UploadTransactionCriteria>.Register(e => e.OrderNo);

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<UploadTransactionCriteria>.Register(e => e.PoNo);

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        [Label("工单号")]
        public static readonly Property<string> WoNoProperty = P<UploadTransactionCriteria>.Register(e => e.WoNo);

        /// <summary>
        /// 工单号
        /// </summary>
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<UploadTransactionCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<UploadTransactionCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<UploadTransactionCriteria>.Register(e => e.LotCode);

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("批次属性07")]
        public static readonly Property<string> LotAtt07Property = P<UploadTransactionCriteria>.Register(e => e.LotAtt07);

        /// <summary>
        /// 批次属性07
        /// </summary>
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { SetProperty(LotAtt07Property, value); }
        }

        /// <summary>
        /// Only warehouse codes are offered as filters, not the FromWarehouseId and ToWarehouseId
        /// numbers the entity also stores.
        /// </summary>
        [Label("来源仓库")]
        public static readonly Property<string> FromWarehouseCodeProperty = P<UploadTransactionCriteria>.Register(e => e.FromWarehouseCode);

        /// <summary>
        /// 来源仓库
        /// </summary>
        public string FromWarehouseCode
        {
            get { return GetProperty(FromWarehouseCodeProperty); }
            set { SetProperty(FromWarehouseCodeProperty, value); }
        }

        [Label("来源库位")]
        public static readonly Property<string> FromLocationCodeProperty = P<UploadTransactionCriteria>.Register(e => e.FromLocationCode);

        /// <summary>
        /// 来源库位
        /// </summary>
        public string FromLocationCode
        {
            get { return GetProperty(FromLocationCodeProperty); }
            set { SetProperty(FromLocationCodeProperty, value); }
        }

        [Label("目标仓库")]
        public static readonly Property<string> ToWarehouseCodeProperty = P<UploadTransactionCriteria>.Register(e => e.ToWarehouseCode);

        /// <summary>
        /// 目标仓库
        /// </summary>
        public string ToWarehouseCode
        {
            get { return GetProperty(ToWarehouseCodeProperty); }
            set { SetProperty(ToWarehouseCodeProperty, value); }
        }

        [Label("目标库位")]
        public static readonly Property<string> ToLocationCodeProperty = P<UploadTransactionCriteria>.Register(e => e.ToLocationCode);

        /// <summary>
        /// 目标库位
        /// </summary>
        public string ToLocationCode
        {
            get { return GetProperty(ToLocationCodeProperty); }
            set { SetProperty(ToLocationCodeProperty, value); }
        }

        /// <summary>
        /// A DateRange set against the entity's single DateTime, so one criteria can cover a span
        /// such as the first to the last day of a month.
        /// </summary>
        [Label("交易日期")]
        public static readonly Property<DateRange> TransactionDateProperty = P<UploadTransactionCriteria>.Register(e => e.TransactionDate);

        /// <summary>
        /// 交易日期
        /// </summary>
        public DateRange TransactionDate
        {
            // Returns whatever range is stored, which is the one the constructor created unless it
            // has been replaced.
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// CreateDate has no same-named property on UploadTransaction itself, so its meaning is set
        /// inside GetUploadTransactions.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<UploadTransactionCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Returns whatever EntityList the controller builds; this method adds no checks of its
        /// own.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller on each call and passes this criteria whole, so every
            // property above reaches the controller.
            return AppRuntime.Service.Resolve<UploadTransactionController>().GetUploadTransactions(this);
        }
    }
}
