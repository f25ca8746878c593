using System;
using System.ComponentModel;
using CYVIVO.Common.Prints;

namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// 物料标签的打印输出（报工、退料、称重、成本中心入库打印的标签）
    /// </summary>
    [Serializable, DisplayName("物料标签打印")]
    public class ItemLabelPrintable : LabelPrintable<ItemLabel>
    {
    }
}
