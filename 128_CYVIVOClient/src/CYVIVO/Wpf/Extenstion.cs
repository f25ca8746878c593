using System;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 客户端的提示
    /// </summary>
    public static class Extenstion
    {
        /// <summary>把异常显示给用户</summary>
        public static void Alert(Exception exc) => ClientRuntime.MessageService.ShowException(exc);
    }
}
