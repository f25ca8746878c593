using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 智能扫描入库需要的返回
    /// </summary>
    public class ScanInData
    {
        /// <summary>
        /// 包装Id主键
        /// </summary>
        public double PackSnId { get; set; }
        /// <summary>
        /// 包装条码
        /// </summary>
        public string PackingLabel { get; set; }

        /// <summary>
        /// 商品代码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 如果包装绑定了使用储位，就返回所属储位
        /// </summary>
        public double? FromWhId { get; set; }
        /// <summary>
        /// 储位
        /// </summary>
        public string FromWhCode { get; set; }

        /// <summary>
        /// Display name of the storage location in FromWhCode; like the code, it is only filled
        /// when the pack is bound to a location.
        /// </summary>
        public string FromWhName { get; set; }

        /// <summary>
        /// 商品组
        /// </summary>
        public string ItemGroupCode { get; set; }

        /// <summary>
        /// 批次代码
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 如果包装绑定了使用仓库，就返回所属仓库
        /// </summary>
        public double? FromLocationId { get; set; }
        /// <summary>
        /// 仓库代码
        /// </summary>
        public string FromLocationCode { get; set; }

        /// <summary>
        /// 通过规则验证返回的新的仓库
        /// </summary>
        public double TargetWhId { get; set; }
        /// <summary>
        /// Code of the warehouse in TargetWhId. TargetWhId is a non-nullable double, so a result
        /// with no target warehouse reads as zero rather than null, unlike the nullable FromWhId
        /// and FromLocationId.
        /// </summary>
        public string TargetWhCode { get; set; }
    }

}
