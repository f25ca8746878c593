/*
 * Two labelled plan kinds, Product 0 and Process 10, plus PlannedOrder 11; every other name is an
 * alias of Product or Process.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.AdvancePlans
{
    public enum OrderPlanType
    {
        [Label("生产订单")]
        Product = 0,

        [Label("制程工艺单")]
        Process = 10,

        PoTech = Process,
        PO = Product,
        PlannedOrder = 11,
        ProcessTech = Process,
        ProcessTechOrder = Process,
        ProductOrder = Product,
    }
}
