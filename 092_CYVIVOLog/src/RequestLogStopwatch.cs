/*
 * Times one request inside a using block. If logging is enabled for the request's type, it records
 * the user and start time. Dispose then adds the elapsed milliseconds and queues the request for
 * the background writer.
 */
using System;
using System.Diagnostics;
using CYVIVO;
using CYVIVO.Logging;
namespace CYVIVO.Log
{
    public class RequestLogStopwatch : IDisposable
    {
        Stopwatch stopwatch;

        public RequestLog _request;

        public RequestLogStopwatch(RequestLog request)
        {
            _request = request;
            // When logging is disabled, stopwatch stays null and Dispose does nothing.
            if (EnableLog())
            {
                _request.User= AppRuntime.Identity?.Name ?? "";
                stopwatch = new Stopwatch();
                _request.StartTime = DateTime.Now;
                stopwatch.Start();
            }
        }

        bool EnableLog()
        {
            if(_request.RequestType== RequestType.ApiRequest)
                return RequestLogListerner.Options.Api;
            else if(_request.RequestType == RequestType.Other)
                return RequestLogListerner.Options.Other;
            // Request types other than ApiRequest and Other are never logged.
            return false;
        }

        public void Dispose()
        {
            if (stopwatch != null)
            {
                stopwatch.Stop();
                _request.ExecutionTime = stopwatch.ElapsedMilliseconds;
                RequestLogListerner.AddLog(_request);
            }
        }
    }
}
