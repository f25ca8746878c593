/*
 * Inspection line states run 0 to 3; Closed (2) comes before Finished (3), and 完成 is an alias of
 * Finished.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Inspection
{
    public enum InventoryLineState
    {
        [Label("创建")]
        Created = 0,

        [Label("报检")]
        Inspect = 1,

        [Label("关闭")]
        Closed = 2,

        [Label("完工")]
        Finished = 3,
        完成 = Finished
    }
}
