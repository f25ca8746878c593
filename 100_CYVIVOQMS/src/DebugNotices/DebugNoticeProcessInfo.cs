/*
 * Serializable carrier pairing a process id and name with a silk model.
 */
using System;

namespace CYVIVO.QMS.DebugNotices
{
    [Serializable]
    public class DebugNoticeProcessInfo
    {
        public double ProcessId { get; set; }
        public string ProcessName { get; set; }
        public string SilkModel { get; set; }
    }
}
