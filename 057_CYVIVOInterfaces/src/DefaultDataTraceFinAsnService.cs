/*
 * Implements IDataTraceFinAsnService; SyncFinAsnByWorkOrder accepts a list of double work order
 * ids but throws NotImplementedException on every call.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Services;

namespace CYVIVO.Interfaces
{
    public class DefaultDataTraceFinAsnService : IDataTraceFinAsnService
    {
        public void SyncFinAsnByWorkOrder(List<double> workOrderIds)
        {
            throw new NotImplementedException();
        }
    }
}
