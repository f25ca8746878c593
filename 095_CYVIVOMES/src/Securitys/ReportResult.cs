/*
 * Report outcome codes 0 to 3, where 2 marks a failed report whose security upload succeeded.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Securitys
{
    public enum ReportResult
    {
        /// <summary>
        /// 报工成功
        /// </summary>
        [Label("报工成功")]
        Success = 0,

        /// <summary>
        /// 报工失败
        /// </summary>
        [Label("报工失败")]
        Fail = 1,
        /// <summary>
        /// 报工失败，上传防伪成功
        /// </summary>
        [Label("报工失败，上传防伪成功")]
        AddSecuritySuccess = 2,
        /// <summary>
        /// 待上传
        /// </summary>
        [Label("待上传")]
        ToBeUploaded = 3,
        // 调用方使用的其他名称
        Successful = Success,
        成功 = Success,
        /// <summary>
        /// Default, like the other aliases here, is another name for 0, so a zero-initialised field
        /// reads as Success.
        /// </summary>
        Default = Success,
        Failed = Fail,
        失败 = Fail,
        UploadOk = Success,
        UploadFail = Fail,
        ToSuccess = AddSecuritySuccess,
    }
}
