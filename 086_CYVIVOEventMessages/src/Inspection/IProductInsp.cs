using System.Collections.Generic;

namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 成品检验结果回写到检验单的成品条码（由成品报检接口实现）
    /// </summary>
    public interface IProductInsp
    {
        /// <summary>
        /// 检验单提交后回写检验结果
        /// </summary>
        void UpdateInspResult(List<ShippingBillSubmittedEvent> events);

        /// <summary>
        /// 不合格审核完成后回写审核结果
        /// </summary>
        void UpdateAuditResult(List<ShippingBillSubmittedEvent> events);
    }
}
