/*
 * Four levels, from plain information to error, for messages that close themselves.
 */
namespace CYVIVO.Wpf
{
    /// <summary>
    /// 自动关闭的消息的级别（定它的图标）。
    /// </summary>
    public enum MessageLevel
    {
        Info,
        Success,
        Warning,
        Error
    }
}
