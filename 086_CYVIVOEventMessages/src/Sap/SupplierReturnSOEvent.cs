using System;

namespace CYVIVO.EventMessages.Sap
{
    /// <summary>
    /// 供应商退货发生：供应商端创建SO事件消息
    /// </summary>
    [Serializable]
    public class SupplierReturnSOEvent
    {
        /// <summary>
        /// 出库单id
        /// </summary>
        public double SoId { get; set; }
    }
}
