using System;
using System.Collections.Generic;

namespace CYVIVO.Domain.Collections
{
    /// <summary>
    /// 本地化的格式化字符串
    /// </summary>
    public static class L10nString
    {
        /// <summary>先翻译格式串，再代入参数</summary>
        public static string Format(string format, params object[] args) => format.L10nFormat(args);
    }
}
