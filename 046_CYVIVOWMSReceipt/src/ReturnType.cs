/*
 * BadReturn (0) is a defective-goods return, and GoodReturn (1) a good-goods return.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 退料类型
    /// </summary>
    public enum ReturnType
    {
        [Label("不良退料")]
        BadReturn,
        [Label("良品退料")]
        GoodReturn
    }
}
