namespace CYVIVO.Alert.AlertManages {
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 预警信息管理枚举
    /// </summary>
    [Serializable]
    public enum AlertManageState {
        /// <summary>
        /// 预警中
        /// </summary>
        [Label("生效")]
        Alerting,
        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Closed,
    }
}
