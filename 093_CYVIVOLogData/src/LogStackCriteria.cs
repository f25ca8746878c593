/*
 * Filter for LogStack queries on context, caption, category, IP, stack key and level, plus the
 * CriteriaBase paging and time inputs.
 */
namespace CYVIVO.LogData
{
    public class LogStackCriteria : CriteriaBase
    {
        public string ContextId { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// 调用堆栈的类别，BS、CS、Mobile、API, 或自定义的类型标识
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 客户端IP
        /// </summary>
        public string Ip { get; set; }

        public string StackKey { get; set; }

        /// <summary>
        /// Nullable so the level can be left unset.
        /// </summary>
        public int? StackLevel { get; set; }
    }
}
