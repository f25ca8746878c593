using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Proofs
{
    /// <summary>
    /// The numbers are likely what gets stored, so existing values should not be renumbered; new
    /// states go after 8.
    /// </summary>
    [Label("打样任务流程状态")]
    public enum ProofTaskStatus
    {
        [Label("创建")]
        Created = 0,

        [Label("下达")]
        Issued = 1,

        [Label("执行中")]
        Executing = 2,
        
        [Label("待确认")]
        Confirm = 3,

        [Label("审核中")]
        Auditing = 4,

        [Label("评价中")]
        Evaluating = 5,

        [Label("完成")]
        Completed = 6,

        [Label("结算")]
        Settlement = 7,

        /// <summary>
        /// A re-rating state numbered after Settlement, so the values do not show the order of the
        /// flow.
        /// </summary>
        [Label("复评")]
        ReEvaluated = 8
    }

    //物料类型
    public enum ProofMaterialType
    {
        /// <summary>
        /// Tube is 0, so a material kind that was never set reads as Tube.
        /// </summary>
        [Label("管材")]
        Tube = 0,

        [Label("棒材")]
        Stick = 1
    }

    /// <summary>
    /// 操作类型枚举
    /// </summary>
    [Label("操作类型")]
    public enum OperationType
    {
        /// <summary>
        /// 创建任务
        /// </summary>
        [Label("创建任务")]
        CreateTask = 0,

        /// <summary>
        /// 下达任务
        /// </summary>
        [Label("下达任务")]
        IssueTask = 1,

        /// <summary>
        /// 取消下达
        /// </summary>
        [Label("取消下达")]
        CancelAssignment = 2,

        /// <summary>
        /// 抢单
        /// </summary>
        [Label("抢单")]
        GrabOrder = 3,

        /// <summary>
        /// 转单
        /// </summary>
        [Label("转单")]
        TransferTask = 4,

        /// <summary>
        /// 提交任务信息
        /// </summary>
        [Label("提交任务信息")]
        SubmitTaskInfo = 5,

        /// <summary>
        /// 确认完成工单
        /// </summary>
        [Label("确认完成工单")]
        ConfirmCompletion = 6,

        /// <summary>
        /// 审批
        /// </summary>
        [Label("审批")]
        Approve = 7,

        /// <summary>
        /// 取消审批
        /// </summary>
        [Label("取消审批")]
        CancelApproval = 8,

        /// <summary>
        /// 评价
        /// </summary>
        [Label("评价")]
        Evaluate = 9,

        /// <summary>
        /// 结算
        /// </summary>
        [Label("结算")]
        Settle = 10,

        /// <summary>
        /// 取消结算
        /// </summary>
        [Label("取消结算")]
        CancelSettlement = 11,

        /// <summary>
        /// 确认驳回
        /// </summary>
        [Label("确认驳回")]
        ConfirmRejection = 12,

        /// <summary>
        /// 审批驳回
        /// </summary>
        [Label("审批驳回")]
        ApproveRejection = 13,

        /// <summary>
        /// 复评
        /// </summary>
        [Label("复评")]
        ReEvaluate = 14,

        /// <summary>
        /// 删除任务
        /// </summary>
        [Label("删除任务")]
        DeleteTask = 99
    }
}
