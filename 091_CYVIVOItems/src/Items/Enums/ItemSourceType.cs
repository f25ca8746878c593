using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料来源（同义的名称取相同的值）
    /// </summary>
    public enum ItemSourceType
    {
        /// <summary>
        /// 采购
        /// </summary>
        [Label("采购")]
        Purchase = 0,
        Purch = 0, Buy = 0, Procurement = 0, 采购件 = 0,
        /// <summary>
        /// 自制
        /// </summary>
        [Label("自制")]
        Produce = 1,
        SelfMade = 1, Self = 1, Make = 1, Manufacture = 1, MANUFACTURE = 1, 自制件 = 1, 自有 = 1,
        /// <summary>
        /// 委外
        /// </summary>
        [Label("委外")]
        OutSource = 2,
        OutMade = 2, 委外件 = 2,
        /// <summary>
        /// 库存
        /// </summary>
        [Label("库存")]
        Stock = 3,
        /// <summary>
        /// 虚拟
        /// </summary>
        [Label("虚拟")]
        Virtual = 4,
        /// <summary>
        /// 看板
        /// </summary>
        [Label("看板")]
        KanBan = 5,
        /// <summary>
        /// 计划BOM
        /// </summary>
        [Label("PBOM")]
        PBOM = 6,
        /// <summary>
        /// 外包BOM
        /// </summary>
        [Label("BBOMWB")]
        BBOMWB = 7,
        /// <summary>
        /// 销售出库
        /// </summary>
        [Label("销售出库")]
        SaleOutStore = 8,
        /// <summary>
        /// 计划订单
        /// </summary>
        [Label("计划订单")]
        PLAN_ORDER = 9,
        /// <summary>
        /// 全部
        /// </summary>
        [Label("全部")]
        All = 99,
    }
}
