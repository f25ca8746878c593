/*
 * Input editor kinds, numbered from zero in declaration order, each with a label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    public enum ControlType
    {
        [Label("文本框")]
        TextEdit,

        [Label("放大镜")]
        LookUpEdit,

        [Label("时间")]
        DateTimeEdit
    }
}
