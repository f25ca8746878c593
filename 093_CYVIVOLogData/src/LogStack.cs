/*
 * A call-stack log record: the LogBase fields plus a context id, caption, category, stack position
 * and SQL text, each mapped to a named Elasticsearch field.
 */
using Nest;

namespace CYVIVO.LogData
{
    public class LogStack : LogBase
    {
        [Text(Name = "ContextId")]
        public string ContextId { get; set; }

        [Text(Name = "Caption")]
        public string Caption { get; set; }

        [Text(Name = "Category")]
        public string Category { get; set; }

        /// <summary>
        /// StackIndex and StackLevel are stored as integer numbers.
        /// </summary>
        [Number(NumberType.Integer, Name = "StackIndex")]
        public int StackIndex { get; set; }

        [Text(Name = "StackKey")]
        public string StackKey { get; set; }

        [Number(NumberType.Integer, Name = "StackLevel")]
        public int StackLevel { get; set; }

        [Text(Name = "SqlContent")]
        public string SqlContent { get; set; }

    }
}
