using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Securitys
{
    /// <summary>
    /// AddSecuritySuccess means reporting failed but the anti-counterfeit upload succeeded.
    /// </summary>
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
    }
}
