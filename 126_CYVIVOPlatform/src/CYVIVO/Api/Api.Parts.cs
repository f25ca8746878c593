using System;
using System.Reflection;

namespace CYVIVO.Api
{
    /// <summary>
    /// API 服务方法的操作日志类型（ApiService 的 opLogType）
    /// </summary>
    public enum OperateLogType
    {
        /// <summary>编辑</summary>
        Edit,
    }
}
