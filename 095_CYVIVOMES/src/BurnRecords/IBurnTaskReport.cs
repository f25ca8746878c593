/*
 * Service contract that reports a single burn task for one serial number and returns a bool.
 */
using CYVIVO.Services;

namespace CYVIVO.MES.BurnRecords
{
    [Service]
    public interface IBurnTaskReport
    {

        bool ReportOne(double taskId, double? processId, double? stationId,
           double workOrderId, double itemId, double? principalId, string sn);
    }
}
