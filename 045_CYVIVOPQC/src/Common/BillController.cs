/*
 * Declares the PQC bill controller, which adds no members of its own to its base class.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.Common
{
    public class BillController : BillBaseController
    {
    }
}
