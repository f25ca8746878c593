/*
 * Two return kinds, implicitly numbered 0 and 1 in order.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Models
{
    public enum PullItemReturnType
    {
        [Label("来料不良")]
        BadReturn,
        [Label("良品退料")]
        GoodReturn
    }
}
