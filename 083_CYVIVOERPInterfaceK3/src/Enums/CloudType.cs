using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.K3.Enums
{
    /// <summary>
    /// Operation sent to the ERP; UpLoadToErp dispatches on these values.
    /// </summary>
    public enum CloudType
    {
        /// <summary>
        /// 保存
        /// </summary>
        [Label("保存")]
        Save,
        /// <summary>
        /// 下推
        /// </summary>
        [Label("下推")]
        Push,
        /// <summary>
        /// 审核
        /// </summary>
        [Label("审核")]
        Audit,
        /// <summary>
        /// 提交
        /// </summary>
        [Label("提交")]
        Submit,
        /// <summary>
        /// 报工
        /// </summary>
        [Label("报工")]
        ReportOrder,
        /// <summary>
        /// 挂起
        /// </summary>
        [Label("挂起")]
        Suspend,
        /// <summary>
        /// 反挂起
        /// </summary>
        [Label("反挂起")]
        UnSuspend,
        /// <summary>
        /// 强制结案
        /// </summary>
        [Label("强制结案")]
        ForceClose,
        /// <summary>
        /// 业务终止
        /// </summary>
        [Label("业务终止")]
        Terminate,
        /// <summary>
        /// 整单关闭
        /// </summary>
        [Label("整单关闭")]
        BillClose,
        /// <summary>
        /// 业务结束
        /// </summary>
        [Label("业务结束")]
        BusinessEnd,
        /// <summary>
        /// 删除
        /// </summary>
        [Label("删除")]
        Deleted,
        /// <summary>
        /// 反审
        /// </summary>
        [Label("反审")]
        UnAudit
    }

}
