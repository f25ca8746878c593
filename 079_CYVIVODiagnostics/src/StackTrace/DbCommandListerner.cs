/*
 * Watches every database command and can write two independent records for it. A slow-SQL LogSql
 * is written when the elapsed value exceeds a configured threshold, and a stack log is written
 * when ambient stack logging is on. For one command, either, both or neither may be written.
 */
using CYVIVO.Context;
using CYVIVO.Data;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics;
using CYVIVO.LogData;
using CYVIVO.Utils;
using System;
using System.Data;

namespace CYVIVO.Diagnostics.StackTrace
{
    public class DbCommandListerner : StackTraceListerner
    {
        /// <summary>
        /// This is read from Log.SqlTraceElapsed once per listener instance and defaults to 1000.
        /// </summary>
        long sqlTraceElapsed = AppRuntime.Config.Get<long>("Log.SqlTraceElapsed", 1000);
        public override bool CanWrite(string target, object context)
        {
            // Any command is accepted regardless of the stack-log switch, since the slow-SQL check
            // does not depend on it.
            return context is IDbCommand;
        }

        public override void Write(string target, object context, long elapsed)
        {
            var cmd = (IDbCommand)context;
            // The comparison is strict: with the default threshold of 1000, an elapsed value of
            // 1000 writes no slow-SQL record, while 1001 does.
            if (elapsed > sqlTraceElapsed)
            {
                
                // These fields are read on the calling thread. The task only sets the elapsed
                // value and saves the record, and failures are logged through LogManager.
                var log = new LogSql
                {
                    LogTime = DateTime.Now,
                    LogBy = AppRuntime.Identity.Name,
                    InvOrg = AppRuntime.InvOrg?.ToString(),
                    Ip = "Logger:" + Utils.Util.GetIP() + ",Client:" + DistributionContext.ClientContext["ClientIPAddress"],
                    Content = cmd.ToTraceString()
                };
                RunAsync(() =>
                {
                    try
                    {
                        log.Elapsed = elapsed;
                        CYVIVO.Diagnostics.LogServiceFactory.LogService.Add(log);
                    }
                    catch (Exception ex)
                    {
                        CYVIVO.Logging.LogManager.Logger.Error(ex);
                    }
                });
            }

            if (LogStackContext.IsEnabled)
            {
                var log = CreateLog();
                log.ContextId = LogStackContext.ContextId;
                // The command may already be disposed or reused inside the async task, so the
                // database name and the command text are read now.
                log.Caption = cmd.Connection?.Database;
                log.Content = cmd.ToTraceString();
                log.SqlContent = cmd.CommandText;
                RunAsync(() =>
                {
                    log.Elapsed = elapsed;
                    log.Category = "SQL";
                    Save(log);
                });
            }
        }
    }
}
