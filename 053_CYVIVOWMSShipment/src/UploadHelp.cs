/*
 * Nests the ERP type enum in a static class, so code refers to it as UploadHelp.ErpType; its four
 * values run from 0 to 3 with no gaps.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 上传ERP辅助定义
    /// </summary>
    public static class UploadHelp
    {
        /// <summary>
        /// 对接的ERP类型（即上传时的 cloudType）
        /// </summary>
        public enum ErpType
        {
            [Label("金蝶Erp")]
            金蝶Erp = 0,
            [Label("鼎捷Erp")]
            鼎捷Erp = 1,
            [Label("精智Erp")]
            精智Erp = 2,
            [Label("鼎捷云Erp")]
            鼎捷云Erp = 3,
        }
    }
}
