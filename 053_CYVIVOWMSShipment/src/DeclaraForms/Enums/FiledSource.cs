/*
 * Describes declaration form fields by where their value comes from and whether their input is
 * text or a number.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.DeclaraForms.Enums
{
    /// <summary>
    /// 字段来源
    /// </summary>
    public enum FiledSource
    {
        /// <summary>
        /// Zero, the enum default, is System.
        /// </summary>
        [Label("系统")]
        System = 0,

        [Label("手动录入")]
        ManualInput
    }

    /// <summary>
    /// 输入限制
    /// </summary>
    public enum InputRestriction
    {
        [Label("文本")]
        Text = 0,

        [Label("数字")]
        Number,
    }
}
