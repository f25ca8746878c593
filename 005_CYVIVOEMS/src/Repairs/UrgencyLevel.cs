/*
 * Repair urgency in rising order: normal (0, the default value), urgent (1) and extra urgent (2).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs
{
    /// <summary>
    /// 维修紧急程度/级别
    /// </summary>
    public enum UrgencyLevel
    {
        [Label("一般")]
        Commonly = 0,

        [Label("急")]
        Urgent = 1,

        [Label("紧急")]
        ExtraUrgent = 2
    }
}
