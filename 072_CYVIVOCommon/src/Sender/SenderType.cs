using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Sender
{
    /// <summary>
    ///   推送插件类型。
    /// </summary>
    public enum SenderType
    {
        /// <summary>
        ///   邮件插件。
        /// </summary>
        [Label("邮件")] MailPlug = 0,
        /// <summary>
        ///   消息（即时通讯）。
        /// </summary>
        [Label("消息")] Message = 1,
        /// <summary>
        ///   APP 推送。
        /// </summary>
        [Label("APP")] APP = 2,
        /// <summary>
        ///   应用推送。
        /// </summary>
        [Label("应用")] Application = 3,
        /// <summary>
        ///   预警推送。
        /// </summary>
        [Label("预警")] Alerter = 4,
        /// <summary>
        ///   系统推送。
        /// </summary>
        [Label("系统推送")] SystemSender = 5
    }
}
