/*
 * Joins an exception's message with those of its InnerException chain, outermost first, one per
 * line.
 */
using System.Text;

namespace System
{
    /// <summary>
    /// 异常扩展
    /// </summary>
    public static class ExceptionExtension
    {
        /// <summary>
        /// 获取异常及其内部异常的消息
        /// </summary>
        public static string GetExceptionDetail(this Exception exc)
        {
            var builder = new StringBuilder();
            // A null exception gives an empty string; only the single InnerException link is
            // followed at each level.
            for (var current = exc; current != null; current = current.InnerException)
            {
                if (builder.Length > 0) builder.AppendLine();
                builder.Append(current.Message);
            }
            return builder.ToString();
        }
    }
}
