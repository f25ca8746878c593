/*
 * Mutable message holding a packing label and an operation type, both freely settable.
 */
using CYVIVO.Domain;

namespace CYVIVO.WMS.Events
{
    public class PackingLabelLogEvent
    {
        public WMS.Common.PackingLabelEx PackingLabel { get; set; }

        public WMS.Common.OperateType OperateType { get; set; }
    }
}
