/*
 * Enumerates the states of an internal allocation order, each with a display label, and most also
 * tagged with the IsEnable category. PartFinish and 已质检 carry no category. Beside the labeled
 * states, many alias names share their numbers, so code that uses other state names maps onto the
 * same stored values. Value 3 has no name.
 */
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.LES;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 调拨(内部)单状态
    /// </summary>
    public enum AllocateState
    {
        /// <summary>
        /// 需求创建
        /// </summary>
        [Category("IsEnable")]
        [Label("需求创建")]
        RequireCreate = 0,

        /// <summary>
        /// 需求审核
        /// </summary>
        [Category("IsEnable")]
        [Label("需求审批")]
        RequireAudit = 1,

        /// <summary>
        /// 部分分配
        /// </summary>
        [Category("IsEnable")]
        [Label("部分分配")]
        PartAllot = 2,

        /// <summary>
        /// 创建
        /// </summary>
        [Category("IsEnable")]
        [Label("创建")]
        Create = 4,

        /// <summary>
        /// 分配待执行
        /// </summary>
        [Category("IsEnable")]
        [Label("分配")]
        Confirm = 5,

        /// <summary>
        /// 执行中
        /// </summary>
        [Category("IsEnable")]
        [Label("执行中")]
        Executing = 6,

        /// <summary>
        /// 部分完成
        /// </summary>
        [Label("部分完工")]
        PartFinish = 7,

        /// <summary>
        /// 完工
        /// </summary>
        [Category("IsEnable")]
        [Label("完工")]
        Finish = 8,

        /// <summary>
        /// 关闭
        /// </summary>
        [Category("IsEnable")]
        [Label("关闭")]
        Close = 9,
        /// <summary>
        /// Assign and its variants equal Confirm (5), and the partial-assign names equal PartAllot
        /// (2). Enum.ToString on a shared value may return any name that has it.
        /// </summary>
        Assign = Confirm, ArchAssign = Confirm, IArchAssign = Confirm, 已配货 = Confirm, PartAssign = PartAllot, ArchPartAssign = PartAllot, IArchPartAssign = PartAllot, 配货中 = PartAllot,
        /// <summary>
        /// More aliases: Cancel, Canceled and 已关闭 all give 9 like Close, and Released equals
        /// RequireAudit (1).
        /// </summary>
        UnAssign = Create, Canceled = Close, Cancel = Close, Open = RequireCreate, OutAllocate = RequireAudit, UnDispatch = Confirm, Dispatched = Executing, 已关闭 = Close, Released = RequireAudit,

        /// <summary>
        /// 已质检
        /// </summary>
        [Label("已质检")]
        已质检 = 10,

    }
}
