using CYVIVO.Core.Enums;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.WMS.Trans
{
    /// <summary>
    /// 物流库存事物统计接口
    /// </summary>
    [Service(FallbackType = typeof(DefaultTransStatistics))]
    public interface ITransStatistics
    {
        /// <summary>
        /// 获取查询明细
        /// </summary>
        List<TransDtlRtnDto> GetTransactionDetails(TransDtlCriteriaDto criteriaDto);

        /// <summary>
        /// 获取查询明细统计
        /// 列表总计返回的QTY，交易统计应该是按endDate为截止时间查询，但只统计LastBalanceQty之后的某批次号数量的交易之和
        /// </summary>
        List<TransDtlRtnDto> GetSumTransactionDetails(TransDtlCriteriaDto criteriaDto);
    }

    /// <summary>
    /// Filter for transaction detail queries. Every nullable member left null is meant as no
    /// restriction on that field, so an all-null criteria object asks for the widest result.
    /// LastBalanceQty is a non-nullable decimal and defaults to 0, so a caller that never sets it
    /// sums from a zero opening balance. Per the interface comment, the summary adds only the
    /// transactions after that balance up to the end of TransactionDate, so a missing end date
    /// leaves the cut-off undefined. ItemIds is a single string, not a list, so several items must
    /// be packed into one string in whatever format the implementation parses; TransactionType is
    /// an int here while OrderType uses the enum.
    /// </summary>
    [Serializable]
    public class TransDtlCriteriaDto
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderType? OrderType { get; set; }

        /// <summary>
        /// 交易Id
        /// </summary>
        public double? TransactionId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// 默认批次号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 生产批号
        /// </summary>
        public string ProductionLot { get; set; }

        /// <summary>
        /// ERP仓库Id
        /// </summary>
        public double? ErpWarehouseId { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double? StorageLocationId { get; set; }

        /// <summary>
        /// 交易类型
        /// </summary>
        public int? TransactionType { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public double? CreateById { get; set; }

        /// <summary>
        /// 交易日期范围
        /// </summary>
        public DateRange TransactionDate { get; set; }

        /// <summary>
        /// 上一个余额
        /// </summary>
        public decimal LastBalanceQty { get; set; }

        /// <summary>
        /// 物料Ids
        /// </summary>
        public string ItemIds { get; set; }

    }

    /// <summary>
    /// One transaction row, or one summed row from GetSumTransactionDetails. Qty is non-nullable
    /// and reads 0 when nothing was summed. TransactionDate is nullable, which a summed row may use
    /// when it spans several dates.
    /// </summary>
    [Serializable]
    public class TransDtlRtnDto
    {
        /// <summary>
        /// 交易日期
        /// </summary>
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string Specifications { get; set; }
        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 单据行号
        /// </summary>
        public string BillLineNo { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType? OrderType { get; set; }

        /// <summary>
        /// 交易类别
        /// </summary>
        public string TransactionName { get; set; }
        /// <summary>
        /// 交易类型
        /// </summary>
        public int? TransactionType { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 仓库名
        /// </summary>
        public string WarehouseName { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// 库位名称
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// ERP仓库名
        /// </summary>
        public string ErpWarehouseName { get; set; }

        /// <summary>
        /// 默认批号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 生产批号
        /// </summary>
        public string ProductBatchLot { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateByName { get; set; }
    }
}
