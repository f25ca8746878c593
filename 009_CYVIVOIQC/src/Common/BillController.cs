/*
 * Gives the IQC namespace a BillController that adds nothing to BillBaseController.
 */
using CYVIVO.QMS.Common;

namespace CYVIVO.IQC.Common
{
    public class BillController : BillBaseController
    {
    }
}
