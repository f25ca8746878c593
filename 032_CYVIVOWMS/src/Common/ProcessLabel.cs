namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// Label is the text shown to the user, Value is what gets stored or passed on; nothing here
    /// ties the two together.
    /// </summary>
    public class ProcessLabel
    {
        /// <summary>
        /// 显示名称
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 实际值
        /// </summary>
        public string Value { get; set; }
    }
}
