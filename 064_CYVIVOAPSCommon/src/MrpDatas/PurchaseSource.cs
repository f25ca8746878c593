/*
 * Purchase origins numbered 0 to 6 in declaration order; the first four carry Labels, while MPS,
 * Replenishment and SalesOrder do not.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.MrpDatas
{ 
    public enum PurchaseSource
    {
        [Label("自建")]
        SelfBuilt = 0,

         [Label("生产订单")]
        ProductOrder = 1,

        [Label("生产排程")]
        ProductSchedule = 2,
        
        [Label("安全库存")]
        SafeInventory = 3,
        MPS = 4,
        Replenishment = 5,
        SalesOrder = 6,
    }
}
