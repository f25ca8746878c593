/*
 * Lists the states a task moves through, each with a numeric value and a Chinese display label,
 * plus many alias names bound to those same values. Because each alias equals its primary member,
 * Enum.Parse on any alias gives the primary value, and TaskState.Done == TaskState.Finished is
 * true. The reverse is not fixed: .NET does not define which of several names Enum.ToString
 * returns for a shared value, so code should compare values, not names. Parsing is case-sensitive
 * by default; pairs such as Create and CREATE both exist as separate names.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务状态
    /// 各模块叫法不一，别名与主值取同一个数值。
    /// </summary>
    public enum TaskState
    {
        /// <summary>
        /// Only the primary member of each group carries a Label attribute; the alias fields have
        /// none, so reflection on an alias field finds no label.
        /// </summary>
        [Label("新建")]
        New = 0,
        新建 = New,
        Create = New,
        CREATE = New,
        NEW = New,
        Open = New, Noturned = New,
        生成 = New,

        [Label("已下达")]
        Released = 10,
        Release = Released,
        待执行 = Released,
        Wait = Released,
        Waitting = Released,
        Pending = Released,
        Waiting = Released,
        Unallocated = Released,
        Executable = Released,
        Submitted = Released,
        RELEASED = Released,
        WAIT = Released,
        WaitExecute = Released,
        释放 = Released,

        [Label("已分配")]
        Assigned = 20,
        Assign = Assigned,
        ASSIGNED = Assigned,
        AssignSuccess = Assigned,
        已分配 = Assigned,
        预做 = Assigned,
        Assignment = Assigned,
        Appointed = Assigned,
        Entrusted = Assigned,
        Accept = Assigned,

        /// <summary>
        /// CallPending has the value 25 and no aliases, so it falls between Assigned (20) and
        /// Executing (30) in numeric order.
        /// </summary>
        [Label("待呼叫")]
        CallPending = 25,
        [Label("执行中")]
        Executing = 30,
        执行中 = Executing,
        Doing = Executing,
        Execute = Executing,
        EXECUTING = Executing,
        Executeing = Executing,
        InExecute = Executing,
        Execution = Executing,
        IN_PROGRESS = Executing,
        InProgress = Executing,
        InProcess = Executing,
        Processing = Executing,
        Running = Executing,
        Picking = Executing,
        PartlyOperator = Executing,
        AssignExe = Executing,
        进行中 = Executing, 开始 = Executing,
        AllocateInventory = Executing,

        [Label("已完成")]
        Finished = 40,
        Finish = Finished,
        Finshed = Finished,
        Completed = Finished,
        Complete = Finished,
        Done = Finished,
        Executed = Finished,
        Finsh = Finished,
        FINISH = Finished,
        完成 = Finished,
        ShelfOver = Finished,
        Shipped = Finished,
        已完成 = Finished,

        [Label("已关闭")]
        Closed = 50,
        Close = Closed,
        关闭 = Closed,
        ShortClosed = Closed,
        ShelfClosed = Closed,
        ClosedTask = Closed,

        [Label("已取消")]
        Canceled = 60,
        Cancel = Canceled,
        Cancelled = Canceled,
        Abstention = Canceled,
        已取消 = Canceled,
        OperateCanceled = Canceled,

        /// <summary>
        /// Frozen is 70, after Canceled at 60, so any ordering by value puts it after the closed
        /// and canceled states.
        /// </summary>
        [Label("冻结")]
        Frozen = 70,
        Freeze = Frozen,
        Pause = Frozen,
        Paused = Frozen,
        OnHanging = Frozen,

        [Label("待复核")]
        WaitReview = 80,
        WaitConfirm = WaitReview,
        Review = WaitReview,

        /// <summary>
        /// AuditCompleted (85), Expire (90) and TransationNotExecuted (100) have no aliases; only
        /// their exact names or their numbers parse to them.
        /// </summary>
        [Label("审核完成")]
        AuditCompleted = 85,

        [Label("已过期")]
        Expire = 90,

        [Label("交易未执行")]
        TransationNotExecuted = 100,
    }
}
