/*
 * Declares syncing by a list of double work order ids; the Service attribute names
 * DefaultDataTraceFinAsnService as its FallbackType.
 */
using System.Collections.Generic;
using CYVIVO.Services;

namespace CYVIVO.Interfaces
{
    [Service(FallbackType = typeof(DefaultDataTraceFinAsnService))]
    public interface IDataTraceFinAsnService
    {
        void SyncFinAsnByWorkOrder(List<double> workOrderIds);
    }
}
