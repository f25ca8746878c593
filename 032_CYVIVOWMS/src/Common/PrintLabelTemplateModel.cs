using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// WMS 的标签打印模板选择模型，即包装模块的 PrintLabelTemplateModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("标签打印模板")]
    public class PrintLabelTemplateModel : CYVIVO.Packages.ItemLabels.PrintLabelTemplateModel
    {
    }
}
