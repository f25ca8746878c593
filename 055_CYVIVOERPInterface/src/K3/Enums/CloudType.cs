using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.K3.Enums
{
    /// <summary>
    /// 云端类操作类型
    /// </summary>
    public enum CloudType
    {
        /// <summary>
       /// 保存
       /// </summary>
        [Label("保存")]
        Save = 0,

        /// <summary>
        /// 下推
        /// </summary>
        [Label("下推")]
        Push = 1,

        /// <summary>
        /// Used as a step's CloudType, which OprationRecord uses to find a step.
        /// </summary>
        [Label("审核")]
        Audit = 2,

        [Label("提交")]
        Submit = 3,

        [Label("报工")]
        ReportOrder = 4,
        /// <summary>
        /// 挂起
        /// </summary>
        [Label("挂起")]
        Suspend = 5,
        /// <summary>
        /// 反挂起
        /// </summary>
        [Label("反挂起")]
        UnSuspend = 6,
        /// <summary>
        /// 强制结案
        /// </summary>
        [Label("强制结案")]
        ForceClose = 7,
        /// <summary>
        /// 业务终止
        /// </summary>
        [Label("业务终止")]
        Terminate = 8,
        /// <summary>
        /// 整单关闭
        /// </summary>
        [Label("整单关闭")]
        BillClose = 9,
        /// <summary>
        /// 业务结束
        /// </summary>
        [Label("业务结束")]
        BusinessEnd = 10,
        /// <summary>
        /// 删除
        /// </summary>
        [Label("删除")]
        Deleted = 11,
        /// <summary>
        /// 反审
        /// </summary>
        [Label("反审")]
        UnAudit = 12,

        /// <summary>
        /// 下达
        /// </summary>
        [Label("下达")]
        ToRelease = 13,

        /// <summary>
        /// 作废
        /// </summary>
        [Label("作废")]
        Cancel = 14,
        /// <summary>
        /// 批量保存
        /// </summary>
        [Label("批量保存")]
        BatchSave = 15,
        /// <summary>
        /// 禁用
        /// </summary>
        [Label("禁用")]
        Disable = 16,
        // 同义写法
        Edit = Save, Termination = Terminate, CloseBill = BillClose,
        // 退料单：下推与保存
        Incubate = Push, Standard = Save,
    }
}
