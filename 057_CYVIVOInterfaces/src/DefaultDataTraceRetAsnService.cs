/*
 * Implements IDataTraceRetAsnService; UpdateReciveDate ignores its asn id and time and always
 * throws NotImplementedException.
 */
using System;
using CYVIVO.Services;

namespace CYVIVO.Interfaces
{
    public class DefaultDataTraceRetAsnService : IDataTraceRetAsnService
    {
        public void UpdateReciveDate(double asnId, DateTime time)
        {
            throw new NotImplementedException();
        }
    }
}
