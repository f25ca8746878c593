/*
 * Kinds of barcode used in process transfer: SN, turnover tool, flow card or panel code.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProcessTransfers
{
    public enum TransferBarcodeType
    {
        [Label("SN")]
        SN = 0,

        [Label("周转工具")]
        TrunoverTool = 1,

        [Label("流程卡")]
        FlowCard = 2,

        [Label("拼板码")]
        PanelCode = 3
    }
}
