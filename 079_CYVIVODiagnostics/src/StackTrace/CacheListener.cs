/*
 * Writes a stack log for each cache event while ambient stack logging is on, with the cached
 * type's qualified name as caption.
 */
using CYVIVO.Context;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.LogData;
using CYVIVO.Utils;
using System;

namespace CYVIVO.Diagnostics.StackTrace
{
    class CacheListener : StackTraceListerner
    {
        public override bool CanWrite(string target, object context)
        {
            return (context is CacheEvent && LogStackContext.IsEnabled);
        }

        public override void Write(string target, object context, long elapsed)
        {
            var log = CreateLog();
            // This is read synchronously, while the event object is cast and read later inside the
            // task.
            log.ContextId = LogStackContext.ContextId;
            RunAsync(() =>
            {
                var cacheEvent = (CacheEvent)context;
                log.Elapsed = elapsed;
                log.Category = target;
                log.Caption = cacheEvent.Type.GetQualifiedName();
                // The content holds the cache id and whether the item was found, and the category
                // is the trace target.
                log.Content = "Id:{0},Found:{1}".FormatArgs(cacheEvent.Id, cacheEvent.IsCached);
                Save(log);
            });
        }
    }
}
