using CYVIVO.ObjectModel;

namespace CYVIVO.MES.RegisterInfos
{
    /// <summary>
    /// Register info operations, numbered from 0; enabling and disabling are logged separately from
    /// edits.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Create = 0,

        /// <summary>
        /// 修改
        /// </summary>
        [Label("修改")]
        Edit = 1,

        /// <summary>
        /// 启用
        /// </summary>
        [Label("启用")]
        Enable = 2,
        
        /// <summary>
        /// 禁用
        /// </summary>
        [Label("禁用")]
        Disable = 3
    }
}
