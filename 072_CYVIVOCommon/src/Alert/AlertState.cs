using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Alert
{
  /// <summary>
  /// 预警计划记录状态
  /// </summary>
  public enum AlertState
  {
    /// <summary>预警计划执行中</summary>
    [Label("执行预警")]
    Start,

    ///<summary>预警通知执行成功</summary>
    [Label("成功")]
    Success,

    ///<summary>预警计划执行发生异常终止</summary>
    [Label("执行预警失败")]
    Error,

    /// <summary>正在推送</summary>
    [Label("正在推送")]
    Pusher,

    ///<summary>预警通知执行失败</summary>
    [Label("推送失败")]
    PusherError,

    ///<summary>预警通知执行成功</summary>
    [Label("推送成功")]
    PusherSuccess,

    ///<summary>间隔、解除、基准时间未到或未达重复次数，本次不预警</summary>
    [Label("时间未到")]
    IntervalTimeFalse,

    /// <summary>同 Pusher</summary>
    Sending = Pusher,
    /// <summary>同 PusherSuccess</summary>
    SendSuccess = PusherSuccess,
    /// <summary>同 PusherError</summary>
    SendFalse = PusherError
  }
}
