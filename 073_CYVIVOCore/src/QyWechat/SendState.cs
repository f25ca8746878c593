/*
 * Message send status; FailToSend and Sended share the values of Fail and Success.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.QyWechat
{
    public enum SendState
    {
        [Label("待发")]
        Normal = 0,
        [Label("失败")]
        Fail = 1,
        [Label("成功")]
        Success = 2,
        // 调用方使用的值
        FailToSend = Fail,
        Sended = Success,
    }
}
