/*
 * Declares one operation taking a double asn id and a DateTime, with DefaultDataTraceRetAsnService
 * named as FallbackType.
 */
using System;
using CYVIVO.Services;

namespace CYVIVO.Interfaces
{
    [Service(FallbackType = typeof(DefaultDataTraceRetAsnService))]
    public interface IDataTraceRetAsnService
    {
        void UpdateReciveDate(double asnId, DateTime time);
    }
}
