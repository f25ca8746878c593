using System;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 客户端的异常提示
    /// </summary>
    public static class Extenstion
    {
        /// <summary>把异常提示给用户（消息服务的异常提示）</summary>
        public static void Alert(this Exception exception) => ClientRuntime.MessageService.ShowException(exception);
    }
}
