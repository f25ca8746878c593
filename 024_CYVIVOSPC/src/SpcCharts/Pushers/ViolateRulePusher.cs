using System;

namespace CYVIVO.SPC.SpcCharts.Pushers
{
    /// <summary>
    /// One name/value line of alert data, rendered as "Name: Value&lt;br/&gt;".
    /// </summary>
    [Serializable]
    public class ViolateRulePusher
    {
        /// <summary>
        /// 键
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }
    }
}
