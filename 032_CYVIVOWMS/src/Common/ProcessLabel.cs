namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// Plain label and value pair with no checks; either property may be null.
    /// </summary>
    public class ProcessLabel
    {
        public string Label { get; set; }
        public string Value { get; set; }
    }
}
