/*
 * Outsourcing business kinds: material return or material move.
 */
using CYVIVO.Common;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    public enum OutBusinessType
    {
        [Label("委外退料")]
        Return,
        [Label("委外挪料")]
        Move
    }
}
