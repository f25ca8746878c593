/*
 * Fallback IDataTraceService: looking up generated task ids throws NotImplementedException for any
 * taskId.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.WorkOrders
{
    public class DefaultDataTraceService : IDataTraceService
    {
        public List<double> GetGenerateTaskIds(double taskId)
        {
            throw new NotImplementedException();
        }
    }
}
