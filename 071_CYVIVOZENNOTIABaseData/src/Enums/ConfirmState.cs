/*
 * Two confirmation states, ToBeConfirmed as 0 and Confirmed as 1. Yes is an alias for Confirmed,
 * and every other trailing name is an alias for ToBeConfirmed.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 确认状态
    /// </summary>
    public enum ConfirmState
    {
        [Label("待确认")]
        ToBeConfirmed,

        [Label("已确认")]
        Confirmed,
        // 调用方的别名
        No = ToBeConfirmed, UnConfirm = ToBeConfirmed, NotConfirmed = ToBeConfirmed, Waiting = ToBeConfirmed, Need = ToBeConfirmed, 初始状态 = ToBeConfirmed,
        Yes = Confirmed,
    }
}
