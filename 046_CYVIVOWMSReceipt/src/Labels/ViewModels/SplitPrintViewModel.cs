/*
 * Extends the shared print-label template model with one extra value, SplitPrintType, which
 * chooses the kind of label printed when splitting. It is stored through a registered descriptor,
 * like the other view-model fields.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("标签拆分打印模板")]
    public class SplitPrintViewModel : WMS.Common.PrintLabelTemplateModel
    {
        /// <summary>
        /// 打印标签类别
        /// </summary>
        [Label("打印标签")]
        public static readonly Property<SplitPrintType> SplitPrintTypeProperty = P<SplitPrintViewModel>.Register(e => e.SplitPrintType);
        public SplitPrintType SplitPrintType
        {
            get { return GetProperty(SplitPrintTypeProperty); }
            set { SetProperty(SplitPrintTypeProperty, value); }
        }

    }
}
