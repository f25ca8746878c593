/*
 * Transport that Operation resolves from the container: it posts content to url and returns the
 * parsed ErpResult, and it can report failures to an optional callback.
 */
using System;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;

namespace CYVIVO.ERPInterface.K3.Common.KindeeTrancefer.Http
{
    public interface IErpRequestExecutor
    {
        ErpResult SendRequest(string url,string content, Action<Exception> action= null);
    }
}
