/*
 * Lists two test times, before and after mixing, each with a Chinese label.
 */
using DevExpress.Xpf.Core;
using CYVIVO.ObjectModel;
using CYVIVO.Tech;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    public enum TestTime
    {
        [Label("搅拌前")]
        BeforeMix,
        [Label("搅拌后")]
        AfterMix
    }
}
