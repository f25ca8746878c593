// Stand-in for the WCS interface module: the warehouse control system that drives the conveyors
// and stackers is a separate server and is not rebuilt. The instructs that 029 hands to it are
// only written to the log, so the WMS side of creating and cancelling instructs runs.
using System.Linq;

namespace CYVIVO.EventMessages.WCS
{
    public class WcsRequestStandIn : IWcsRequest
    {
        public void SendInstruct(InstructData data)
        {
            foreach (var i in data.Instructs)
                AppRuntime.Logger.Info($"WCS 指令（未发送，没有 WCS）：仓库 {data.WarehouseCode} 托盘 {i.Barcode} {i.Start_Addr} -> {i.Dest_Addr} 优先级 {i.Priority}");
        }

        public void SendCancelInstruct(CancelInstructData data)
        {
            AppRuntime.Logger.Info($"WCS 取消指令（未发送，没有 WCS）：仓库 {data.WarehouseCode} 托盘 {string.Join(",", data.Barcode ?? Enumerable.Empty<string>())}");
        }
    }
}
