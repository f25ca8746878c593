/*
 * Choice of labels to print: split labels, the base label, or all.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    public enum SplitPrintType
    {
        [Label("拆分标签")]
        Split,

        [Label("原标签")]
        BaseNo,
        [Label("全部")]
        All,
    }
}
