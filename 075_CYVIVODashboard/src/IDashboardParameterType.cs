using System;

namespace CYVIVO.Dashboard {
    /// <summary>
    /// 面板参数类型
    /// </summary>
    public interface IDashboardParameterType {
        /// <summary>
        /// 获取参数类型
        /// </summary>
        Type GetParameterType();
    }
}
