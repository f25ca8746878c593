/*
 * Lists OA control over issuing material: disabled at zero by default, enabled, or pending.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// OA发料状态控制
    /// </summary>
    public enum OaShipmentControl
    {
        [Label("禁止发料")]
        Disabled = 0,

        [Label("允许发料")]
        Enabled,

        [Label("待定")]
        Pending
    }
}
