namespace CYVIVO.WMS.Events
{
    /// <summary>
    /// Carries an item number together with whether that item is under serial-number control.
    /// </summary>
    public class IsSNDataEvent
    {
        /// <summary>
        /// 物料编号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 是否为序列号管理
        /// </summary>
        public bool IsSerialNumber { get; set; }
    }
}
