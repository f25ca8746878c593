using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 库存详情（手持端返回的库存行）
    /// </summary>
    public class PackOnhandDataBase
    {
        /// <summary>
        /// 库存主键
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 物料主键
        /// </summary>
        public double ItemId { get; set; }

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
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 物料管理员
        /// </summary>
        public string ItemManagerName { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocCode { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 包装号
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState { get; set; }

        /// <summary>
        /// 库存状态名称
        /// </summary>
        public string OnhandStateName { get; set; }

        /// <summary>
        /// 数量（可用数）
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 冻结数
        /// </summary>
        public decimal FreezingQty { get; set; }

        /// <summary>
        /// 分配数
        /// </summary>
        public decimal AllotQty { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 是否序列号管理
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 是否自动化库区
        /// </summary>
        public bool IsAutomatedArea { get; set; }
    }
}
