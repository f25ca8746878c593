using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 借阅状态
    /// </summary>
    public enum LoanStatus
    {
        /// <summary>
        /// 借出
        /// </summary>
        [Label("借出")]
        Loan = 0,

        /// <summary>
        /// 归还
        /// </summary>
        [Label("归还")]
        Remand = 1
    }
}
