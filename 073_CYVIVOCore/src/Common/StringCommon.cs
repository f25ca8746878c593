/*
 * Extension methods that wrap a search value in % wildcards for SQL LIKE matching, with
 * PadLikLocation choosing the side.
 */
namespace CYVIVO.Core.Common
{
    /// <summary>
    /// 字符串的模糊查询辅助
    /// </summary>
    public static class StringCommon
    {
        /// <summary>
        /// 通配符 % 加在哪一侧
        /// </summary>
        public enum PadLikLocation
        {
            /// <summary>两侧都加：%值%</summary>
            BothAdd = 0,
            /// <summary>只加在前面：%值</summary>
            BeforeAdd = 1,
            /// <summary>只加在后面：值%</summary>
            AfterAdd = 2,
        }

        /// <summary>
        /// 给查询值两侧加上模糊匹配的通配符 %（%值%）；空值原样返回
        /// </summary>
        public static string AddLike(this string value)
        {
            // Delegates to the two-argument overload with BothAdd, so "abc" becomes "%abc%".
            return AddLike(value, PadLikLocation.BothAdd);
        }

        /// <summary>
        /// 给查询值加上模糊匹配的通配符 %；空值原样返回
        /// </summary>
        public static string AddLike(this string value, PadLikLocation location)
        {
            // Null and empty come back unchanged instead of becoming "%" or "%%", which in a LIKE
            // pattern would match every non-null value.
            if (string.IsNullOrEmpty(value)) return value;
            switch (location)
            {
                case PadLikLocation.BeforeAdd:
                    return "%" + value;
                case PadLikLocation.AfterAdd:
                    return value + "%";
                // BothAdd and any value outside the enum, such as (PadLikLocation)5, land here.
                default:
                    return "%" + value + "%";
            }
        }
    }
}
