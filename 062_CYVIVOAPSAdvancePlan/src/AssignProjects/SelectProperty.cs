using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// Fields that orders can be filtered or sorted by. The SelectProperty attribute marks the
    /// value kind: "Num" for numeric fields and "Date" for dates. Members without the attribute are
    /// text fields such as names and codes.
    /// </summary>
    public enum SelectProperty
    {
        /// <summary>
        /// 订单数量
        /// </summary>
        [Attributes.SelectProperty("Num")]
        [Label("订单数量")]
        Qty = 1,
        /// <summary>
        /// 客户交期
        /// </summary>
        [Attributes.SelectProperty("Date")]
        [Label("客户交期")]
        RequireDelivery = 2,
        /// <summary>
        /// 优先级
        /// </summary>
        [Attributes.SelectProperty("Num")]
        [Label("优先级")]
        Priority = 3,
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        ItemName = 4,
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        ItemCode = 5,
        /// <summary>
        /// 顶层订单编号
        /// </summary>
        [Label("顶层订单编号")]
        TopOrderCode = 6,
        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        ProductOrderCode = 7,
        /// <summary>
        /// 制程单编号
        /// </summary>
        [Label("制程单编号")]
        ProcessTechOrderCode = 8,
        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        CustomerName = 9,
        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        CustomerCode = 10,
        /// <summary>
        /// 产品机型名称
        /// </summary>
        [Label("产品机型名称")]
        ProductModelName = 11,
    }
}
