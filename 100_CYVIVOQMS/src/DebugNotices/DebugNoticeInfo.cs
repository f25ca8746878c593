/*
 * Serializable carrier for a debug number plus factory and user ids with their names.
 */
using System;

namespace CYVIVO.QMS.DebugNotices
{
    [Serializable]
    public class DebugNoticeInfo
    {
        public string DebugNo { get; set; }
        public double FactoryId { get; set; }
        public string FactoryName { get; set; }
        public double UserId { get; set; }
        public string UserName { get; set; }
    }
}
