using CYVIVO.Common.Prints;
using System;
using System.ComponentModel;
using CYVIVO.Core.Items;

namespace CYVIVO.Core.Prints
{
    /// <summary>
    /// 产品标签
    /// </summary>
    [Serializable]
    [DisplayName("产品标签")]
    public class ProductPrintable : LabelPrintable<Item>
    {
    }
}
