/*
 * Receipt operation nodes: notice creation is 0 and grounding is 1.
 */
using CYVIVO.Common;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    public enum OperationNode
    {
        [Label("创建收料通知单")]
        CreatePurAsn = 0,

        [Label("上架入库")]
        Grounding = 1
    }
}
