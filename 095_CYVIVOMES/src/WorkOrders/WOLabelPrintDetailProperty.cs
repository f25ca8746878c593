using CYVIVO.Core.Items;
using CYVIVO.Domain;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单标签打印明细的托管属性（工单上的标签打印模板）
    /// </summary>
    public static class WOLabelPrintDetailProperty
    {
        /// <summary>
        /// 工单的标签打印模板
        /// </summary>
        public static readonly RefEntityProperty<LabelPrintTemplate> LabelPrintTemProperty = WorkOrder.TemplateProperty;
    }
}
