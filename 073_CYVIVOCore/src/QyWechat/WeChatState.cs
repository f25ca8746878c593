/*
 * Push status; CloseAccountsFailed and CloseAccountsSucceeded are separate values, 2 and 3, not
 * aliases.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.QyWechat
{
    public enum WeChatState
    {
        [Label("未推送")]
        NotPushed = 0,
        [Label("已推送")]
        Pushed = 1,
        // 调用方使用的值
        CloseAccountsFailed = 2,
        CloseAccountsSucceeded = 3,
    }
}
