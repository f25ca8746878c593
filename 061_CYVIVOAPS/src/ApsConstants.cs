/*
 * Maps a constant name to its value through a case-insensitive lookup, and throws instead of
 * returning null when the name is unknown.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.APS
{
    /// <summary>
    /// APS 的常量表：按名称取常量值（如目录类型编码）
    /// </summary>
    public static class ApsConstants
    {
        /// <summary>
        /// Keys compare with OrdinalIgnoreCase, so GetConst("order_type") also returns
        /// "ORDER_TYPE".
        /// </summary>
        private static readonly Dictionary<string, string> Consts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            // 订单类型的目录类型编码（与 ProductOrder.Order_Type 相同）
            { "ORDER_TYPE", "ORDER_TYPE" },
        };

        /// <summary>
        /// 取常量值；名称不存在时抛出异常
        /// </summary>
        public static string GetConst(string name)
        {
            // A null name skips TryGetValue, which would throw ArgumentNullException on a null
            // key, and falls through to the ArgumentException below.
            if (name != null && Consts.TryGetValue(name, out var value))
            {
                return value;
            }
            throw new ArgumentException("未定义的APS常量：" + name, nameof(name));
        }
    }
}
