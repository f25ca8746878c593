using System;

namespace CYVIVO.EventMessages.QMS.ItemInspections
{
    /// <summary>
    /// 基础物料检验标准事件消息
    /// </summary>
    [Serializable]
    public class ItemInspectionEvent
    {
        /// <summary>
        /// 生产通知单ID
        /// </summary>
        public double ProductionNoteId { get; set; }
    }
}
