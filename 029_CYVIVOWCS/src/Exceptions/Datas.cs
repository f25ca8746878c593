/*
 * Lists the processing states of an exception record, each with a Chinese display label, stored as
 * the integer values 0 through 5.
 */
using CYVIVO.ObjectModel;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.WCS.Exceptions
{

    /// <summary>
    /// 异常处理状态
    /// </summary>
    public enum ExceptionProcessState
    {
        [Label("未处理")]
        Unprocessed = 0,
        [Label("已处理")]
        Processed = 1,
        [Label("失败")]
        Failed = 2,
        [Label("重试")]
        Retry = 3,
        [Label("处理中")]
        Processing = 4,
        [Label("放弃")]
        Abandon = 5,
    }

}
