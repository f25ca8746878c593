/*
 * Broadcasts each processed burn result, as an SN and message pair, to the subscribers of
 * Processed.
 */
using System;

namespace CYVIVO.Wpf.MES.BurnRecords
{
    public static class BurnResultNotifier
    {
        public static event Action<string, string> Processed;

        public static void Notify(string sn, string message)
        {
            // The local copy stops a concurrent unsubscribe from nulling the delegate between the
            // check and the call. Handlers run on the caller's thread.
            var handler = Processed;
            if (handler == null)
                return;
            try
            {
                handler(sn, message);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("通知烧写结果失败：" + ex.Message);
            }
        }
    }
}
