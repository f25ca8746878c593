/*
 * Inspection document states run from created (10) to canceled (50); 检验完成 is an alias of Finished
 * and shares the value 40.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Inspection
{
    public enum InvInspectState
    {
        [Label("创建")]
        Created = 10,

        [Label("报检")]
        Inspect = 20,

        [Label("部分完工")]
        PartFinished = 30,

        [Label("完工")]
        Finished = 40,
        检验完成 = Finished,

        [Label("取消")]
        Canceled = 50
    }
}
