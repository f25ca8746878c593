using CYVIVO.Common;

namespace CYVIVO.EventMessages.WMS.Receipt
{
    /// <summary>
    /// Input for creating a material-return ASN. RetrunQty is the returned quantity, and the
    /// misspelled name is part of the contract that callers bind to.
    /// </summary>
    public class AsnCreateModel
    {
        /// <summary>
        /// Every id is a non-nullable double, so an unset id arrives as 0 and can't be told apart
        /// from null.
        /// </summary>
        public double EnterpriseId { get; set; }

        /// <summary>
        /// 交易类型
        /// </summary>
        public double TransactionId { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal RetrunQty { get; set; }

        /// <summary>
        /// 库位ID
        /// </summary>
        public double LocationId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 源单编码
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 源单工序行号
        /// </summary>
        public string WorkCode { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public double LotId { get; set; }

        /// <summary>
        /// 物料属性Id
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料属性名
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// ERP退料来源
        /// </summary>
        public string SourceKey { get; set; }

        /// <summary>
        /// 上层单据行Id,领料单为退料物料Id
        /// </summary>
        public double DeductItemId { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 退料单区分（PullItemReturnType）(2、流转卡退料，3、下线退料)
        /// </summary>
        public int PullItemReturnType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 通知源类型（0:人工录入，1：流转卡退料，2：下线退料）
        /// </summary>
        public int AsnSource { get; set; } = 0;

        /// <summary>
        /// SN数据来源类型
        /// </summary>
        public SourceType SnSource { get; set; } = SourceType.Input;
    }
}
